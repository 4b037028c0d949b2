using System.Collections.Generic;
using UnityEngine;

public class ImlLevelEditorData : MonoBehaviour
{
    #region Fields

    public List<Level> Levels = new List<Level>();

    private Level _shownLevel;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Hides the objects of the level shown before, then shows those of level.
    /// </summary>
    public void LoadLevel(Level level)
    {
        if (_shownLevel != null)
            SetObjectsActive(_shownLevel, false);

        SetObjectsActive(level, true);
        _shownLevel = level;
    }

    private static void SetObjectsActive(Level level, bool active)
    {
        foreach (GameObject go in level.Objects)
            go.SetActive(active);
    }

    #endregion Methods
}
