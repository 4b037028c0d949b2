/*
 * Exercises the game's utility parts under a simulated engine: JSON and XML serializers, the MD5
 * helper, the class-based state machine, the BC coroutine wrappers run through BCManager, the two
 * poolers, Searcher's physics and hierarchy queries, Health, the PerT timer, ExampleCode's level
 * cycling and PanelTween fades. Helpers build collider bodies, logging states and a three-step
 * routine, and Engine.Frame advances time so routines and fades make progress between assertions.
 * Most tests check the exact order of entries in a shared log list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>
    /// Nested, self-referencing shape with an array, so the serializer tests can see whether copies
    /// share the child object or the array.
    /// </summary>
    public class Sample
    {
        public string Name;
        public int[] Values;
        public Sample Child;
    }

    /// <summary>
    /// Each hook appends "enter", "update" or "exit" plus the state name to the shared log, so one
    /// list records both listener calls and hook order.
    /// </summary>
    public class Step : State
    {
        public readonly string Name;
        public Step(List<string> log, string name)
            : base(() => log.Add("enter " + name), () => log.Add("update " + name), () => log.Add("exit " + name)) { Name = name; }
    }

    public class Walk : Step { public Walk(List<string> log) : base(log, "Walk") { } }

    /// <summary>
    /// Overrides Enter as well; the transition test expects "enter Run" and then "Run.Enter", so
    /// both the base delegate and this override run, in that order.
    /// </summary>
    public class Run : Step
    {
        private readonly List<string> _log;
        public Run(List<string> log) : base(log, "Run") { _log = log; }
        protected override void Enter() { _log.Add("Run.Enter"); }
    }

    /// <summary>
    /// Adds a unit BoxCollider at the world position. When T is BoxCollider the `as` cast succeeds
    /// and the collider itself is returned; for any other component, such as Health, the cast gives
    /// null and T is added alongside the box.
    /// </summary>
    static T Body<T>(string name, float x, float y, float z, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        var box = go.AddComponent<BoxCollider>();
        return box as T ?? go.AddComponent<T>();
    }

    static PanelTween Panel(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<UIPanel>();
        return go.AddComponent<PanelTween>();
    }

    /// <summary>
    /// Logs "a" before the first yield, "b" after the first resumption and "c" after the second, so
    /// a finished run needs two resumptions after it starts.
    /// </summary>
    static IEnumerator Steps(List<string> log)
    {
        log.Add("a");
        yield return null;
        log.Add("b");
        yield return null;
        log.Add("c");
    }

    /// <summary>
    /// Advances n frames of 0.1 s each, for example three frames for 0.3 s.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(0.1f); }

    [Fact]
    public void JsonSerializerReadsWritesAndCopiesTheLeaderboardsHighScores()
    {
        var json = new JsonSerializer<HighScore[]>();
        HighScore[] read = json.DeserializeFromString("[{\"User\":\"ann\",\"Score\":120},{\"User\":\"bob\",\"Score\":90}]");
        Assert.Equal(new[] { "ann:120", "bob:90" }, read.Select(s => s.User + ":" + s.Score));

        // Round-trips through the string form; the same pairs must come back.
        HighScore[] back = json.DeserializeFromString(json.SerializeToString(read));
        Assert.Equal(new[] { "ann:120", "bob:90" }, back.Select(s => s.User + ":" + s.Score));
        // A deep copy gives a new element object that holds the same data.
        HighScore[] copy = json.DeepCopy(read);
        Assert.NotSame(read[0], copy[0]);
        Assert.Equal("ann", copy[0].User);
    }

    [Fact]
    public void XmlSerializerRoundTripsAndDeepCopies()
    {
        var xml = new XmlSerializer<Sample>();
        var sample = new Sample { Name = "Ann", Values = new[] { 1, 2 }, Child = new Sample { Name = "Kid" } };
        string text = xml.SerializeToString(sample);
        Assert.Contains("<Name>Ann</Name>", text);

        Sample back = xml.DeserializeFromString(text);
        Assert.Equal(new[] { 1, 2 }, back.Values);
        Assert.Equal("Kid", back.Child.Name);
        Sample copy = xml.DeepCopy(sample);
        // Changing the copy's array leaves the original at 1, which shows the array itself was
        // copied and not shared.
        copy.Values[0] = 9;
        Assert.NotSame(sample.Child, copy.Child);
        Assert.Equal(1, sample.Values[0]);
    }

    [Fact]
    public void Md5SumGivesLowercasePaddedHexOfUtf8()
    {
        // The first two inputs are the standard MD5 digests of the empty string and "abc". The
        // third uses a non-ASCII character, so its digest depends on which text encoding is
        // hashed.
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
        Assert.Equal("66ddcd97cfdeabb2f6fb8a999b4bc76f", MD5Wrapper.Md5Sum("\u00e9"));
    }

    [Fact]
    public void StateMachineTellsListenersThenRunsExitAndEnterHooks()
    {
        var log = new List<string>();
        var fsm = new ClassFiniteStateMachine<Step>();
        fsm.AddState(new Walk(log));
        fsm.AddState(new Run(log));
        fsm.StateChanged += (from, to) => log.Add("changed " + from.Name + ">" + to.Name);

        // With no active state yet, the listener sees the new state as both "from" and "to"
        // ("changed Walk>Walk"), and no exit hook runs.
        fsm.SetState<Walk>();
        fsm.UpdateActiveState();
        // The listener fires before the hooks: "changed Walk>Run", then "exit Walk", then "enter
        // Run".
        fsm.SetState<Run>();

        Assert.Equal(new[] { "changed Walk>Walk", "enter Walk", "update Walk", "changed Walk>Run", "exit Walk", "enter Run", "Run.Enter" }, log);
        Assert.Equal(typeof(Run), fsm.ActiveType);
    }

    [Fact]
    public void StateMachineThrowsForRepeatedOrMissingState()
    {
        var log = new List<string>();
        var fsm = new ClassFiniteStateMachine<Step>();
        fsm.AddState(new Walk(log));

        // A second state of the same type is refused.
        Assert.Contains("already defined", Assert.Throws<Exception>(() => fsm.AddState(new Walk(log))).Message);
        Assert.Contains("does not exist", Assert.Throws<Exception>(() => fsm.SetState<Run>()).Message);
        // Asking for the base type Step also throws, so states are matched by their exact
        // registered type and not by assignability. None of these failures sets an active state.
        Assert.Throws<Exception>(() => fsm.SetState<Step>());
        Assert.Null(fsm.ActiveState);
    }

    [Fact]
    public void LockedStateMachineIgnoresSetState()
    {
        var log = new List<string>();
        var fsm = new ClassFiniteStateMachine<Step>();
        fsm.AddState(new Walk(log));
        fsm.AddState(new Run(log));
        fsm.SetState<Walk>();
        // The listener is added and the log is cleared after Walk is entered, so only events from
        // the locked call would show up.
        fsm.StateChanged += (from, to) => log.Add("changed");
        log.Clear();

        fsm.Locked = true;
        fsm.SetState<Run>();
        Assert.Equal("Walk", fsm.ActiveState.Name);
        Assert.Empty(log);

        fsm.Locked = false;
        fsm.SetState<Run>();
        Assert.Equal("Run", fsm.ActiveState.Name);
    }

    [Fact]
    public void BCAdvancedRunsTheRoutineAcrossFramesThenCallsOnComplete()
    {
        var source = new GameObject("BCManager").AddComponent<BCManager>();
        var log = new List<string>();
        BCAdvanced bc = null;
        // Begin runs the routine up to its first yield at once ("a" appears before any frame) and
        // stores the new wrapper through the ref argument.
        BCManager.Begin(ref bc, Steps(log), source, () => log.Add("complete"), () => log.Add("fail"));

        Assert.Equal(new[] { "a" }, log);
        Assert.True(bc.IsRunning);
        // Two frames resume past both yields; the third is slack. Completion calls onComplete and
        // clears IsRunning.
        Frames(3);
        Assert.Equal(new[] { "a", "b", "c", "complete" }, log);
        Assert.False(bc.IsRunning);
    }

    [Fact]
    public void BCPauseThenResumeContinuesFromTheLastYield()
    {
        var source = new GameObject("BCManager").AddComponent<BCManager>();
        var log = new List<string>();
        BCAdvanced bc = null;
        BCManager.Begin(ref bc, Steps(log), source, () => log.Add("complete"), () => log.Add("fail"));
        // Resuming a routine that is not paused throws.
        Assert.Throws<Exception>(() => bc.Resume());
        Engine.Frame(0.1f);

        // Pausing after "b" freezes progress: IsRunning stays false and frames add nothing until
        // Resume, which goes on with "c".
        bc.Pause();
        Frames(3);
        Assert.Equal(new[] { "a", "b" }, log);
        Assert.False(bc.IsRunning);

        bc.Resume();
        Frames(2);
        Assert.Equal(new[] { "a", "b", "c", "complete" }, log);
        // Pausing a finished routine throws.
        Assert.Throws<Exception>(() => bc.Pause());
    }

    [Fact]
    public void BCStopAndBeginAgainCallOnFail()
    {
        var source = new GameObject("BCManager").AddComponent<BCManager>();
        var log = new List<string>();
        BCAdvanced bc = null;
        BCManager.Begin(ref bc, Steps(log), source, () => log.Add("complete 1"), () => log.Add("fail 1"));
        // Beginning again through the same ref fails the running routine first ("fail 1") and then
        // starts the new one, which logs "a" again.
        BCManager.Begin(ref bc, Steps(log), source, () => log.Add("complete 2"), () => log.Add("fail 2"));
        Assert.Equal(new[] { "a", "fail 1", "a" }, log);

        // Stop also counts as failure, and later frames do not advance the stopped routine.
        bc.Stop();
        Frames(4);
        Assert.Equal(new[] { "a", "fail 1", "a", "fail 2" }, log);
        Assert.False(bc.IsRunning);
    }

    [Fact]
    public void DoWhileCondRepeatsTheActionWhileTheConditionHolds()
    {
        var source = new GameObject("BCManager").AddComponent<BCManager>();
        int n = 0, never = 0;
        BC bc = null, idle = null;
        // The condition is checked before each action. For bc, 0<3 gives n=1 at Begin, then 1<3
        // gives 2 and 2<3 gives 3 on later frames, and 3<3 ends it. The idle routine's condition
        // is false from the start, so its action never runs.
        BCManager.Begin(ref bc, BC.CR_DoWhileCond<WaitForEndOfFrame>(() => n++, () => n < 3), source);
        BCManager.Begin(ref idle, BC.CR_DoWhileCond<WaitForEndOfFrame>(() => never++, () => false), source);
        Assert.Equal(1, n);

        Frames(5);
        Assert.Equal(3, n);
        Assert.Equal(0, never);
        Assert.False(bc.IsRunning);
    }

    [Fact]
    public void PoolerDeactivatesAndSkipsDestroyedObjects()
    {
        var a = new GameObject("A").AddComponent<Health>();
        var b = new GameObject("B").AddComponent<Health>();
        // Pooling deactivates the GameObject.
        Pooler<Health>.Pool(a);
        Pooler<Health>.Pool(b);
        Assert.False(a.gameObject.activeSelf);
        UnityEngine.Object.Destroy(a.gameObject);

        // Get skips the destroyed entry and returns b still inactive. Once the pool is empty, Get
        // returns null.
        Assert.Same(b, Pooler<Health>.Get());
        Assert.False(b.gameObject.activeSelf);
        Assert.Null(Pooler<Health>.Get());
    }

    [Fact]
    public void PoolerComponentDisablesTheComponentOnly()
    {
        var c = new GameObject("Host").AddComponent<BCMB>();
        // Only the component is disabled and the GameObject stays active, unlike Pooler.
        PoolerComponent<BCMB>.Pool(c);
        Assert.False(c.enabled);
        Assert.True(c.gameObject.activeSelf);

        Assert.Same(c, PoolerComponent<BCMB>.Get());
        Assert.Null(PoolerComponent<BCMB>.Get());
    }

    [Fact]
    public void ExplosionVictimsAreTheTargetsInRangeWhoseOwnColliderTheRayMeetsFirst()
    {
        // Open (3 on z) is in clear line. Wall at 1.5 on x stands between the centre and
        // BehindWall. Front's box, spanning y 2.5 to 3.5, blocks BehindFront at 5. Far, at 20, is
        // out of range.
        var open = Body<Health>("Open", 0, 0, 3);
        Body<BoxCollider>("Wall", 1.5f, 0, 0);
        Body<Health>("BehindWall", 3, 0, 0);
        var front = Body<Health>("Front", 0, 3, 0);
        Body<Health>("BehindFront", 0, 5, 0);
        Body<Health>("Far", 0, 0, 20);

        Health[] victims = Searcher.FindExplosionVictims<Health>(Vector3.zero, 6f, 6f);

        Assert.Equal(new[] { "Open", "Front" }, victims.Select(v => v.name));
        Assert.Same(open, victims[0]);
        Assert.Same(front, victims[1]);
        // With the third argument cut to 2, no target is returned, even though Open's and Front's
        // boxes begin 2.5 from the centre.
        Assert.Empty(Searcher.FindExplosionVictims<Health>(Vector3.zero, 6f, 2f));
    }

    [Fact]
    public void UnitLookupsStopBelowTheObjectHolder()
    {
        // The tag marks where upward searches stop, so Unit, its direct child, counts as the root
        // of the unit.
        var holder = new GameObject("Holder") { tag = "ObjectHolder" };
        var unit = Body<BoxCollider>("Unit", 0, 0, 0, holder.transform);
        var body = Body<Health>("Body", 0, 0, 0, unit.transform);
        var wheel = Body<BoxCollider>("Wheel", 0, 0, 0, body.transform).transform;
        var spare = Body<Health>("Spare", 0, 0, 0, unit.transform);

        Assert.Same(unit.transform, Searcher.GetRootOfGameObject(wheel));
        // The search covers the whole unit from its root: it finds Body, not Spare, and
        // FindAllOnUnit lists both in hierarchy order. If nothing is found, it throws with the
        // given message.
        Assert.Same(body, Searcher.FindOnUnit<Health>(wheel));
        Assert.Equal(new[] { body, spare }, Searcher.FindAllOnUnit<Health>(wheel));
        Assert.Equal("no audio", Assert.Throws<Exception>(() => Searcher.FindOnUnit<AudioSource>(wheel, "no audio")).Message);

        // The upward search skips the starting object: from Body it passes Body's own Health and
        // ends at the holder. The holder's transform is also returned when no match exists.
        Assert.Same(body.transform, Searcher.FindUp<Health>(wheel));
        Assert.Same(holder.transform, Searcher.FindUp<Health>(body.transform));
        Assert.Same(holder.transform, Searcher.FindUp<AudioSource>(wheel));
    }

    [Fact]
    public void FirstAndClosestItemOfType()
    {
        var plain = Body<BoxCollider>("Plain", 3, 0, 0);
        var far = Body<Health>("Far", 5, 0, 0);
        var near = Body<Health>("Near", 2, 0, 0);
        var away = Body<Health>("Away", -4, 0, 0);
        Collider[] colliders = { plain, far.collider, near.collider, away.collider };

        // Array order decides "first": Plain has no Health, so Far wins even though Near is
        // closer.
        Assert.True(Searcher.GetFirstItemOfType(colliders, out Health first));
        Assert.Same(far, first);
        // The distances from (3,0,0) are Near 1, Far 2 and Away 7, so Near is the closest.
        Assert.True(Searcher.GetClosestItemOfType(colliders, new Vector3(3, 0, 0), out Health closest));
        Assert.Same(near, closest);
        Assert.False(Searcher.GetFirstItemOfType(colliders, out AudioSource none));
        // With no match, both methods return false and leave the out value null.
        Assert.False(Searcher.GetClosestItemOfType(colliders, Vector3.zero, out none));
        Assert.Null(none);
    }

    [Fact]
    public void HealthTakesDamageAndLosesAtZero()
    {
        var health = new GameObject("Car").AddComponent<Health>();
        // Health starts at 100 here, so 100 − 60 leaves 40 and nothing is reported.
        health.Damage(60);
        Assert.Equal(40, health.health);
        Assert.DoesNotContain("Lost Game", Output.ToString());

        // Reaching exactly 0 writes "Error: Lost Game" to the captured output.
        health.Damage(40);
        Assert.Equal(0, health.health);
        Assert.Contains("Error: Lost Game", Output.ToString());
    }

    [Fact]
    public void PerTCountsMillisecondsAndSecondsSinceItsStart()
    {
        new GameObject("PerT").AddComponent<PerT>();
        Thread.Sleep(60);
        // ms is read first, so s, read just after, may exceed ms/1000 by a little; the range
        // allows up to 50 ms more.
        float ms = PerT.I.Time, s = PerT.I.TimeSec;

        Assert.InRange(ms, 60f, 5000f);
        Assert.InRange(s, ms / 1000f, ms / 1000f + 0.05f);
    }

    [Fact]
    public void ExampleCodeLoadsEachLevelInTurnTwoSecondsApart()
    {
        var editor = new GameObject("Editor").AddComponent<ImlLevelEditorData>();
        var objects = new List<GameObject>();
        foreach (string name in new[] { "L1", "L2", "L3" })
        {
            var go = new GameObject(name);
            go.SetActive(false);
            objects.Add(go);
            editor.Levels.Add(new Level { Name = name, Objects = new[] { go } });
        }
        var example = new GameObject("Example").AddComponent<ExampleCode>();
        // The editor reference is a non-public field, set by reflection before the first frame
        // runs ExampleCode.
        typeof(ExampleCode).GetField("_imlLevelEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(example, editor);
        Func<string> shown = () => string.Join(",", objects.Where(o => o.activeSelf).Select(o => o.name));

        // Each level becomes active in turn with only one shown at a time: L1 at 0.1 s and still
        // at 1.9 s, L2 at 2.3 s, L3 at 4.5 s. At 6.7 s L3 is still shown, so there is no wrap back
        // to L1.
        Engine.Frame(0.1f);
        Assert.Equal("L1", shown());
        Engine.Frame(1.8f);
        Assert.Equal("L1", shown());
        Engine.Frame(0.4f);
        Assert.Equal("L2", shown());
        Engine.Frame(2.2f);
        Assert.Equal("L3", shown());
        Engine.Frame(2.2f);
        Assert.Equal("L3", shown());
    }

    [Fact]
    public void PanelFadesInAndOutOnUnscaledTime()
    {
        // With timeScale at zero, scaled time would freeze, so any progress in the fade proves it
        // runs on unscaled time.
        Time.timeScale = 0f;
        var panel = Panel("Menu");
        var ui = panel.GetComponent<UIPanel>();
        Assert.False(panel.IsVisible);
        Assert.False(ui.enabled);

        // The fade takes 0.3 s: half way, at 0.15 s, alpha is 0.5. The panel counts as visible as
        // soon as fading in starts.
        panel.FadePanelIn();
        Engine.Frame(0.15f);
        Assert.Equal(0.5f, ui.alpha, 3);
        Assert.True(panel.IsVisible);
        Engine.Frame(0.2f);
        Assert.Equal(1f, ui.alpha, 3);
        Assert.True(ui.enabled);

        panel.FadePanelOut();
        Engine.Frame(0.15f);
        // The UIPanel stays enabled while fading out and is disabled only once alpha reaches 0.
        Assert.True(ui.enabled);
        Engine.Frame(0.2f);
        Assert.Equal(0f, ui.alpha, 3);
        Assert.False(panel.IsVisible);
        Assert.False(ui.enabled);
    }

    [Fact]
    public void PanelFadesToAlphaContinuesFromCurrentAndReplaysOutIn()
    {
        var panel = Panel("Menu");
        var ui = panel.GetComponent<UIPanel>();
        // The second argument is the duration, so 0.3 s is past the end and alpha settles at 0.4.
        panel.FadePanelToAlpha(0.4f, 0.2f);
        Engine.Frame(0.3f);
        Assert.Equal(0.4f, ui.alpha, 3);
        Assert.True(ui.enabled);

        // Each fade lerps from the current alpha over the default 0.3 s. From 0.4 toward 1 at half
        // time gives 0.7; from 0.7 toward 0.1 gives 0.4; fading out from 0.4 gives 0.2.
        panel.FadePanelIn();
        Engine.Frame(0.15f);
        Assert.Equal(0.7f, ui.alpha, 3);
        panel.FadePanelToAlpha(0.1f);
        Engine.Frame(0.15f);
        Assert.Equal(0.4f, ui.alpha, 3);
        panel.FadePanelOut();
        Engine.Frame(0.15f);
        Assert.Equal(0.2f, ui.alpha, 3);

        // FadePanelOutIn drops alpha to 0 at once and then fades in as usual.
        panel.FadePanelOutIn();
        Assert.Equal(0f, ui.alpha, 3);
        Engine.Frame(0.15f);
        Assert.Equal(0.5f, ui.alpha, 3);
        Engine.Frame(0.2f);
        Assert.Equal(1f, ui.alpha, 3);
    }

    [Fact]
    public void ManyPanelsFadeTogether()
    {
        var a = Panel("A");
        var b = Panel("B");
        // The panels fade together; after 0.35 s, past the 0.3 s fade, both are visible, and after
        // fading out both are hidden and disabled.
        PanelTween.FadeManyIn(a, b);
        Engine.Frame(0.35f);
        Assert.True(a.IsVisible && b.IsVisible);

        PanelTween.FadeManyOut(a, b);
        Engine.Frame(0.35f);
        Assert.False(a.IsVisible || b.IsVisible);
        Assert.False(a.GetComponent<UIPanel>().enabled || b.GetComponent<UIPanel>().enabled);
    }
}
