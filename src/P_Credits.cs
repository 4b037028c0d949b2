/*
 * Credits panel; Back fades in the last saved panel group.
 */
using UnityEngine;

public class P_Credits : GuiALRORIO<P_Credits>
{
    private void Back()
    {
        GuiManager.I.GoBack();
    }
}
