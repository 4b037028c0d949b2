/*
 * Runs coroutines on pooled BCMB components attached to one persistent manager object, so a
 * coroutine can be paused, resumed or stopped without its caller owning a MonoBehaviour. Begin
 * creates a BC handle holding the enumerator, and StartBc gets a BCMB from the pool (or adds one
 * to ThisGo) and runs a wrapper coroutine on it. Pausing returns the BCMB to the pool but keeps
 * the enumerator, so Resume can run it again on a fresh BCMB. The wrapper calls Stop(true) when
 * the enumerator finishes, and BCAdvanced turns the completed flag into an OnComplete or OnFail
 * call. Awake must run before any Begin, since it sets ThisGo and Running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BCManager : MonoBehaviour
{
    public static BCManager I;

    public static GameObject ThisGo { get; private set; }
    public static List<BC> Running { get; set; }

    void Awake()
    {
        // A second manager destroys its own GameObject and leaves the first one as I.
        if (I != null)
        {
            Destroy(gameObject);
            return;
        }

        I = this;
        ThisGo = gameObject;
        DontDestroyOnLoad(this);
        Running = new List<BC>();
    }

    public static void Begin(ref BC bc, IEnumerator f, MonoBehaviour source, string name = "??")
    {
        // Restarting through the same reference stops the old coroutine first, so one reference
        // never drives two coroutines at once.
        if (BcIsRunning(bc))
        {
            bc.Stop();
        }

        bc = new BC();
        bc.IE = f;

        StartBc(bc);
    }

    /// <summary>
    /// Replacing a running BCAdvanced calls its Stop with completed false, which fires the old
    /// OnFail.
    /// </summary>
    public static void Begin(ref BCAdvanced bca, IEnumerator f, MonoBehaviour source, Action onComplete = null, Action onFail = null, string name = "??")
    {
        if (BcIsRunning(bca))
        {
            bca.Stop();
        }

        bca = new BCAdvanced();
        bca.IE = f;
        bca.OnComplete = onComplete;
        bca.OnFail = onFail;

        StartBc(bca);
    }

    private static void StartBc(BC bc)
    {
        CreateAndStartBCMB(bc);
    }

    private static void CreateAndStartBCMB(BC bc)
    {
        // The pool may return null, in which case a new BCMB is added to the manager's object.
        bc.Bcmb = PoolerComponent<BCMB>.Get();
        if (bc.Bcmb == null)
            bc.Bcmb = ThisGo.AddComponent<BCMB>();
        else
            bc.Bcmb.enabled = true;

        bc.Bcmb.StartCoroutine(bc.CR_YieldCoroutine(bc.Bcmb, bc.IE));
    }

    public static void Continue(BC bc)
    {
        CreateAndStartBCMB(bc);
    }

    public static bool BcIsRunning(BC bc)
    {
        return bc != null && bc.IsRunning;
    }
}

public class BCMB : MonoBehaviour
{
}

public class BC
{
    static GameObject _go;

    public string Name { get; set; }
    public IEnumerator IE { get; set; }

    public BCMB Bcmb { get; set; }
    /// <summary>
    /// A paused BC has a null Bcmb but keeps IE, which is how Resume tells paused from never
    /// started.
    /// </summary>
    public bool IsRunning { get { return Bcmb != null; } }

    /// <summary>
    /// The wrapper waits for the whole inner coroutine and only then marks it completed.
    /// </summary>
    public IEnumerator CR_YieldCoroutine(BCMB bcmb, IEnumerator f)
    {
        yield return bcmb.StartCoroutine(f);
        Stop(true);
    }

    public delegate bool Predicate();

    public void Pause()
    {
        if (IE == null || Bcmb == null)
        {
            throw new System.Exception("BC never started but you are trying to pause! This message can occur if you've manually adjusted the run settings of the coroutine.");
        }

        PoolBcmb();
    }

    public void Resume()
    {
        // Stop clears IE, so a stopped BC cannot be resumed.
        if (IE == null || IsRunning)
        {
            throw new System.Exception("BC either not created, or not paused! This message can occur if you've manually adjusted the run settings of the coroutine.");
        }

        // Resume runs the same enumerator again, and it carries on from its last yield.
        BCManager.Continue(this);
    }

    public virtual void Stop(bool completed = false)
    {
        PoolBcmb();
        IE = null;

        BCManager.Running.Remove(this);
    }

    protected void PoolBcmb()
    {
        // All coroutines are stopped before pooling so a reused BCMB carries nothing over.
        if (IsRunning)
        {
            Bcmb.StopAllCoroutines();
            PoolerComponent<BCMB>.Pool(Bcmb);
            Bcmb = null;
        }
    }

    /// <summary>
    /// The condition is checked before each action, so if it is false at the start the action never
    /// runs; T is the yield instruction made for each wait.
    /// </summary>
    public static IEnumerator CR_DoWhileCond<T>(Action action, Predicate cond) where T : YieldInstruction, new()
    {
        while (cond.Invoke())
        {
            action.Invoke();

            yield return new T();
        }
    }
}

public class BCAdvanced : BC
{
    public Action OnComplete { get; set; }
    public Action OnFail { get; set; }

    public override void Stop(bool completed = false)
    {
        base.Stop(completed);
        if (completed)
        {
            if (OnComplete != null)
            {
                OnComplete.Invoke();
            }
        }
        else
        {
            if (OnFail != null)
            {
                OnFail.Invoke();
            }
        }
    }
}
