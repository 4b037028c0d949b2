/*
 * Keeps a stack of panel groups so GoBack can fade every panel out and fade the last saved group
 * back in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GuiManager : ALRORIOSingleton<GuiManager> 
{
    public List<List<PanelTween>> LastWindows = new List<List<PanelTween>>();

    public void GoBack()
    {
        if (LastWindows.Count <= 0)
            return;

        // Every PanelTween in the scene fades out, including the ones about to fade back in.
        foreach (PanelTween activePanel in FindObjectsOfType(typeof(PanelTween)))
        {
            activePanel.FadePanelOut(0.3f);
        }

        foreach (PanelTween panel in LastWindows[LastWindows.Count - 1])
        {
            panel.FadePanelIn(0.3f);
        }
        // Popping after the fade means each saved group is used once.
        LastWindows.RemoveAt(LastWindows.Count - 1);
    }

    /// <summary>
    /// Pushes one group; several calls nest, and GoBack undoes the latest first.
    /// </summary>
    public void PanelsToGoBackToLater(params PanelTween[] panelTween)
    {
        LastWindows.Add(panelTween.ToList());
    }

    public void FadeInAShitTone(params PanelTween[] panels)
    {
        foreach (PanelTween p in panels)
            p.FadePanelIn(0.3f);
    }

    public void FadeOutAShitTone(params PanelTween[] panels)
    {
        foreach (PanelTween p in panels)
            p.FadePanelOut(0.3f);
    }

    public void FadeOutAll()
    {
        foreach (PanelTween panel in FindObjectsOfType(typeof(PanelTween)).Cast<PanelTween>())
        {
            panel.FadePanelOut(0.3f);
        }
    }
}
