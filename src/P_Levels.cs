using UnityEngine;

public class P_Levels : GuiALRORIO<P_Levels>
{
    #region PUBLIC VARIABLES

    public GameObject mainCamera;
    public GameObject vehicleSelectionCamera;
    public Transform startingPosition;
    public LevelGui CurrentLevelGui;

    #endregion

    #region C_TOR

    /// <summary>
    /// Joins each level button: a click makes its level current, a double click also opens the
    /// difficulty panel.
    /// </summary>
    void Start()
    {
        foreach (LevelButtonMessage button in GetComponentsInChildren<LevelButtonMessage>(true))
        {
            LevelGui levelGui = button.GetComponent<LevelGui>();

            button.OnLevelSingleClick = () => CurrentLevelGui = levelGui;
            button.OnLevelDoubleClick = () =>
            {
                CurrentLevelGui = levelGui;
                GuiManager.I.FadeOutAll();
                GuiManager.I.FadeInAShitTone(P_Difficulty.PT);
            };
        }
    }

    #endregion

    #region METHODS

    public void ChooseVehicle()
    {
        mainCamera.SetActive(false);
        vehicleSelectionCamera.SetActive(true);

        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_VehicleSelection.PT);
    }

    /// <summary>
    /// Starts the race: turns on what GameStart turned off.
    /// </summary>
    public void LoadSelectedLevel()
    {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_HUD.PT);

        P_VehicleSelection.I.EnableSelectedVehicle();
        ReferenceManager.I.player.inGame = true;
        Camera.main.GetComponent<CamSmoothFollow>().enabled = true;
        P_HUD.I.steeringWheel.enabled = true;
    }

    #endregion
}
