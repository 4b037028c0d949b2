/*
 * Records the starting position and rotation at Start, and switches between paused and running by
 * setting Time.timeScale and swapping the visible GUI panel.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [Tooltip("This needs to be cached on a player by player basis for the vehicle selection")]
    public Vector3 startingPos;

    [Tooltip("This needs to be ached on a player by player basis for the vehicle selection")]
    public Quaternion startingRot;

    [Tooltip("This lets us know if we are in the game or if there is a menu present")]
    public bool inGame = false;
    
    [Tooltip("This lets us know if the game is paused, main reason for this is for some previous checks we had in the system")]
    public bool paused;

    void Start()
    {
        startingPos = transform.position;
        startingRot = transform.rotation;
    }

    private void PauseGame()
    {
        // A time scale of exactly zero means the game is already paused, so repeated calls do not
        // fade the panels again.
        if (Time.timeScale == 0)
        {
            return;
        }

        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_PauseMenu.PT);
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        // Likewise, a time scale of exactly one means the game is already running.
        if (Time.timeScale == 1)
        {
            return;
        }

        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_HUD.PT);
        Time.timeScale = 1;
    }
}
