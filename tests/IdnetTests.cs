/*
 * Covers the Idnet singleton and its IdnetGui dialog through two routes: direct calls, and harness
 * commands where gui presses an on-screen button by caption and type fills a field. Results are
 * read from callbacks, Gui.StatusText and StatusTextColor, the active Cfsm state and the printed
 * Output. Tests that skip StartServices still send requests to the free port the base constructor
 * chose, where nothing listens. Relaunch keeps the prefs file, so stored sessions carry over.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class IdnetTests : GameTest
{
    private static IdnetGui Gui { get { return Idnet.I.Gui; } }

    /// <summary>Opens the id.net dialog and creates an account through the register form, which then logs in.</summary>
    private void Register(string email, string nickname)
    {
        Idnet.I.LoginRegister();
        // Create an Account switches the dialog to its register form. The two-second wait covers
        // the request and the login it brings.
        Do("gui Create an Account", "type Email " + email, "type Nickname " + nickname, "type Password secret1", "gui REGISTER", "wait 2");
    }

    private void Relaunch()
    {
        // The prefs path is set again to the same file, so the new start sees what the last run
        // stored, such as a session.
        Do("quit");
        Engine.Reset();
        PlayerPrefs.Path = PrefsPath;
        Start("Level1");
    }

    [Fact]
    public void LoginPanelSignsInThroughTheDialogThenStartsTheGame()
    {
        StartServices();
        Start();
        Assert.Contains("[P_Login] labels: ; buttons: StartGame IdnetLink Login LocalSave\n", Do("click P_MainMenu StartGame", "wait 0.5", "show"));

        Do("click P_Login Login");
        Assert.IsType<IdnetGui.LoginState>(Gui.Cfsm.ActiveState);
        Do("gui Create an Account", "type Email a@b.cd", "type Nickname nick", "type Password secret1", "gui REGISTER", "wait 2");

        Assert.Contains("[P_Login] labels: ; buttons: StartGame IdnetLink LoggedIn\n", Do("show"));
        Assert.Equal("nick", Idnet.I.CurrentUser.Nickname);
        Assert.Contains("[P_Levels]", Do("click P_Login StartGame", "wait 0.5", "show"));
    }

    [Fact]
    public void LoginTriesAutoLoginFirstAndTheSessionIsRestoredAtTheNextLaunch()
    {
        StartServices();
        Start();
        Register("a@b.cd", "nick");
        Idnet.I.Logout();
        // Remembers how much was printed so the check below looks only at what this login attempt
        // logs.
        int logged = Output.ToString().Length;
        Do("click P_MainMenu StartGame", "click P_Login Login", "wait 0.1");
        // With a stored session the dialog logs in at once, and no switch to its Login state is
        // logged.
        Assert.Equal("Logged in!. Closing", Gui.StatusText);
        Assert.DoesNotContain("to 'Login'", Output.ToString().Substring(logged));
        Assert.Contains("buttons: StartGame IdnetLink LoggedIn\n", Do("wait 0.5", "show"));

        Relaunch();
        Assert.Contains("buttons: StartGame IdnetLink LoggedIn\n", Do("click P_MainMenu StartGame", "wait 0.5", "show"));
        Assert.Equal("nick", Idnet.I.CurrentUser.Nickname);
    }

    [Fact]
    public void ProfileShowsTheUserAndLogoutIsKeptAtRelaunch()
    {
        StartServices();
        Start();
        Register("a@b.cd", "nick");
        bool closed = false;
        // The callback's error is null only when the profile closes normally, so closed turns true
        // only on that path.
        Idnet.I.Profile(e => closed = e == null);
        string profile = Do("wait 0.1", "show");
        Assert.Contains("Box: PROFILE | Label: Email | Field: a@b.cd | Label: Nickname | Field: nick | Button: LOGOUT", profile);
        Assert.DoesNotContain("Password", profile);

        // LOGOUT ends the session and closes the profile, and the relaunch below confirms the
        // logout was kept.
        Do("gui LOGOUT", "wait 2");
        Assert.False(Idnet.User.LoggedIn());
        Assert.Equal("Logged out.. Closing...", Gui.StatusText);
        Assert.True(closed);

        Relaunch();
        Assert.Contains("buttons: StartGame IdnetLink Login LocalSave\n", Do("click P_MainMenu StartGame", "wait 0.5", "show"));
    }

    [Fact]
    public void LoginNeedsEmailAndPasswordOverFourCharactersAndRegisterANickname()
    {
        StartServices();
        Start();
        Do("click P_Login Login");

        // LOGIN stays disabled for an unfinished address or a four-character password and enables
        // at five characters. REGISTER needs a nickname of at least two characters.
        Assert.Contains("Button (disabled): LOGIN", Do("type Email a@b.", "type Password secret1", "show"));
        Assert.Contains("Button (disabled): LOGIN", Do("type Email a@b.cd", "type Password 1234", "show"));
        Assert.Contains("Button: LOGIN", Do("type Password 12345", "show"));

        Do("gui Create an Account");
        Assert.Contains("Button (disabled): REGISTER", Do("type Nickname n", "show"));
        Assert.Contains("Button: REGISTER", Do("type Nickname nn", "show"));
        Do("gui Go Back");
        Assert.IsType<IdnetGui.LoginState>(Gui.Cfsm.ActiveState);
    }

    [Fact]
    public void WrongPasswordShowsRedTextThenTheRightOneLogsInAndCloses()
    {
        StartServices();
        Start();
        Register("a@b.cd", "nick");
        Idnet.I.Logout();
        Idnet.I.LoginRegister();

        // A wrong password shows red text, keeps the login form and logs nobody in.
        Do("type Email a@b.cd", "type Password wrong1", "gui LOGIN", "wait 0.2");
        Assert.Equal("Invalid email or password... Please try again.", Gui.StatusText);
        Assert.Equal(Color.red, Gui.StatusTextColor);
        Assert.IsType<IdnetGui.LoginState>(Gui.Cfsm.ActiveState);
        Assert.False(Idnet.User.LoggedIn());

        Do("type Password secret1", "gui LOGIN", "wait 0.2");
        // The success text is on screen while the dialog is still open; 1.3 seconds later the
        // dialog has closed and the user is logged in.
        Assert.Contains("Box: Idnet | Label: Login sucessfull.. Closing", Do("show"));
        Do("wait 1.3");
        Assert.Equal("Login sucessfull.. Closing...", Gui.StatusText);
        Assert.IsType<IdnetGui.ClosedState>(Gui.Cfsm.ActiveState);
        Assert.True(Idnet.User.LoggedIn());
    }

    [Fact]
    public void LoginAndRegisterCalledDirectlyTellTheirCallbacks()
    {
        StartServices();
        Start();
        Idnet.User registered = null, loggedIn = null;
        Exception refused = null;
        // Direct calls skip the dialog: Register logs the new user in, and a wrong password gives
        // the callback an ApiException. The right password hands back the same object as
        // CurrentUser.
        Idnet.I.Register("a@b.cd", "secret1", "nick", (user, e) => registered = user);
        Do("wait 0.2");
        Assert.Equal("nick", registered.Nickname);
        Assert.True(Idnet.User.LoggedIn());

        Idnet.I.Logout();
        Idnet.I.Login("a@b.cd", "wrong1", (user, e) => refused = e);
        Do("wait 0.2");
        Idnet.I.Login("a@b.cd", "secret1", (user, e) => loggedIn = user);
        Do("wait 0.2");
        Assert.IsType<ApiException>(refused);
        Assert.Same(Idnet.I.CurrentUser, loggedIn);
        Assert.True(Gui.Interactable);
    }

    [Fact]
    public void RegisterWithATakenEmailShowsRedText()
    {
        StartServices();
        Start();
        Register("a@b.cd", "nick");
        Idnet.I.Logout();
        // The second registration reuses the address after logout. It shows red text, keeps the
        // register form and logs no one in.
        Register("a@b.cd", "other");

        Assert.Equal("email has already been taken.. Please try again.", Gui.StatusText);
        Assert.Equal(Color.red, Gui.StatusTextColor);
        Assert.IsType<IdnetGui.RegisterState>(Gui.Cfsm.ActiveState);
        Assert.False(Idnet.User.LoggedIn());
    }

    [Fact]
    public void UnreachableServerShowsTheConnectionErrorInRed()
    {
        Start();
        // No service was started, so the request finds no listener and the connection message
        // shows in red with the dialog still usable.
        Do("click P_Login Login", "type Email a@b.cd", "type Password secret1", "gui LOGIN", "wait 0.2");

        Assert.Contains("Label: Please check your connection. The server may be down for maintenance.", Do("show"));
        Assert.Equal(Color.red, Gui.StatusTextColor);
        Assert.True(Gui.Interactable);
    }

    [Fact]
    public void CloseButtonClosesTheDialogAndLeavesThePlayerLoggedOut()
    {
        StartServices();
        Start();
        // Close leaves the dialog in ClosedState with nothing drawn, the panel still offering
        // Login, and the refusal logged.
        Do("click P_MainMenu StartGame", "click P_Login Login", "gui Close", "wait 0.5");

        Assert.IsType<IdnetGui.ClosedState>(Gui.Cfsm.ActiveState);
        string shown = Do("show");
        Assert.DoesNotContain("[IMGUI]", shown);
        Assert.Contains("buttons: StartGame IdnetLink Login LocalSave\n", shown);
        Assert.Contains("User decided not to login / register.", Output.ToString());
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        StartServices();
        Start();
        Do("click P_Login IdnetLink", "click P_Login Login", "gui Forgot Password?", "gui id.net logo");

        // Lines are trimmed so a trailing carriage return cannot break the match. The three links
        // open in click order.
        var opened = Output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("OpenURL "));
        Assert.Equal(new[] { "OpenURL http://www.id.net", "OpenURL https://www.id.net/accounts/password/new", "OpenURL https://www.id.net" }, opened);
    }

    [Fact]
    public void RegisterWithoutAppIdThrowsAndLeavesTheDialogUsable()
    {
        Start();
        // With AppId cleared after start, Register hands InvalidOperationException to its callback
        // instead of throwing out.
        Idnet.AppId = null;
        Exception error = null;
        Idnet.I.Register("a@b.cd", "secret1", "nick", (user, e) => error = e);

        Assert.IsType<InvalidOperationException>(error);
        Assert.True(Gui.Interactable);
    }

    [Fact]
    public void LeaderboardShowsPostedScoresTenAPageWithNextAndPrevious()
    {
        StartServices();
        Start();
        int posted = 0;
        // Twelve users each register, post 10, 20 and so on up to 120, then log out, so the board
        // ends up with twelve scores.
        for (int i = 1; i <= 12; i++)
        {
            Register("p" + i + "@b.cd", "nick" + i);
            Idnet.I.PostHighscore(i * 10, (score, e) => posted += e == null ? 1 : 0);
            Do("wait 0.1");
            Idnet.I.Logout();
        }
        Assert.Equal(12, posted);

        // Starts non-null so that Assert.Null below proves the callback ran and reported no error.
        Exception error = new Exception();
        Idnet.I.Leaderboard((board, e) => error = e);
        string first = Do("wait 0.2", "show");
        // Ten rows to a page, best first. Page one runs from nick12 at 120 down to nick3 at 30,
        // with Previous disabled. Page two holds ranks 11 and 12 with Next disabled.
        Assert.Contains("Label: 1: nick12 | Label: 120", first);
        Assert.Contains("Label: 10: nick3 | Label: 30 | Button (disabled): Previous | Label: 1 / 10 | Button: Next | Label: 12 highscores loaded.", first);

        string second = Do("gui Next", "wait 0.1", "show");
        Assert.Contains("Label: 11: nick2 | Label: 20 | Label: 12: nick1 | Label: 10 | Button: Previous | Label: 11 / 12 | Button (disabled): Next", second);
        Assert.Contains("Label: 1 / 10", Do("gui Previous", "wait 0.1", "show"));

        Do("gui Close");
        Assert.Null(error);
        Assert.IsType<IdnetGui.ClosedState>(Gui.Cfsm.ActiveState);

        // Leaderboard called without a callback loads the board just the same.
        Idnet.I.Leaderboard();
        Assert.Contains("Button: Next | Label: 12 highscores loaded.", Do("wait 0.2", "show"));
    }

    [Fact]
    public void UserDataIsPostedReadAndDeletedAndMissingKeysFail()
    {
        StartServices();
        Start();
        Register("a@b.cd", "nick");
        Exception postError = new Exception(), deleteError = new Exception(), getMissing = null, deleteMissing = null;
        int level = 0;
        string motto = null;

        Idnet.I.Post("Level", 5, (v, e) => postError = e);
        // The motto holds a quote, an accented letter, a backslash and a newline, and must come
        // back unchanged.
        Idnet.I.Post("Motto", "Say \"héllo\"\\\n!");
        Do("wait 0.1");
        Idnet.I.Get<int>("Level", (kv, e) => level = kv.Value);
        Idnet.I.Get<string>("Motto", (kv, e) => motto = kv.Value);
        // Both reads and the delete go out in the same step, and the test expects the reads to
        // still see the stored values.
        Idnet.I.DeleteKey("Level", (k, e) => deleteError = e);
        Do("wait 0.1");
        Idnet.I.Get<int>("Level", (kv, e) => getMissing = e);
        Idnet.I.DeleteKey("Level", (k, e) => deleteMissing = e);
        Do("wait 0.1");

        Assert.Null(postError);
        Assert.Equal(5, level);
        Assert.Equal("Say \"héllo\"\\\n!", motto);
        Assert.Null(deleteError);
        Assert.Equal("Key not found: Level", Assert.IsType<ApiException>(getMissing).Message);
        Assert.Equal("Key not found: Level", Assert.IsType<ApiException>(deleteMissing).Message);
        // A missing key also turns the status text red.
        Assert.Equal(Color.red, Gui.StatusTextColor);
    }

    [Fact]
    public void CallsForASignedInUserFailWhileLoggedOut()
    {
        Start();
        Exception post = null, get = null, score = null, profile = null;
        // With no one logged in, each call gives its callback InvalidOperationException and the
        // dialog stays closed.
        Idnet.I.Post("Level", 5, (v, e) => post = e);
        Idnet.I.Get<int>("Level", (kv, e) => get = e);
        Idnet.I.PostHighscore(10, (s, e) => score = e);
        Idnet.I.Profile(e => profile = e);

        foreach (var error in new[] { post, get, score, profile }) Assert.IsType<InvalidOperationException>(error);
        Assert.IsType<IdnetGui.ClosedState>(Gui.Cfsm.ActiveState);
    }

    [Fact]
    public void IdnetDemoTemplatesLogTheirResults()
    {
        StartServices();
        Start("IdnetDemo");
        Assert.Equal("YourIdnet", Idnet.AppId);
        Register("a@b.cd", "nick");

        // Each demo button runs one template. The authentication template runs last, and its
        // failed auto login, login and register attempts show in the log, leaving no user logged
        // in.
        Do("click IdnetDemo ApiTemplates_UserData_Post", "wait 0.1", "click IdnetDemo ApiTemplates_UserData_Get", "wait 0.1",
            "click IdnetDemo ApiTemplates_Leaderboards", "wait 0.1", "gui Close", "click IdnetDemo ApiTemplates_Authentication", "wait 0.1");

        string log = Output.ToString();
        foreach (string line in new[] { "Posting succeeded.", "Retrieved 'MessageOfTheDay' with value Hello World 2!", "Retrieved 'CurrentLevel' with value 5",
            "5 | 5 | Five", "Post highscore successful: 1001", "Seen and closed Leaderboard.", "Auto login failed.",
            "LoginRegister failed. User was not able to.", "Login failed.", "Register failed.",
            "Unable to display Profile. Probably no logged in user.", "Delete operation on '" })
            Assert.Contains(line, log);
        Assert.False(Idnet.User.LoggedIn());
    }
}
