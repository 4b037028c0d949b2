/*
 * Base for singleton panels that makes sure a PanelTween exists and starts the panel fully
 * transparent.
 */
using UnityEngine;

public class GuiALRORIO<T> : ALRORIOSingleton<T> where T : GuiALRORIO<T>
{
    /// <summary>
    /// Each closed type T keeps its own static PT.
    /// </summary>
    public static PanelTween PT { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        PT = GetComponent<PanelTween>();

        if (PT == null)
        {
            UIPanel p = GetComponent<UIPanel>();
            if (p == null)
            {
                Debug.LogError(name + " does not have a UIPanel!");
                // Without a UIPanel, PT stays null.
                return;
            }

            PT = p.gameObject.AddComponent<PanelTween>();
        }

        PT.SetAlpha(0);
    }
}
