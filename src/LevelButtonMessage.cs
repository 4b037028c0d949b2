/*
 * Forwards click messages to actions; an unassigned action throws.
 */
using UnityEngine;

public class LevelButtonMessage : MonoBehaviour {

    public System.Action OnLevelSingleClick;
    public System.Action OnLevelDoubleClick;

    private void OnDoubleClick()
    {

        OnLevelDoubleClick();
    }

    private void OnClick()
    {
        OnLevelSingleClick();
    }
}
