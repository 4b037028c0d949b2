/*
 * Tutorial panel whose Continue fades everything out and returns to the main menu.
 */
using UnityEngine;

public class P_Tutorial : GuiALRORIO<P_Tutorial> {

    #region C_TOR & METHODS

    void Continue() 
    {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_MainMenu.PT);
    }

    #endregion

}
