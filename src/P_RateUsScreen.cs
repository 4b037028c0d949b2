/*
 * Rate prompt that stores in PlayerPrefs under "RatedBefore" whether the player agreed to rate.
 * Either answer fades back to the HUD and turns car input on again.
 */
using UnityEngine;

public class P_RateUsScreen : GuiALRORIO<P_RateUsScreen> {
    #region PUBLIC VARIABLES
    [Tooltip("If 0 we have not rated before if 1 we have rated")]
    [HideInInspector]
    public int hasBeenRated;

    [Tooltip("This is the link that the player will be re-directed too IF the press yes, check code for an example")]
	public string androidLink;

    [Tooltip("This is the link that the player will be re-directed too IF the press yes")]
    public string iosLink;
    #endregion

    #region C_TORS
    void Start () {
        // Without the key, hasBeenRated keeps its default of 0, meaning not rated.
        if(PlayerPrefs.HasKey("RatedBefore")){
            hasBeenRated = PlayerPrefs.GetInt("RatedBefore");
        }
	}
    #endregion

    #region METHODS
    void YesToRateApp(){
        hasBeenRated = 1;
        // Only a yes writes the key, so declining leaves any stored value unchanged.
        PlayerPrefs.SetInt("RatedBefore", hasBeenRated);
                
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_HUD.PT);

        // Turns user input on the car back on once the prompt closes.
        ReferenceManager.I.carControl.readUserInput = true;
    }

    void NoToRateApp(){
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_HUD.PT);
        ReferenceManager.I.carControl.readUserInput = true;
    }
    #endregion
}
