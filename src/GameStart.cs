/*
 * On start, fades in the main menu panel, disables the player, camera follow and steering wheel.
 */
using UnityEngine;

public class GameStart : MonoBehaviour

{
    public void Start()
    {
        GuiManager.I.FadeInAShitTone(P_MainMenu.PT);
        GameManager.I.DisablePlayer();
        Camera.main.GetComponent<CamSmoothFollow>().enabled = false;
        P_HUD.I.steeringWheel.enabled = false;
    }
}
