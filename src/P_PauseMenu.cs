using UnityEngine;

public class P_PauseMenu : GuiALRORIO<P_PauseMenu> {

    #region C_TOR & METHODS

    /// <summary>
    /// Continues the player.
    /// </summary>
    public void Continue() {
        ReferenceManager.I.player.UnPauseGame();
    }

    /// <summary>
    /// Takes it back to the main menu.
    /// </summary>
    public void MainMenu() {
        // Leaving mid-race disables the player and resets the game before showing the main menu.
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_MainMenu.PT);
        GameManager.I.DisablePlayer();
        GameManager.I.GetGameReady();

        // The paused flag is cleared directly, so the next race does not start paused.
        ReferenceManager.I.player.paused = false;
    }

    #endregion
}
