using UnityEngine;

public class P_MainMenu : GuiALRORIO<P_MainMenu>  {

    #region C_TOR & METHODS
                
    public void StartGame() {
        ALRORIOSingleton<GuiManager>.I.FadeOutAll();
        ALRORIOSingleton<GuiManager>.I.FadeInAShitTone(P_Login.PT);

    }

    public void Tutorial() {
        ALRORIOSingleton<GuiManager>.I.FadeOutAll();
        ALRORIOSingleton<GuiManager>.I.FadeInAShitTone(P_Tutorial.PT);
    }
                
    public void Options() {
        ALRORIOSingleton<GuiManager>.I.FadeOutAll();
        ALRORIOSingleton<GuiManager>.I.FadeInAShitTone(P_Options.PT);
        // Options and Credits record this panel so their Back can return here; Start Game and
        // Tutorial record nothing.
        ALRORIOSingleton<GuiManager>.I.PanelsToGoBackToLater(PT);
    }
                
    public void Credits() {
        ALRORIOSingleton<GuiManager>.I.FadeOutAll();
        ALRORIOSingleton<GuiManager>.I.FadeInAShitTone(P_Credits.PT);
        ALRORIOSingleton<GuiManager>.I.PanelsToGoBackToLater(PT);
    }
                
    public void Back() {
        // Returns to whichever panel was last recorded with PanelsToGoBackToLater.
        ALRORIOSingleton<GuiManager>.I.GoBack();
    }
    #endregion
}
