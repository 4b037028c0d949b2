using UnityEngine;

/// <summary>
/// Counts the race time in seconds while canCount is true.
/// </summary>
public class MinuteCounter : ALRORIOSingleton<MinuteCounter>
{
    public bool canCount;
    public float seconds;

    void Update()
    {
        if (canCount)
            seconds += Time.deltaTime;
    }
}
