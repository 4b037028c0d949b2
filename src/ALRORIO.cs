using UnityEngine;

/// <summary>
/// Base behaviour of the game's scripts; subclasses override Awake and call base.Awake().
/// </summary>
public class ALRORIO : MonoBehaviour
{
    protected virtual void Awake() { }
}
