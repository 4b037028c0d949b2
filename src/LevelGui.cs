/*
 * Holds two per-level times, which Scenes sets to 60 and 40 on each level button.
 */
using UnityEngine;

public class LevelGui : MonoBehaviour
{
    public float Star2Time;
    public float Star3Time;
}
