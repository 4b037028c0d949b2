/*
 * Keeps a static queue of reusable MonoBehaviours for each type. Pool switches one off and queues
 * it, and Get returns the oldest one still alive, or null. Pooler deactivates the GameObject,
 * while PoolerComponent only disables the component.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Pooler<T>  where T : MonoBehaviour 
{
    private static readonly Queue<T> Pooled = new Queue<T>();

    public static T Get()
    {
        T pooled = null;
        // Destroyed objects compare equal to null and are dropped here; Get never re-enables what
        // it returns.
        while (Pooled.Count > 0)
        {
            pooled = Pooled.Dequeue();
            if (pooled != null)
                break;
        }
        return pooled;
    }

    public static void Pool(T t)
    {
        t.gameObject.SetActive(false);
        Pooled.Enqueue(t);
    }
   
}

public static class PoolerComponent<T> where T : MonoBehaviour
{
    private static readonly Queue<T> Pooled = new Queue<T>();

    public static T Get()
    {
        T pooled = null;
        while (Pooled.Count > 0)
        {
            pooled = Pooled.Dequeue();
            if (pooled != null)
                break;
        }
        return pooled;
    }

    public static void Pool(T t)
    {
        t.enabled = false;
        Pooled.Enqueue(t);
    }
}
