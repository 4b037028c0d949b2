using System;
using static Idnet;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Demo component showing the sign-in, per-player data, profile and leaderboard calls; the template
/// methods are examples and are not called from Start.
/// </summary>
public class IdnetDemo : MonoBehaviour
{
    public class DemoClass
    {
        public int One;
        public float Two;
        public string Three;
    }

    private void Start()
    {
        // Initialize runs before any other call in this class, so it stays first in Start.
        I.Initialize("YourIdnet");

        ContinueWithApplication();
    }
    private const string NUM_LEVELS_UNLOCKED_KEY = "NumLevelsUnlocked";

    private int _currentLevelIndex;
    private int _levelsUnlockedIndex;

    /// <summary>
    /// Uses the stored session if there is one, tries auto login next, and opens the login/register
    /// prompt only when auto login fails or leaves nobody signed in.
    /// </summary>
    private static void ExampleScenario_LoginRegister()
    {
        if (User.LoggedIn())
        {
            Debug.Log("Logged in / Registered: " + I.CurrentUser.Nickname);
        }
        else
        {
            I.AutoLogin((user, autoLoginException) =>
            {
                // A null exception alone is not enough: auto login can finish without a logged in
                // user, so LoggedIn is checked as well.
                if (autoLoginException != null || !User.LoggedIn())
                {
                    I.LoginRegister(loginRegisterException =>
                    {
                        if (loginRegisterException != null)
                        {
                            Debug.Log("LoginRegister failed. User was not able to.");
                        }
                        else if (!User.LoggedIn())
                        {
                            Debug.Log("User decided not to login.");
                        }
                        else
                        {
                            Debug.Log("Logged in / Registered: " + I.CurrentUser.Nickname);
                        }
                    });
                }
            });
        }
    }

    private void ExampleScenario_LoadLevelProgress()
    {
        // The local value defaults to 1 when nothing is saved, so the first level counts as
        // unlocked.
        _levelsUnlockedIndex = PlayerPrefs.GetInt(NUM_LEVELS_UNLOCKED_KEY, 1);

        if (User.LoggedIn())
        {
            // The server value arrives in a callback, so _levelsUnlockedIndex may still hold the
            // local value for a while after this method returns.
            I.Get<int>(NUM_LEVELS_UNLOCKED_KEY, (keyValuePair, getException) =>
            {
                if (getException != null)
                {
                    Debug.Log("Get failed for '" + keyValuePair.Key + "' of type" + typeof(int));
                }
                else
                {
                    Debug.Log("Retrieved '" + keyValuePair.Key + "' with value " + keyValuePair.Value);
                    // Takes the higher of the local and server counts so neither side can lower
                    // progress, e.g. local 4 and server 3 gives 4.
                    _levelsUnlockedIndex = Mathf.Max(keyValuePair.Value, _levelsUnlockedIndex);
                }
            });
        }
    }

    [UsedImplicitly]
    private void ExampleScenario_SaveLevelProgress(bool levelSuccess)
    {
        // A failed level never unlocks anything.
        if (!levelSuccess)
        {
            return;
        }

        // Replaying a level below the unlocked count unlocks nothing new, e.g. current 2 with 5
        // unlocked returns here.
        if (_currentLevelIndex < _levelsUnlockedIndex)
        {
            return;
        }

        _levelsUnlockedIndex++;

        // Progress is saved locally first, so it is kept even with no logged in user to post it to
        // the server.
        PlayerPrefs.SetInt(NUM_LEVELS_UNLOCKED_KEY, _levelsUnlockedIndex);

        if (User.LoggedIn())
        {
            I.Post(NUM_LEVELS_UNLOCKED_KEY, _levelsUnlockedIndex);
        }
    }

    private void ContinueWithApplication()
    {
        //Assume user is logged in or this user just logged in
    }

    #region API Templates
    public void ApiTemplates_Authentication()
    {
        I.AutoLogin((user, autoLoginException) =>
        {
            if (autoLoginException != null)
                Debug.Log("Auto login failed.");
            else
                Debug.Log("Auto login success.");
        });

        I.LoginRegister(loginRegisterException =>
        {
            if (loginRegisterException != null)
            {
                Debug.Log("LoginRegister failed. User was not able to.");
            }
            else if (!User.LoggedIn())
            {
                Debug.Log("User decided not to login / register.");
            }
            else
            {
                Debug.Log("User logged in / Registered: " + I.CurrentUser.Nickname);
            }
        });

        I.Login("test324@test.test", "password", (user, loginException) =>
        {
            if (loginException != null)
                Debug.Log("Login failed.");
            else
                Debug.Log("Login success.");
        });

        I.Register("test324@test.test", "password", "nickname", (user, registerException) =>
        {
            if (registerException != null)
                Debug.Log("Register failed.");
            else
                Debug.Log("Register success.");
        });

        // Logout comes after the other calls here, so callbacks that have not run yet may find no
        // logged in user.
        I.Logout();

        I.Profile(exception =>
        {
            if (exception != null)
                Debug.Log("Unable to display Profile. Probably no logged in user.");
            else
                Debug.Log("Closed the profile window after viewing profile.");
        });
    }

    //You must first 'post' data on a key, then you can 'get' it or 'delete' it. It is not possible to 'get' or 'delete' on a non existing key.
    //'post' can also be used to update the value of an existing key.

    //Posting on nonexisting keys means that keys are their own preferences and does not need to be configured in the website. The exception to this is profanity filter which requires you to list Keys in the IDNET website. Happy coding.
    public void ApiTemplates_UserData_Post()
    {
        //overload 1. Key-Value must be primitive. (int, bool, string, float)
        //if callback is null invalid key exceptions will not be displayed in editor log
        I.Post("MessageOfTheDay", "Hello World!");

        //overload 2.
        I.Post("MessageOfTheDay", "Hello World 2!", (s, postException) =>
        {
            Debug.Log(postException != null ? "Posting failed." : "Posting succeeded.");
        });


        //overload 3. Key-Value must be primitive. Post on a key not defined in the website will call callback with ArgumentException and log error to editor log.
        I.Post("CurrentLevel", 5);

        //overload 4. Values can be a class. IDNET will encode the complex type using fastjson.
        var demoClass = new DemoClass() { One = 5, Two = 5f, Three = "Five" };
        // A class value is stored as JSON; it is read back with Get<DemoClass> on the same key.
        I.Post("DemoClass", demoClass);
    }

    public void ApiTemplates_UserData_Get()
    {
        //if there has not been Posted yet, or admins deleted the values in IDNET then server will return client error ArgumentException in editor log and server exception in callback

        I.Get<string>("MessageOfTheDay", (keyValuePair, getException) =>
        {
            if (getException != null)
            {
                Debug.Log("Get failed for '" + keyValuePair.Key + "' of type" + typeof(string));
            }
            else
            {
                Debug.Log("Retrieved '" + keyValuePair.Key + "' with value " + keyValuePair.Value);
            }
        });


        // The type argument has to match what was posted on the key, here the int 5 from
        // "CurrentLevel".
        I.Get<int>("CurrentLevel", (keyValuePair, getException) =>
        {
            if (getException != null)
            {
                Debug.Log("Get failed for '" + keyValuePair.Key + "' of type" + typeof(int));
            }
            else
            {
                Debug.Log("Retrieved '" + keyValuePair.Key + "' with value " + keyValuePair.Value);
            }
        });

        //returns fastjson encoded class because .net supports encoding to a class and not just primitive types such as string, int, bool float.
        I.Get<DemoClass>("DemoClass", (keyValuePair, getException) =>
        {
            if (getException != null)
            {
                Debug.Log("Get failed for '" + keyValuePair.Key + "' of type" + typeof(DemoClass));
            }
            else
            {
                Debug.Log("Retrieved '" + keyValuePair.Key + "' with value " + keyValuePair.Value);
                Debug.Log(keyValuePair.Value.One + " | " + keyValuePair.Value.Two + " | " + keyValuePair.Value.Three);
            }
        });

        // Deleting fails for a key that was never posted.
        I.DeleteKey("Volume", (key, deleteKeyException) =>
        {
            if (deleteKeyException != null)
            {
                Debug.Log("Delete operation on '" + key + "' failed.");
            }
            else
            {
                Debug.Log("'" + key + "' key deleted from server.");
            }
        });
    }

    public void ApiTemplates_Leaderboards()
    {
        I.Leaderboard((leaderboard, leaderboardException) =>
        {
            if (leaderboardException != null)
            {
                Debug.Log("Leaderboard was not shown.");
            }
            else
            {
                Debug.Log("Seen and closed Leaderboard.");
            }
        });

        int score = 1001;
        // The callback receives the posted score, which is logged on success.
        I.PostHighscore(score, (int postedScore, Exception postHighscoreException) =>
        {
            if (postHighscoreException != null)
            {
                Debug.Log("Posting highscore failed.");
            }
            else
            {
                Debug.Log("Post highscore successful: " + postedScore);
            }
        });
    }
    #endregion API Templates
}
