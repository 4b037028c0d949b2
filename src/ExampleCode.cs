/*
 * Cycles through the editor data's levels when the scene starts, loading each one in turn two
 * seconds apart.
 */
using System.Collections;
using UnityEngine;

public class ExampleCode : MonoBehaviour
{
    #region Fields

    [SerializeField] private ImlLevelEditorData _imlLevelEditor;

    #endregion Fields

    #region MonoBehaviour

    private IEnumerator Start()
    {
        foreach (Level level in _imlLevelEditor.Levels)
        {
            _imlLevelEditor.LoadLevel(level);
            // Uses scaled game time, so a zero time scale stalls the loop.
            yield return new WaitForSeconds(2f);
        }
    }

    #endregion MonoBehaviour
}
