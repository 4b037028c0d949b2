/*
 * HUD panel whose steering wheel sprite P_Levels.LoadSelectedLevel enables when a race starts.
 */
using UnityEngine;

public class P_HUD : GuiALRORIO<P_HUD>
{
    public UISprite steeringWheel;
}
