/*
 * Mute toggle that switches AudioListener.volume between 1 and 0 and swaps the speaker icon sprite
 * to match.
 */
using UnityEngine;

public class P_Speakers : MonoBehaviour {

    #region PUBLIC VARIABLES

	[Tooltip("This is the speaker icon that will be on the game all the way through so that players can disable music whenever they want")]
	public UISprite speakerIcon;

    #endregion

    #region PRIVATE VARIABLES

    /// <summary>
    /// Starts true, meaning sound on, so the first toggle mutes the game.
    /// </summary>
    private bool speakerToggle = true;

    #endregion

    #region METHODS
    /// <summary>
    /// Toggle speakers ON/OFF
    /// </summary>
	public void ToggleSpeaker(){ 
		speakerToggle = !speakerToggle;
		
		if(speakerToggle){
			AudioListener.volume = 1f;
			speakerIcon.spriteName = "SoundOnclick";
		}else{
			AudioListener.volume = 0f;
			speakerIcon.spriteName = "SoundOffclick";
		}
	}

    #endregion
}
