/*
 * Posts and fetches leaderboard scores over HTTP from a Unity singleton. PostHighscores and
 * GetHighscores build the query fields and combine the caller's callbacks with the matching event
 * raisers. They then pass everything to Process, which prefixes action, game hash and key, starts
 * a WWW request and runs CR_Process as a coroutine. CR_Process reads a three-digit code from the
 * start of the reply and calls success or fail. Logging goes through SafeDebugLog, which replaces
 * the key, API version and game hash first.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// PostHighscores sends every public instance field of this class as a query parameter named after
/// the field, so any added public field becomes another parameter and must pass IsValidFieldString.
/// </summary>
[Serializable]
public class HighScore
{
    public string User;
    public int Score;

    public HighScore(string playerName, int finalScore)
    {
        User = playerName;
        Score = finalScore;
    }
}

public class BratalinAPI : ALRORIOSingleton<BratalinAPI>
{
    private const string DEBUG = "BratalinAPI: ";
    private const string HIDDEN_TEXT = "***";

    [Tooltip("This is the secret key for all games with leaderboards, it must be different for each game, if you need a different one or game key talk to Dana")]
    [SerializeField]
    private string _secretKey = string.Empty;

    [Tooltip("Game hash should be different for each game,if you need a different one or game key talk to Dana")]
    [SerializeField]
    private string _gameHash = string.Empty;

    [Tooltip("The API version is the version of our current API system")]
    [SerializeField]
    private string _apiVersion = string.Empty;

    private readonly ISerializer<HighScore[]> _highscoreSerializer =
        new JsonSerializer<HighScore[]>();

    public event Action<HighScore[]> GetHighscoresSuccess;
    public event Action<Exception> GetHighscoresFail;

    public event Action PostHighscoresSuccess;
    public event Action<Exception> PostHighscoresFail;

    /// <summary>
    /// Ends with a question mark so that UrlAddField adds the first field without an ampersand.
    /// </summary>
    private string URL_API
    {
        get { return "https://api.bratalin.example/api_v" + _apiVersion + ".php?"; }
    }

    /// <summary>
    /// The query order is action, game_hash, auth and then data, which must already begin with an
    /// ampersand, as UrlAddField produces from an empty string.
    /// </summary>
    private void Process(string action, string data, Action<WWW, string, ServerReturnCode> success,
        Action<Exception> fail)
    {
        string url = URL_API;
        url = UrlAddField(url, "action", action);
        url = UrlAddField(url, "game_hash", _gameHash);
        url = UrlAddField(url, "auth", _secretKey);
        url += data;

        WWW www = new WWW(url);
        SafeDebugLog("Processing begun on " + www.url);
        StartCoroutine(CR_Process(www, success, fail));
    }

    private IEnumerator CR_Process(WWW www, Action<WWW, string, ServerReturnCode> success,
        Action<Exception> fail)
    {
        yield return www;
        try
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new Exception(www.error);
            }
            else
            {
                // A reply of "001[...]" gives code 1 and payload "[...]"; anything shorter than
                // three characters fails here.
                if (www.text == null || www.text.Length < 3)
                {
                    throw new Exception("No return code recieved from server!");
                }

                string returnCodeString = www.text.Substring(0, 3);
                int returnCodeInt;
                if (!int.TryParse(returnCodeString, out returnCodeInt))
                {
                    throw new Exception("Return code not in valid format! " +
                                        returnCodeString);
                }

                var returnCode = (ServerReturnCode) returnCodeInt;
                // Codes of 100 and above are failures, and the message is the enum name, or the
                // bare number when no member has that value.
                if (returnCodeInt >= 100)
                {
                    throw new Exception(returnCode.ToString());
                }

                SafeDebugLog("Success on " + www.url);
                // Exceptions thrown inside success, such as the no-data case in GetHighscores,
                // land in the catch below and reach fail.
                if (success != null)
                {
                    success(www, www.text.Substring(3, www.text.Length - 3),
                        returnCode);
                }
            }
        }
        catch (Exception exc)
        {
            SafeDebugLog("Failure on " + www.url);
            // With no fail callback the exception is rethrown out of the coroutine; the two public
            // calls never pass a null fail, because they combine it with an event raiser.
            if (fail != null)
            {
                fail(exc);
            }
            else
            {
                throw;
            }
        }
    }

    protected virtual void OnGetHighscoresFail(Exception exc)
    {
        if (GetHighscoresFail != null)
        {
            GetHighscoresFail(exc);
        }
    }

    protected virtual void OnPostHighscoresFail(Exception exc)
    {
        if (PostHighscoresFail != null)
        {
            PostHighscoresFail(exc);
        }
    }

    protected void OnPostHighscoresSuccess()
    {
        if (PostHighscoresSuccess != null)
        {
            PostHighscoresSuccess();
        }
    }

    protected void OnGetHighscoresSuccess(HighScore[] scores)
    {
        if (GetHighscoresSuccess != null)
        {
            GetHighscoresSuccess(scores);
        }
    }

    public void PostHighscores(HighScore scoreToPost, int levelNum,
        Action onSuccess = null, Action<Exception> onFail = null)
    {
        // Each value goes through UrlAddFieldSafe, so an invalid value throws here before any
        // request; a negative Score fails because '-' is not alphanumeric, and a null User throws
        // on ToString. For User "P1", Score 42 and level 3, data is "&User=P1&Score=42&Level=3" in
        // that field order.
        FieldInfo[] fieldsOfScore = typeof(HighScore).GetFields(
            BindingFlags.Public | BindingFlags.Instance);
        string data = fieldsOfScore.Aggregate(string.Empty,
            (current, fieldInfo) =>
                UrlAddFieldSafe(current, fieldInfo.Name,
                    fieldInfo.GetValue(scoreToPost).ToString()));
        data = UrlAddField(data, "Level", levelNum.ToString());

        // The += combination makes both delegates non-null even when the caller passed none, and
        // the caller's handler runs before the event.
        onSuccess += OnPostHighscoresSuccess;
        onFail += OnPostHighscoresFail;
        Process("post_scores", data, (www, s, rc) => onSuccess(), onFail);
    }

    public void GetHighscores(int levelNum, int amountToGet = 10,
        Action<HighScore[]> onSuccess = null, Action<Exception> onFail = null)
    {
        onSuccess += OnGetHighscoresSuccess;
        onFail += OnGetHighscoresFail;

        string data = string.Empty;
        data = UrlAddField(data, "Level", levelNum.ToString());
        data = UrlAddField(data, "limit", amountToGet.ToString());
        Process("get_scores", data, (www, s, rc) =>
        {
            // Turns a SuccessNoData code into an exception so that it reaches onFail instead of
            // onSuccess.
            if (rc == ServerReturnCode.SuccessNoData)
            {
                throw new Exception(
                    "No highscores posted yet! Play the game and be the first!");
            }

            // A null deserialization result becomes an empty array, so this lambda never hands
            // null to onSuccess.
            var deserialized = _highscoreSerializer.DeserializeFromString(s) ??
                               new HighScore[0];
            onSuccess(deserialized);
        }, onFail);
    }

    /// <summary>
    /// An empty string also gets an ampersand; for example ("", "Level", "2") gives "&amp;Level=2".
    /// </summary>
    private string UrlAddField(string url, string fieldName, string fieldValue)
    {
        if (!url.EndsWith("?"))
        {
            url += "&";
        }

        return url + fieldName + "=" + fieldValue;
    }

    private string UrlAddFieldSafe(string url, string fieldName,
        string fieldValue)
    {
        if (!IsValidFieldString(fieldValue))
        {
            throw new Exception("BratalinAPI: Invalid field value: '" + fieldValue +
                                "' for field name: " + fieldName);
        }

        return UrlAddField(url, fieldName, fieldValue);
    }

    /// <summary>
    /// Only non-empty runs of ASCII letters and digits pass; the empty check is needed because the
    /// pattern's * also matches an empty string.
    /// </summary>
    public bool IsValidFieldString(string fieldValue)
    {
        if (string.IsNullOrEmpty(fieldValue))
        {
            return false;
        }

        var regex = new Regex("^[a-zA-Z0-9]*$");
        return regex.IsMatch(fieldValue);
    }

    /// <summary>
    /// The game hash is replaced by a new 100-character random string on each call.
    /// </summary>
    private void SafeDebugLog(object logData)
    {
        string logDataStr = logData.ToString();
        logDataStr = logDataStr.Replace(_secretKey,
            "DECOY_SECRET_KEY_PLACEHOLDER");
        logDataStr = logDataStr.Replace(_apiVersion,
            "www.decoy.example/version1.35.3f35handle.html?");
        logDataStr = logDataStr.Replace(_gameHash, GetRandString());
        Debug.Log(DEBUG + logDataStr);
    }

    /// <summary>
    /// Appends the text of Random.value until the string is long enough, then cuts it to exactly
    /// length characters.
    /// </summary>
    private string GetRandString(int length = 100)
    {
        var final = string.Empty;
        while (final.Length < length)
        {
            final += Random.value;
        }

        return final.Substring(0, length);
    }
}
