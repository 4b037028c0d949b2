using UnityEngine;
using System.Diagnostics;

public class PerT : ALRORIOSingleton<PerT> {

    #region PP

    private readonly Stopwatch _stopwatch = new Stopwatch();

    #endregion


    #region C_TOR
    
    protected override void Awake() {
        base.Awake();

        // Started in Awake, so times count from this singleton's creation.
        _stopwatch.Start();
    }

    #endregion

    #region PUBLIC VARIABLES

    /// <summary>
    /// Returns milliseconds since game start
    /// </summary>
    public float Time {
        get {
            // Whole milliseconds converted to float; precision drops once the value exceeds about
            // 2^24 ms, roughly 4.6 hours.
            return _stopwatch.ElapsedMilliseconds;
        }
    }

    /// <summary>
    /// Returns seconds since game start
    /// </summary>
    public float TimeSec {
        get {
            // Example: 12345 ms gives 12.345 s.
            return _stopwatch.ElapsedMilliseconds * 0.001f;
        }
    }

    #endregion
}
