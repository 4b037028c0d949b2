/*
 * Panel that shows either the login and local-save buttons or a logged-in button, depending on
 * whether the current Idnet user is logged in. Start shows the logged-out layout, initializes
 * Idnet, then switches layouts if a current user is already logged in. Login tries auto-login
 * first and falls back to the login/register dialog, switching to the logged-in layout only on
 * success.
 */
using UnityEngine;

public class P_Login : GuiALRORIO<P_Login> {

    #region PUBLIC VARIABLES

    public GameObject LoginButton, LocalSaveButton, LoggedInButton;

    #endregion

    #region PRIVATE VARIABLES

    #endregion

    #region C_TOR & METHODS

    void Start() {

        // The logged-out layout is set before initialization so the buttons start in a known state
        // when no user is found.
        HasNotLoggedIn();
        Idnet.I.Initialize("YOUR_IDNET_APP_ID");

        if(Idnet.User.LoggedIn(Idnet.I.CurrentUser)) {
            HasLoggedIn();
        }
    }
    void HasNotLoggedIn() {
        LoginButton.SetActive(true);
        LocalSaveButton.SetActive(true);
        LoggedInButton.SetActive(false);
    }

    public void Login() 
    {
        Debug.Log("LOGIN MOTHERFUCK");
        // The callback ignores its user and exception arguments and checks the current user
        // instead; only if that user is not logged in does it open LoginRegister.
        Idnet.I.AutoLogin(
            (user, exception) => 
            {
                if(Idnet.User.LoggedIn(Idnet.I.CurrentUser)) {
                    HasLoggedIn();
                    return;
                }
                    
                Idnet.I.LoginRegister(loginRegisterException => 
                {
                    // An exception keeps the logged-out layout; a null exception with no logged-in
                    // user means the player dismissed the dialog.
                    if(loginRegisterException != null) {
                        Debug.Log("LoginRegister failed. User was not able to.");
                    } else {
                        if(Idnet.User.LoggedIn() == false) {
                            Debug.Log("User decided not to login / register.");
                        } else {
                            Debug.Log("User logged in / Registered: " + Idnet.I.CurrentUser.Nickname);
                            HasLoggedIn();
                        }
                    }
                });
            }
        );
    }

    void HasLoggedIn() 
    {
        LoginButton.SetActive(false);
        LocalSaveButton.SetActive(false);
        LoggedInButton.SetActive(true);
    }

    /// <summary>
    /// Hides every panel, then fades in the levels panel.
    /// </summary>
    public void StartGame() {
        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_Levels.PT);
    }

    public void IdnetLink() {
        Application.OpenURL("http://www.id.net");
    }

    #endregion
}
