/*
 * Main menu button handlers; each fades every panel out and fades one target panel in.
 */
using UnityEngine;

public class P_MainMenu : GuiALRORIO<P_MainMenu>  {

    #region C_TOR & METHODS
                
    public void StartGame() {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_Login.PT);

    }

    public void Tutorial() {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_Tutorial.PT);
    }
                
    public void Options() {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_Options.PT);
        // Options and Credits register this panel so GoBack can return here; StartGame and
        // Tutorial don't register it.
        GuiManager.I.PanelsToGoBackToLater(PT);
    }
                
    public void Credits() {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_Credits.PT);
        GuiManager.I.PanelsToGoBackToLater(PT);
    }
                
    public void Back() {
        GuiManager.I.GoBack();
    }
    #endregion
}
