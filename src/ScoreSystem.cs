/*
 * Keeps a running integer score; AddScore adds the amount given, and a negative amount lowers it.
 */
using UnityEngine;

public class ScoreSystem : MonoBehaviour
{
    public int score;

    public void AddScore(int amount)
    {
        score += amount;
    }
}
