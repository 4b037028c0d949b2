/*
 * Wraps a UIPanel and fades its alpha with a TweenAlpha. The panel is disabled whenever its alpha
 * ends at zero. Awake keeps the object across scene loads and starts it fully transparent, and the
 * panel reference is fetched again after each level load. Every fade or direct set first stops the
 * previous tween, so only one tween drives alpha at a time. The static helpers fade several panels
 * together.
 */
using UnityEngine;

public class PanelTween : ALRORIO {
    
    #region CONSTANTS
    const float TRANSITION_SPEED	= 0.3f;
    #endregion

    #region PUBLIC FIELDS
    public bool IsVisible {
        get {
            // Any alpha above zero counts as visible, including partway through a fade.
            return _panel.alpha > 0f;
        }
    }
    #endregion

    #region UNITY CALLBACKS METHODS
    protected override void Awake() {
        base.Awake ();
        DontDestroyOnLoad(this);
        _panel = GetComponent<UIPanel>();
        SetAlpha(0f);
    }
    #endregion

    #region GETTERS / SETTER
    float Alpha { 
        get { return _panel.alpha; } 
        set { _panel.alpha = value; } 
    }
    #endregion

    #region PRIVATE FIELDS
    UIPanel _panel;
    TweenAlpha _ta;
    #endregion

    #region PUBLIC METHODS
    void CheckEnablePanel() {
        // Runs after SetAlpha and when each tween finishes; a fade to 0 ends with the panel
        // disabled, while a fade to 0.5 leaves it enabled.
        _panel.enabled = Alpha > 0f; 
    }
    void OnLevelWasLoaded() {
        _panel = GetComponent<UIPanel>();
        Debug.Log(name);
    }
    public void SetAlpha(float alpha) {
        StopIfRunning();
        _panel.alpha = alpha;
        CheckEnablePanel();
    }
	public void FadePanelToAlpha(float targetAlpha, float time = TRANSITION_SPEED) {
		StopIfRunning();
		// Enabled before tweening so the panel renders while alpha rises from zero.
		_panel.enabled = true;
		_ta = UITweener.Begin<TweenAlpha>(gameObject, time);
		// Starting from the current alpha lets an interrupted fade continue without a jump.
		_ta.from = Alpha;
		_ta.to = targetAlpha;
		// Set replaces earlier onFinished callbacks, so only this fade's check runs when it ends.
		EventDelegate.Set(_ta.onFinished, CheckEnablePanel);
	}
    public void FadePanelIn(float time = TRANSITION_SPEED) {
        StopIfRunning();
        _panel.enabled = true;
        _ta = UITweener.Begin<TweenAlpha>(gameObject, time);
        _ta.from = Alpha;
        _ta.to = 1f;
        EventDelegate.Set(_ta.onFinished, CheckEnablePanel);
    }
    public void FadePanelOut(float time = TRANSITION_SPEED) {
        StopIfRunning();
        _ta = UITweener.Begin<TweenAlpha>(gameObject, time);
        _ta.from = Alpha;
        _ta.to = 0f;
        EventDelegate.Set(_ta.onFinished, CheckEnablePanel);
    }
    public void FadePanelOutIn() {
        // Snapping to 0 first makes the panel always fade in from fully transparent, even if it
        // was already showing.
        SetAlpha(0f);
        FadePanelIn(TRANSITION_SPEED);
    }
    #endregion

    #region PRIVATE METHODS
    void StopIfRunning() {
        if(_ta != null) {
            _ta.enabled = false;
        }
    }
    #endregion

    #region STATICS
    public static void FadeManyIn(params PanelTween[] pts) {
        foreach(PanelTween pt in pts) {
            pt.FadePanelIn(TRANSITION_SPEED);
        }
    }
    public static void FadeManyOut(params PanelTween[] pts) {
        foreach(PanelTween pt in pts) {
            pt.FadePanelOut(TRANSITION_SPEED);
        }
    }
    #endregion
}
