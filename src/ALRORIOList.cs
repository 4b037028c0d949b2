using System.Collections.Generic;

/// <summary>
/// Keeps every awoken instance of T in Instances. Destroyed ones stay in the list and compare
/// equal to null, so callers skip them.
/// </summary>
public class ALRORIOList<T> : ALRORIO where T : ALRORIOList<T>
{
    public static readonly List<T> Instances = new List<T>();

    protected override void Awake()
    {
        base.Awake();
        Instances.Add((T)this);
    }
}
