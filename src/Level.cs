using System;
using UnityEngine;

/// <summary>
/// One level of the level editor: the objects that make it up.
/// </summary>
[Serializable]
public class Level
{
    public string Name;
    public GameObject[] Objects;
}
