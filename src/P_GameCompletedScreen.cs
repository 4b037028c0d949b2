using UnityEngine;

// This is the panel showing the score achieved
public class P_GameCompletedScreen : GuiALRORIO<P_GameCompletedScreen>
{
	// Back to the init menu.
    public void MainMenu()
    {
        // Fades everything out first so that only the main menu ends up fading in.
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_MainMenu.PT);
    }
}
