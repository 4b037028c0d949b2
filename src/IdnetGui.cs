/*
 * A Unity component draws an immediate-mode id.net dialog for browser auto-login, login,
 * registration, profile and a paged leaderboard, run by a finite state machine of nested GuiState
 * classes. Awake registers the states and starts closed. Each frame, Update forwards to the active
 * state, whose Update refreshes ScreenMiddle. OnGUI then calls that state's ShowGui, which wraps
 * the state's CustomGui with a shared window, status label, loading image, close button and logo.
 * The states share the outer component's fields (Interactable, StatusText, PasswordField,
 * ScreenMiddle) and the Idnet.I singleton's CurrentUser, and ClosedState switches drawing off
 * through useGUILayout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IdnetGui : MonoBehaviour
{
    /// <summary>
    /// Gates GUI.enabled for the controls and, when false, makes ShowGui draw LoadingImage.
    /// AutoLoginState clears it; its Exit, ClosingState and both exception handlers set it back to
    /// true.
    /// </summary>
    public bool Interactable = true;
    /// <summary>
    /// Anchor for every Rect in the dialog. UpdateScreenCenter recomputes it, so the dialog follows
    /// window resizes while open.
    /// </summary>
    public Vector2 ScreenMiddle;
    public Texture2D CloseButtonTexture;
    public Texture LoadingImage;
    public Texture2D ResponseImage;
    public GUISkin Skin;
    public Texture CompanyLogo;

    public Font Font;

    public GUIStyle statusStyle;
    public GUIStyle loginButStyle;
    public GUIStyle linkStyle;
    public GUIStyle responseStyle;
    public GUIStyle leaderboardeStyle;

    /// <summary>
    /// ShowGui shows this in the status label. ClosingState appends to it instead of replacing it.
    /// </summary>
    public string StatusText = string.Empty;
    /// <summary>
    /// Reads and writes responseStyle.normal directly, so responseStyle must be assigned before any
    /// state's Enter sets a colour.
    /// </summary>
    public Color StatusTextColor
    {
        get { return responseStyle.normal.textColor; }
        set { responseStyle.normal.textColor = value; }
    }

    [HideInInspector]
    public string PasswordField = string.Empty;
    public ClassFiniteStateMachine<GuiState> Cfsm = new ClassFiniteStateMachine<GuiState>();

    #region unity messages
    /// <summary>
    /// Idnet.I must already exist here, because LeaderboardState keeps the LeaderboardData
    /// reference it is given now.
    /// </summary>
    private void Awake()
    {
        Cfsm.AddState(new ClosedState(this));
        Cfsm.AddState(new ClosingState(this));
        Cfsm.AddState(new AutoLoginState(this));
        Cfsm.AddState(new LoginState(this));
        Cfsm.AddState(new RegisterState(this));
        Cfsm.AddState(new ProfileState(this));
        Cfsm.AddState(new LeaderboardState(this, Idnet.I.LeaderboardData));

        Cfsm.SetState<ClosedState>();
        // Subscribed after the initial SetState, so that first transition into ClosedState is not
        // passed to this handler.
        Cfsm.StateChanged += (previous, current) => Debug.Log("IdnetGUI: From '" + previous.Title + "' to '" + current.Title + "'");
    }

    private void Update()
    {
        Cfsm.UpdateActiveState();
    }
    #endregion

    #region finite state machine states
    /// <summary>
    /// Shows only the status text and loading image while a browser login is attempted. Its Exit
    /// restores interaction and asks Idnet to close the auto-login GUI.
    /// </summary>
    public class AutoLoginState : GuiState
    {
        public AutoLoginState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title
        {
            get { return "Browser Auto-Login"; }
        }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Attempting to login using the browser. Please wait.";
            // Disables every control drawn through GUI.enabled and shows LoadingImage until Exit
            // or an exception handler sets it back.
            Gui.Interactable = false;
        }

        protected override void CustomGui()
        {
        }

        protected override void Exit()
        {
            Gui.Interactable = true;
            Idnet.I.CloseAutoLoginGui();
        }
    }

    public class LoginState : GuiState
    {
        public LoginState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title
        {
            get { return "Login"; }
        }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net login. Please enter your details below.";
        }

        protected override void CustomGui()
        {
            // These write into the shared GUI.skin settings, so they stay in effect after leaving
            // this state.
            GUI.skin.settings.selectionColor = Color.grey;
            GUI.skin.settings.doubleClickSelectsWord = true;
            GUI.skin.settings.cursorFlashSpeed = 1f;

            Gui.EmailNicknamePasswordFields(65);

            GUI.enabled = Gui.Interactable && Idnet.I.CurrentUser.Email.Length > 4 && Gui.PasswordField.Length > 4;
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y - 5, 170, 30), "LOGIN", Gui.loginButStyle))
            {
                // The outcome comes back through LoginRegisterGuiCallback, not from this call.
                Idnet.I.Login(Idnet.I.CurrentUser.Email, Gui.PasswordField, Gui.LoginRegisterGuiCallback);
            }

            GUI.enabled = Gui.Interactable;
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y + 30, 80, 15), "Forgot Password?", Gui.linkStyle))
            {
                Application.OpenURL("https://www.id.net/accounts/password/new");
            }

            GUI.Label(new Rect(Gui.ScreenMiddle.x - 45, Gui.ScreenMiddle.y + 45, 160, 20), "Don't have an account?");
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 110, Gui.ScreenMiddle.y + 49, 125, 18), "Create an Account", Gui.linkStyle))
            {
                Gui.Cfsm.SetState<RegisterState>();
            }
        }

        protected override void Exit()
        {
            // Saves CurrentUser on leaving, so the email typed here is kept whether the user logs
            // in or switches to registration.
            Idnet.I.CurrentUser.Save();
        }
    }

    public class RegisterState : GuiState
    {
        public RegisterState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title
        {
            get { return "Register"; }
        }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net account registration. Please enter your details below.";
        }

        protected override void CustomGui()
        {
            Gui.EmailNicknamePasswordFields(65, true);

            // Same rule as login, and the nickname must also be at least 2 characters long.
            GUI.enabled = Gui.Interactable && Idnet.I.CurrentUser.Email.Length > 4 && Idnet.I.CurrentUser.Nickname.Length > 1 && Gui.PasswordField.Length > 4;
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y + 25, 170, 30), "REGISTER", Gui.loginButStyle))
            {
                Idnet.I.Register(Idnet.I.CurrentUser.Email, Gui.PasswordField, Idnet.I.CurrentUser.Nickname, Gui.LoginRegisterGuiCallback);
            }

            GUI.enabled = Gui.Interactable;
            GUI.Label(new Rect(Gui.ScreenMiddle.x - 45, Gui.ScreenMiddle.y + 75, 160, 20), "Already have an account?");
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 120, Gui.ScreenMiddle.y + 78, 120, 18), "Go Back", Gui.linkStyle))
            {
                Gui.Cfsm.SetState<LoginState>();
            }
        }

        protected override void Exit()
        {
            Idnet.I.CurrentUser.Save();
        }
    }

    public class ProfileState : GuiState
    {
        public ProfileState(IdnetGui gui) : base(gui)
        {
        }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "You are logged into to id.net.";
        }

        public override string Title
        {
            get { return "PROFILE"; }
        }

        protected override void CustomGui()
        {
            // Passing readOnly shows email and nickname but drops any edits and omits the password
            // field.
            Gui.EmailNicknamePasswordFields(65, true, true);

            GUI.enabled = Gui.Interactable;
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 40, Gui.ScreenMiddle.y + 25, 170, 30), "LOGOUT", Gui.loginButStyle))
            {
                Idnet.I.Logout(null);
                // ClosingState appends "Closing" and dots to the current status, then moves to
                // ClosedState after the coroutine finishes.
                Gui.Cfsm.SetState<ClosingState>();
            }
        }

        protected override void Exit()
        {
            Idnet.I.CloseProfileGui();
        }
    }

    public class LeaderboardState : GuiState
    {
        private const int HIGHSCORES_PER_PAGE = 10;
        private readonly Leaderboard _leaderboard;
        /// <summary>
        /// Index of the first row on the current page. Enter resets it to 0, and the Previous and
        /// Next buttons move it by HIGHSCORES_PER_PAGE.
        /// </summary>
        private int _highscoresIndex;

        public LeaderboardState(IdnetGui gui, Leaderboard leaderboard): base(gui)
        {
            _leaderboard = leaderboard;
        }

        public override string Title
        {
            get { return "Leaderboard"; }
        }

        protected override void Enter()
        {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = string.Empty;
            _highscoresIndex = 0;
        }

        protected override void CustomGui()
        {
            // The list is read every frame, so scores that arrive later appear without re-entering
            // the state.
            List<Leaderboard.Highscore> highscores = _leaderboard.Highscores;
            DisplayHighscores(highscores, _highscoresIndex);
        }

        private void DisplayHighscores(List<Leaderboard.Highscore> highscores, int startIndex)
        {
            // A start equal to Count passes the check. For example, an empty list at index 0 draws
            // no rows and the label "1 / 0".
            if (startIndex > highscores.Count)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }

            // With 23 scores and start 20, end is 30 clipped to 23. That draws rows 21 to 23,
            // shows "21 / 23" and disables Next because 23 is not below 23.
            int endIndex = startIndex + HIGHSCORES_PER_PAGE;
            endIndex = Mathf.Min(endIndex, highscores.Count);

            // Rows start 88 pixels above ScreenMiddle.y and move 18 pixels down each time, at
            // y-88, y-70 and so on.
            int y = 88;
            for (int i = startIndex; i < endIndex; ++i)
            {
                string nickname = highscores[i].Nickname;
                if (string.IsNullOrEmpty(nickname))
                {
                    nickname = "Anonymous";
                }
                GUI.Label(new Rect(Gui.ScreenMiddle.x - 30, Gui.ScreenMiddle.y - y, 135, 18), (i + 1) + ": " + nickname, Gui.leaderboardeStyle);
                GUI.Label(new Rect(Gui.ScreenMiddle.x + 150, Gui.ScreenMiddle.y - y, 95, 18), highscores[i].Score.ToString(), Gui.leaderboardeStyle);
                y -= 18;
            }

            GUI.enabled = Gui.Interactable && startIndex > 0;

            if (GUI.Button(new Rect(Gui.ScreenMiddle.x - 30, Gui.ScreenMiddle.y + 100, 135, 18), "Previous", Gui.linkStyle))
            {
                // The new index is used on the next OnGUI call, since this frame has already drawn
                // with startIndex.
                _highscoresIndex -= HIGHSCORES_PER_PAGE;
            }
            GUI.enabled = Gui.Interactable;

            GUI.Label(new Rect(Gui.ScreenMiddle.x + 70, Gui.ScreenMiddle.y + 99, 135, 18), (startIndex + 1) + " / " + endIndex);

            GUI.enabled = Gui.Interactable && endIndex < highscores.Count;
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 150, Gui.ScreenMiddle.y+100, 95, 18), "Next", Gui.linkStyle))
            {
                _highscoresIndex += HIGHSCORES_PER_PAGE;
            }
            GUI.enabled = Gui.Interactable;
        }
    }

    /// <summary>
    /// Turning useGUILayout off makes OnGUI return at once and stops GuiState.Update from
    /// recomputing ScreenMiddle. Unity also skips the layout pass for the component.
    /// </summary>
    public class ClosedState : GuiState
    {
        public ClosedState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title
        {
            get { return string.Empty; }
        }

        protected override void Enter()
        {
            Gui.useGUILayout = false;
        }

        protected override void Exit()
        {
            Gui.useGUILayout = true;
        }

        protected override void CustomGui()
        {
        }
    }

    public class ClosingState : GuiState
    {
        public ClosingState(IdnetGui gui) : base(gui)
        {
        }

        public override string Title
        {
            get { return "Idnet"; }
        }

        protected override void Enter()
        {
            Gui.StatusText += ". Closing";
            Gui.Interactable = true;
            // The coroutine runs on the component, not the state. After about 1.2 seconds it
            // forces ClosedState even if another state was entered meanwhile.
            Gui.StartCoroutine(CR_MoveToClosedState());
        }

        IEnumerator CR_MoveToClosedState()
        {
            for (int i = 0; i < 3; ++i)
            {
                yield return new WaitForSeconds(0.4f);
                Gui.StatusText += ".";
            }
            Gui.Cfsm.SetState<ClosedState>();
        }

        protected override void CustomGui()
        {
        }
    }
    #endregion

    public abstract class GuiState : State
    {
        protected readonly IdnetGui Gui;

        public abstract string Title { get; }

        protected abstract void CustomGui();

        protected GuiState(IdnetGui gui) : base (null, null, null)
        {
            Gui = gui;
        }

        /// <summary>
        /// Draws the shared frame around CustomGui in a fixed order. Later elements sit on top, and
        /// GUI.enabled is reset before the close button and logo.
        /// </summary>
        public void ShowGui()
        {
            // setup
            GUI.skin = Gui.Skin;
            GUI.skin.font = Gui.Font;
            GUI.skin.settings.cursorColor = Color.black;

            // dialog window
            GUI.Box(new Rect(Gui.ScreenMiddle.x - 60, Gui.ScreenMiddle.y - 135, 310, 280), Title);
            // CustomGui starts with controls disabled whenever Interactable is false. States still
            // override GUI.enabled for their own buttons.
            GUI.enabled = Gui.Interactable;

            // custom state logic
            CustomGui();

            // loading icon/response
            GUI.enabled = true;
            // The loading image is drawn after GUI.enabled is reset to true, so the close button
            // and logo stay clickable during auto-login.
            if (!Gui.Interactable)
            {
                GUI.DrawTexture(new Rect(Gui.ScreenMiddle.x + 70, Gui.ScreenMiddle.y, 60, 60), Gui.LoadingImage);
            }

            // status text/response
            GUI.Label(new Rect(Gui.ScreenMiddle.x - 42, Gui.ScreenMiddle.y - 104, 270, 50), Gui.StatusText, Gui.responseStyle);

            // close button
            if(GUI.Button(new Rect(Gui.ScreenMiddle.x + 220, Gui.ScreenMiddle.y - 132, 25, 25), Gui.CloseButtonTexture, GUIStyle.none))
            {
                // Closes from any state and also tells Idnet to close both the login/register and
                // leaderboard GUIs, whichever one was open.
                Gui.Cfsm.SetState<ClosedState>();
                Idnet.I.CloseLoginRegisterGui();
                Idnet.I.CloseLeaderboardGui();
            }

            // id.net logo
            if (GUI.Button(new Rect(Gui.ScreenMiddle.x + 200, Gui.ScreenMiddle.y + 120, 140, 30), Gui.CompanyLogo, Gui.linkStyle))
            {
                Application.OpenURL("https://www.id.net");
            }
        }

        protected override void Update()
        {
            // False only while ClosedState is active, so ScreenMiddle is recomputed only while the
            // dialog is shown.
            if (Gui.useGUILayout)
            {
                Gui.UpdateScreenCenter();
            }
        }
    }

    public void LoginRegisterGuiCallback(Idnet.User user, Exception exception)
    {
        // If ClosedLoginRegister is null, nothing is stored or closed.
        if (Idnet.I.ClosedLoginRegister == null)
        {
            return;
        }

        // Stores whatever exception the request passed before closing, so Idnet receives the
        // result of the attempt.
        Idnet.I.LoginRegisterException = exception;
        Idnet.I.CloseLoginRegisterGui();
    }
    
    public void UpdateScreenCenter()
    {
        // The centre is offset left by 95 and up by 3. A 1280x720 screen gives ScreenMiddle =
        // (545, 357).
        ScreenMiddle.x = Screen.width*0.5f - 95;
        ScreenMiddle.y = Screen.height*0.5f - 3;
    }
    
    private void OnGUI()
    {
        if (!useGUILayout)
        {
            return;
        }

        var state = Cfsm.ActiveState;
        if (state == null)
        {
            return;
        }
        state.ShowGui();
    }
    
    public void ServerException(ServerException serverException)
    {
        // Re-enables the controls so the user can retry, and replaces the status with a fixed red
        // message; the exception's details are not shown.
        Interactable = true;
        StatusTextColor = Color.red;
        StatusText = "Please check your connection. The server may be down for maintenance.";
    }
    
    public void ApiException(Exception exception)
    {
        Interactable = true;
        StatusTextColor = Color.red;
        // For example, a message "Invalid password" becomes "Invalid password.. Please try again."
        StatusText = exception.Message + ".. Please try again.";
    }

    /// <summary>
    /// Stacks rows upward from ScreenMiddle.y - yOffset, 30 pixels apart. With the default 65,
    /// email is at y-65, nickname at y-35 and the password at y-5 when a nickname is shown,
    /// otherwise at y-35.
    /// </summary>
    private void EmailNicknamePasswordFields(int yOffset = 65, bool includeNicknameField = false, bool readOnly = false)
    {
        GUI.enabled = Interactable;
        GUI.Label(new Rect(ScreenMiddle.x - 40, ScreenMiddle.y - yOffset, 95, 22), "Email");
        // TextField returns the edited text each frame. Not writing it back when readOnly makes
        // the field revert to CurrentUser's value on the next frame.
        var email = GUI.TextField(new Rect(ScreenMiddle.x + 40, ScreenMiddle.y - yOffset, 170, 22), Idnet.I.CurrentUser.Email);
        if (!readOnly)
        {
            Idnet.I.CurrentUser.Email = email;
        }
        
        // decrease yOffset for next input field
        yOffset -= 30;

        if (includeNicknameField)
        {
            GUI.Label(new Rect(ScreenMiddle.x - 50, ScreenMiddle.y - yOffset, 95, 22), "Nickname");
            var nickname = GUI.TextField(new Rect(ScreenMiddle.x + 40, ScreenMiddle.y - yOffset, 170, 22),
                Idnet.I.CurrentUser.Nickname);
            if (!readOnly)
            {
                Idnet.I.CurrentUser.Nickname = nickname;
            }
            
            // decrease yOffset for next input field
            yOffset -= 30;
        }
        
        if (!readOnly)
        {
            GUI.Label(new Rect(ScreenMiddle.x - 40, ScreenMiddle.y - yOffset, 95, 22), "Password");
            // Masks input with '*'. The typed value is kept only in PasswordField and is passed to
            // Login or Register from there.
            PasswordField = GUI.PasswordField(new Rect(ScreenMiddle.x + 40, ScreenMiddle.y - yOffset, 170, 22),
                PasswordField, '*');
        }
    }
}
