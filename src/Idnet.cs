/*
 * Unity component that signs users in and out, stores per-user key/value data, posts highscores
 * and loads a leaderboard over a web API, steering a GUI state machine for the related screens.
 * Each request checks login state or AppId, builds its request and runs CR_ProcessAsync, which
 * waits for the reply, normalises it with ParseData, turns error fields into exceptions shown on
 * the GUI, then runs a per-call parser and callback. CurrentUser is loaded from PlayerPrefs in
 * Awake and saved on quit and logout. Screen callbacks wait in Closed* fields until the matching
 * Close*Gui method fires them once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

public class Idnet : MonoBehaviour
{
    public const string API_PREFS_KEY = "IdNetApi.";
    /// <summary>
    /// PlayerPrefs keys under which User.Save and User.Load keep the nickname, email and session
    /// token between runs.
    /// </summary>
    public const string SESSION_PREFS_KEY = "IdNetApi.SessionToken";
    public const string NICKNAME_PREFS_KEY = "IdNetApi.Nickname";
    public const string EMAIL_PREFS_KEY = "IdNetApi.Email";

    public const string API_VERSION = "1";
    private const string BASE_API_URL = "https://www.id.net/api/";
    private const string POST_HIGHSCORE_API_URL = "https://www.id.net/api/";
    private const string USER_DATA_URL = "https://www.id.net/api/user_data/";
    /// <summary>
    /// The app id is appended straight onto this query string, so the leaderboard is fetched with a
    /// GET and no body.
    /// </summary>
    private const string LEADERBOARD_GET_URL = "https://www.id.net/api/v1/json/leaderboard?client_id=";

    /// <summary>
    /// Static, so every Idnet instance shares it; Initialize sets it and RequireAppId refuses calls
    /// while it is null or empty.
    /// </summary>
    public static string AppId;

    public IdnetGui Gui;

    static Dictionary<string, string> _headers;

    /// <summary>
    /// One callback per GUI screen; a non-null value means that screen's caller is still waiting,
    /// and the Close*Gui methods invoke it once with the matching exception field, then null it.
    /// </summary>
    public Action<User, Exception> ClosedLoginRegister;
    public Exception LoginRegisterException;
    public Action<Exception> ClosedProfile;
    public Exception ProfileException;
    public Action<Leaderboard, Exception> ClosedLeaderboard;
    public Exception LeaderboardException;
    public Action<User, Exception> ClosedAutoLogin;
    public Exception AutoLoginException;

    /// <summary>
    /// Persists the current session so Awake can restore it on the next launch.
    /// </summary>
    private void OnApplicationQuit()
    {
        CurrentUser.Save();
    }

    /// <summary>
    /// A single instance reused for every leaderboard load; its highscore list is cleared before
    /// each fill, so earlier references see the new data.
    /// </summary>
    [HideInInspector]
    public Leaderboard LeaderboardData = new Leaderboard();

    /// <summary>
    /// Login state is read from this object's session token through User.LoggedIn, so replacing or
    /// clearing it changes what every Require check allows.
    /// </summary>
    public User CurrentUser;

    /// <summary>
    /// Fetches the value stored under key for the signed-in user; the callback gets the key with
    /// the parsed value, or default(T) and the exception, and without a callback a precondition
    /// failure is rethrown.
    /// </summary>
    public void Get<T>( string key, Action<KeyValuePair<string, T>, Exception> callback )
    {
        try
        {
            RequireUserLoggedIn();

            var requestData = new Dictionary<string, object>
                              { 
                                   { "session", CurrentUser.SessionToken }, 
                                   { "key", key }
                              };

            var www = GetWww( requestData, USER_DATA_URL + "retrieve" ); 

            StartCoroutine( CR_ProcessAsync( www, callback,
                dataResult =>
                {
                    // The stored value comes back as JSON text, so a string value arrives wrapped
                    // in quotes and is unwrapped before any other type is parsed.
                    var res = dataResult[ "jsondata" ].ToString();
                    res = RemoveQuotes( res );
                    T parsedValue;

                    // Strings are parsed from the quoted JSON text, so escaped characters come
                    // back as posted; every other type is deserialized from the unwrapped text.
                    if ( typeof( T ) == typeof( string ) )
                    {
                        parsedValue = (T) (object) JsonConvert.DeserializeObject<string>( dataResult[ "jsondata" ].ToString() );
                    }
                    else
                    {
                        parsedValue = JsonConvert.DeserializeObject<T>( res );
                    }
                    
                    Debug.Log( "Get Success\n" + key + " - " + parsedValue );
                    return new KeyValuePair<string, T>( key, parsedValue );
                } ) );
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( new KeyValuePair<string, T>( key, default(T) ), e );
            else throw;
        }
    }

    /// <summary>
    /// Stores value under key; the reply's status must unwrap to ok, else the callback gets an
    /// ApiException carrying the raw status, or default(T) if a precondition failed first.
    /// </summary>
    public void Post<T>( string key, T value, Action<T, Exception> callback = null )
    {
        try
        {
            RequireUserLoggedIn();

            // The value is serialized on its own, so it travels as a JSON string inside the body,
            // e.g. 5 is sent as "5".
            var requestData = new Dictionary<string, object> 
                              { 
                                   { "session", CurrentUser.SessionToken }, 
                                   { "key", key }, 
                                   { "value", JsonConvert.SerializeObject( value ) } 
                              };
            var www = GetWww( requestData, USER_DATA_URL + "submit" ); 

            StartCoroutine( CR_ProcessAsync( www, callback,
                dataResult =>
                {
                    var status = dataResult[ "status" ].ToString();
                    // Both a bare ok body, kept as raw text by ParseData, and a JSON string "ok"
                    // pass once quotes are removed.
                    if ( RemoveQuotes( status ) != "ok" ) throw new ApiException( "WWW Response: " + status );
                    return value;
                } ) );
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( default(T), e );
            else throw;
        }
    }

    /// <summary>
    /// Removes key for the signed-in user; the callback always receives the key, with null on
    /// success or the exception.
    /// </summary>
    public void DeleteKey( string key, Action<string, Exception> callback = null )
    {
        try
        {
            RequireUserLoggedIn();

            var requestData = new Dictionary<string, object> 
                              { 
                                   { "session", CurrentUser.SessionToken }, 
                                   { "key", key }
                              };
            var www = GetWww( requestData, USER_DATA_URL + "remove" ); 

            StartCoroutine( CR_ProcessAsync( www, callback,
                dataResult =>
                {
                    var status = dataResult[ "status" ].ToString();
                    if ( RemoveQuotes( status ) != "ok" ) throw new ApiException( "WWW Response: " + status );
                    return key;
                } ) );
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( key, e );
            else throw;
        }
    }

    /// <summary>
    /// Opens the login screen; callback runs only when CloseLoginRegisterGui fires the stored
    /// handler, or at once with the exception if the user is already logged in.
    /// </summary>
    public void LoginRegister( Action<Exception> callback = null )
    {
        try
        {
            RequireUserLoggedIn( false );

            ClosedLoginRegister = ( user, exception ) =>
            {
                if ( callback != null ) callback( exception );
            };

            Gui.Cfsm.SetState<IdnetGui.LoginState>();
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( e );
            else throw;
        }
    }

    /// <summary>
    /// Signs in with email and password; SetUser turns the reply into a User, and
    /// LoginAndRegisterGuiCallback, which also gets the password, handles the result. The GUI stays
    /// non-interactive until that callback restores it on success.
    /// </summary>
    public void Login( string email, string password, Action<User, Exception> callback )
    {
        try
        {
            RequireUserLoggedIn( false );
            RequireAppId();

            Gui.Interactable = false;

            var requestData = new Dictionary<string, object> 
            { 
                       { "app_id", AppId }, 
                       { "login", email }, 
                       { "password", password } 
            };

            var www = GetWww( requestData, USER_DATA_URL + "login" ); 

            StartCoroutine( CR_ProcessAsync( www, ( user, exception ) =>
            {
                LoginAndRegisterGuiCallback( user, exception, callback, password );
            }, SetUser ) );
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( null, e );
            else throw;
        }
    }
   
    /// <summary>
    /// Same flow as Login with a nickname added to the body; failures before the request reach
    /// callback with a null user.
    /// </summary>
    public void Register( string email, string password, string nickname, Action<User, Exception> callback )
    {
        try
        {
            RequireUserLoggedIn( false );
            RequireAppId();

            Gui.Interactable = false;

            var requestData = new Dictionary<string, object> 
            { 
                       { "app_id", AppId }, 
                       { "email", email }, 
                       { "nickname", nickname }, 
                       { "password", password } 
            };
            var www = GetWww( requestData, USER_DATA_URL + "register" ); 

            StartCoroutine( CR_ProcessAsync( www, ( user, exception ) =>
            {
                LoginAndRegisterGuiCallback( user, exception, callback, password );
            }, SetUser ) );   
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( null, e );
            else throw;
        }
    }

    /// <summary>
    /// Ends the session locally only: the token is blanked and saved, so User.LoggedIn turns false
    /// now and after a restart, and no request is sent.
    /// </summary>
    public void Logout( Action<Exception> callback = null )
    {
        Debug.Log( "Idnet Logging out." );

        try
        {
            RequireUserLoggedIn();

            CurrentUser.SessionToken = string.Empty;
            CurrentUser.Save();

            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Logged out.";
            if ( callback != null ) callback( null );
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( e );
            else throw;
        }
    }

    /// <summary>
    /// Loads the leaderboard and opens its screen at once; callback is not called when the data
    /// arrives but when CloseLeaderboardGui runs, receiving LeaderboardData and the last exception.
    /// </summary>
    public void Leaderboard( Action<Leaderboard, Exception> callback = null )
    {
        try
        {
            RequireAppId();
            var url = LEADERBOARD_GET_URL + AppId;
            var www = new WWW( url );
            Gui.Interactable = false;
            // Replaces any pending leaderboard callback; it is null again only once the screen
            // closes, which makes onComplete skip its GUI updates.
            ClosedLeaderboard = callback ?? ( ( leaderboard, exception ) => { } );

            // Runs when the request finishes; it only updates the GUI and records the exception
            // for the close callback.
            Action<Leaderboard, Exception> onComplete = ( leaderboard, exception ) =>
            {
                if ( ClosedLeaderboard == null ) return;
                Gui.Interactable = true;
                if ( exception != null )
                {
                    var serverException = exception as ServerException;
                    if ( serverException != null )
                        Gui.ServerException( serverException );
                    else Gui.ApiException( exception );
                }
                else
                {
                    Gui.StatusTextColor = Color.grey;
                    Gui.StatusText = leaderboard.Highscores.Count + " highscores loaded.";
                }
                I.LeaderboardException = exception;
            };
            
            StartCoroutine( CR_ProcessAsync( www, onComplete, dataResult =>
            {
                // Clearing first keeps entries from a previous load out of the shared list.
                LeaderboardData.Highscores.Clear();

                // The data field holds an array of entries, each with a nested user and a score,
                // mapped to Highscore by user id, nickname and score.
                var jsonLeaderboard = JsonConvert.DeserializeObject<LeaderboardJsonRoot[]>( dataResult[ "data" ].ToString() );
                foreach ( var leaderboardJsonRoot in jsonLeaderboard )
                {
                   LeaderboardData.Highscores.Add( new Leaderboard.Highscore( leaderboardJsonRoot.user.id, leaderboardJsonRoot.user.nickname, leaderboardJsonRoot.score ) );
                }

                return LeaderboardData;
            } ) );
            
            Gui.Cfsm.SetState<IdnetGui.LeaderboardState>(); 
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( null, e );
            else throw;
        }
    }

    /// <summary>
    /// Submits score for the signed-in user; the callback gets score back with null or the
    /// exception.
    /// </summary>
    public void PostHighscore( int score, Action<int, Exception> callback = null )
    {
        try
        {
            RequireUserLoggedIn();
            
            var requestData = new Dictionary<string, object> 
            { 
                       { "session", CurrentUser.SessionToken }, 
                       { "score", JsonConvert.SerializeObject( score ) }
            };
            var www = GetWww( requestData, POST_HIGHSCORE_API_URL + "score.json" ); 

            StartCoroutine( CR_ProcessAsync( www, callback, dataResult =>
            {
                // Checks the raw reply text rather than the parsed dictionary: only the exact body
                // true succeeds, and false is reported as a non-numeric score.
                switch ( www.text )
                {
                    case "true": break;

                    case "false":
                        throw new ApiException( "Score can only be numeric." );

                    default:
                        throw new ApiException( "Post score failed." );
                }

                return score;
            } ) ); 
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( score, e );
            else throw;
        }
    }

    /// <summary>
    /// Tries to sign in from an existing web session; the auto-login screen opens first, and
    /// callback waits in ClosedAutoLogin until CloseAutoLoginGui fires it.
    /// </summary>
    public void AutoLogin( Action<User, Exception> callback )
    {
        Debug.Log( "AutoLogin" );

        try
        {
            RequireUserLoggedIn( false );

            ClosedAutoLogin = callback;
            Gui.Cfsm.SetState<IdnetGui.AutoLoginState>();

            // The callback parameter asks for the wrapped reply format that ParseData unwraps.
            var url = USER_DATA_URL + "autologin?callback=idnet_autologin&app_id=" + AppId;

            var www = GetWww( null, url ); 

            Action<User, Exception> onComplete =
                ( user, exception ) =>
                {
                    // Skips all GUI work if the screen was closed before the reply arrived; on
                    // failure the screen goes straight to ClosedState, on success to ClosingState.
                    if ( ClosedAutoLogin == null ) return;
                    Gui.Interactable = true;
                    AutoLoginException = exception;

                    if ( exception != null )
                    {
                        var serverException = exception as ServerException;
                        if ( serverException != null )
                            Gui.ServerException( serverException );
                        else Gui.ApiException( exception );
                        Gui.Cfsm.SetState<IdnetGui.ClosedState>();
                    }
                    else
                    {
                        Gui.StatusTextColor = Color.grey;
                        Gui.StatusText = "Logged in!";
                        Gui.Cfsm.SetState<IdnetGui.ClosingState>();
                    }
                };
          
            StartCoroutine( CR_ProcessAsync( www, onComplete, jsonData =>
            {
                // Replaces CurrentUser with the user in the reply; its session comes from
                // sessionKey when present.
                CurrentUser = SetUser( jsonData );
                return CurrentUser;
            } ) );
        }

        catch ( Exception e )
        {
            Debug.Log( "AutoLogin Exception e" );
            if ( callback != null ) callback( null, e );
            else throw;
        }
    }

    /// <summary>
    /// Opens the profile screen for a signed-in user; ClosedProfile holds callback until
    /// CloseProfileGui passes it ProfileException.
    /// </summary>
    public void Profile( Action<Exception> callback = null ) 
    {
        try
        {
            RequireUserLoggedIn();

            ClosedProfile = callback;
            Gui.Cfsm.SetState<IdnetGui.ProfileState>();
        }
        catch ( Exception e )
        {
            if ( callback != null ) callback( e );
            else throw;
        }
    }
    
    /// <summary>
    /// Unity resumes this coroutine once www finishes; transport errors become ServerException,
    /// error and errors fields become ApiException, and only a clean reply reaches parser. Each
    /// failure is shown on the GUI before callback gets default(T) and the exception; with no
    /// callback it is thrown inside the coroutine.
    /// </summary>
    private IEnumerator CR_ProcessAsync<T>( WWW www, Action<T, Exception> callback, Func<Dictionary<string, object>, T> parser )
    {
        yield return www;

        Exception finalException = null;
        var value = default(T);

        try
        {
            if ( !string.IsNullOrEmpty( www.error ) ) throw new ServerException( www.error );

            var data = ParseData<T>( www.text ); 

            if ( data.ContainsKey( "error" ) ) throw new ApiException( data[ "error" ].ToString() );

            if ( data.ContainsKey( "errors" ) )
            {
                // Only the first enumerated field's first message is raised, e.g. {"email":["is
                // taken"]} gives "email is taken".
                var errors = JsonConvert.DeserializeObject<Dictionary<string, object[]>>( data[ "errors" ].ToString() );
                foreach ( var error in errors )
                {
                    throw new ApiException( error.Key + " " + error.Value[ 0 ] );
                }
            }

            value = parser( data );
        }
        catch ( ServerException serverException )
        {
            // Caught separately so transport errors are shown through Gui.ServerException.
            finalException = serverException;

            Gui.ServerException( serverException );
        }
        catch ( Exception exception )
        {
            finalException = exception;

            Gui.ApiException( exception ); 
        }

        // The callback runs outside the try, so an exception it throws is not caught or shown
        // here.
        if ( callback != null ) callback( value, finalException );
        else
        {
            if ( finalException != null )
                throw finalException;
        }
    }

    /// <summary>
    /// Reads the user object from the user field, or from the data field when user is absent, and
    /// sets SessionToken from sessionKey only when that key is present.
    /// </summary>
    private User SetUser( Dictionary<string, object> jsonData )
    {
        User user;
        user = JsonConvert.DeserializeObject<User>( jsonData[ ( jsonData.ContainsKey( "user" ) ) ? "user" : "data" ].ToString() );

        if ( jsonData.ContainsKey( "sessionKey" ) ) user.SessionToken = jsonData[ "sessionKey" ].ToString();

        return user;
    }

    private void LoginAndRegisterGuiCallback( User user, Exception exception, Action<User, Exception> callback, string password )
    {
        // While the login screen is open a failure stays on it for another try; otherwise the
        // caller is told of it at once.
        if ( exception != null && ClosedLoginRegister == null )
        {
            if ( callback != null ) callback( null, exception );
            return;
        }
        // Kept for CloseLoginRegisterGui, which passes it to the screen's callback.
        LoginRegisterException = exception;

        if ( exception != null )
        {
            var serverException = exception as ServerException;
            if ( serverException != null )
                Gui.ServerException( serverException );
            else Gui.ApiException( exception );
        }
        else
        {
            CurrentUser = user;

            // After a register reply that carries no session, this signs in again with the same
            // email and password, and returns through this method.
            if ( !User.LoggedIn() )
            {
                Login( CurrentUser.Email, password, callback );
                return;
            }

            Debug.Log( "Logged in / Registered && Set user from:\n" + CurrentUser + "\nTO\n" + user );
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Login sucessfull.";
            Gui.Interactable = true;
            // Fires and clears the screen's stored handler before the state change, and callback
            // is then told directly as well.
            CloseLoginRegisterGui();
            Gui.Cfsm.SetState<IdnetGui.ClosingState>();
            if ( callback != null ) callback( CurrentUser, null );
            return;
        }
    }

    /// <summary>
    /// Throws InvalidOperationException unless the login state equals yes; passing false demands a
    /// logged-out user, as Login, Register and AutoLogin do.
    /// </summary>
    public void RequireUserLoggedIn( bool yes = true )
    {
        if ( User.LoggedIn() != yes ) throw new InvalidOperationException( "Operation requires user to be " + ( yes ? "Logged in" : "Logged out" ) + "." );
    }

    public void RequireAppId()
    {
        if ( String.IsNullOrEmpty( AppId ) ) throw new InvalidOperationException( "AppId is null or empty." );
    }

    /// <summary>
    /// Expects a non-empty string; when it starts with a quote the first and last characters are
    /// dropped, e.g. "ok" becomes ok, and other input is returned unchanged.
    /// </summary>
    public static string RemoveQuotes( string stringWithQuotes )
    {
        if ( stringWithQuotes[ 0 ] == '"' ) return stringWithQuotes.Substring( 1, stringWithQuotes.Length - 2 );
        return stringWithQuotes;
    }

    /// <summary>
    /// True only for a non-empty value of ASCII letters and digits, e.g. abc12 passes while abc_12
    /// or a space fails.
    /// </summary>
    public bool IsValidFieldString( string fieldValue )
    {
        if ( string.IsNullOrEmpty( fieldValue ) ) return false;
        Regex r = new Regex( "^[a-zA-Z0-9]*$" ); 
        return ( r.IsMatch( fieldValue ) );
    }

    /// <summary>
    /// Each Close*Gui method fires its handler at most once per opening: the field is cleared after
    /// the call, and the cleared field is what the completion handlers check to skip GUI updates.
    /// </summary>
    public void CloseLoginRegisterGui()
    {
        if ( ClosedLoginRegister == null ) return;
        
        ClosedLoginRegister( CurrentUser, LoginRegisterException );
        ClosedLoginRegister = null;
    }

    public void CloseProfileGui()
    {
        if ( ClosedProfile == null ) return;

        ClosedProfile( ProfileException );
        ClosedProfile = null;
    }

    public void CloseAutoLoginGui()
    {
        if ( ClosedAutoLogin == null ) return;

        ClosedAutoLogin( CurrentUser, AutoLoginException );
        ClosedAutoLogin = null;
    }

    public void CloseLeaderboardGui()
    {
        if ( ClosedLeaderboard == null ) return;
        
        ClosedLeaderboard( LeaderboardData, LeaderboardException );
        ClosedLeaderboard = null;
    }

    /// <summary>
    /// Builds a POST whose body is the UTF-8 JSON of jsonData, sent with the shared JSON
    /// content-type headers.
    /// </summary>
    private static WWW GetWww( Dictionary<string, object> jsonData, string url )
    {
        return new WWW( 
            url, 
            Encoding.UTF8.GetBytes( JsonConvert.SerializeObject( jsonData ) ), 
            GetHeaders() );
    }

    /// <summary>
    /// Normalises each reply into a dictionary: a JSON object is read directly, a reply starting
    /// with idnet is unwrapped and parsed again, and anything else is stored under status as a
    /// parsed JSON value or the raw text, e.g. true becomes status true.
    /// </summary>
    private static Dictionary<string, object> ParseData<T>( string text )
    {
        Dictionary<string, object> parsedWww;

        if ( text.StartsWith( "{" ) )
        {
            parsedWww = JsonConvert.DeserializeObject<Dictionary<string, object>>( text );
        }

        else if ( text.StartsWith( "idnet" ) )
        {
            // Drops 16 leading characters and the final one, matching the idnet_autologin( ... )
            // wrapper requested by AutoLogin.
            parsedWww = ParseData<T>( text.Substring( 16, text.Length - 17 ) );
        }
        else
        {
            object nText;
            try
            {
                nText = JsonConvert.DeserializeObject( text );
            }
            catch (Exception)
            {
                nText = text;
            }

            parsedWww = new Dictionary<string, object> { { "status", nText } };
        }

        return parsedWww;
    }

    /// <summary>
    /// Shape of one leaderboard entry in the reply; field names follow the JSON keys, as no
    /// JsonProperty attributes are set.
    /// </summary>
    private class LeaderboardJsonRoot
    {
        public LeaderboardJsonUser user;
        public int score;
        public int updated_at;
    }

    private class LeaderboardJsonUser
    {
        public string id;
        public string nickname;
    }
    
    /// <summary>
    /// Signed-in user data; Nickname, Email and Pid map to the reply's nickname, email and pid
    /// keys, while SessionToken is set from sessionKey by SetUser or restored by Load.
    /// </summary>
    public class User
    {
        [JsonProperty( "nickname" )]
        public string Nickname
        {
            get;
            set;
        }
        
        [JsonProperty( "email" )]
        public string Email
        {
            get;
            set;
        }

        [JsonProperty( "pid" )]
        public string Pid
        {
            get;
            set;
        }

        public string SessionToken
        {
            get;
            set;
        }

        /// <summary>
        /// Writes three values to PlayerPrefs; Pid is not persisted, so it is not kept across
        /// restarts.
        /// </summary>
        public void Save()
        {
            PlayerPrefs.SetString( NICKNAME_PREFS_KEY, Nickname );
            PlayerPrefs.SetString( EMAIL_PREFS_KEY, Email );
            PlayerPrefs.SetString( SESSION_PREFS_KEY, SessionToken );
        }

        /// <summary>
        /// Missing keys load as empty strings, so a first run yields a logged-out user.
        /// </summary>
        public void Load()
        {
            Nickname = PlayerPrefs.GetString( NICKNAME_PREFS_KEY, String.Empty );
            Email = PlayerPrefs.GetString( EMAIL_PREFS_KEY, String.Empty );
            SessionToken = PlayerPrefs.GetString( SESSION_PREFS_KEY, String.Empty );
        }

        public override string ToString()
        {
            return "User: " + Email + "-" + Nickname;
        }

        /// <summary>
        /// Logged in means a non-null user with a non-empty session token; the parameterless form
        /// checks the singleton's CurrentUser, which can create the component.
        /// </summary>
        public static bool LoggedIn( User user )
        {
            return user != null && !string.IsNullOrEmpty( user.SessionToken );
        }

        public static bool LoggedIn()
        {
            return LoggedIn( I.CurrentUser );
        }
    }

    /// <summary>
    /// Restores the saved user before any request, so a stored token counts as logged in right
    /// away.
    /// </summary>
    private void Awake()
    {
        CurrentUser = new User();
        CurrentUser.Load();
    }

    /// <summary>
    /// Sets the shared AppId, logging when it replaces a different non-empty value; calling again
    /// with the same id is silent.
    /// </summary>
    public void Initialize( string appId )
    {
        Debug.Log( "Initialized Idnet" );
        if ( !string.IsNullOrEmpty( AppId ) && AppId != appId )
        {
            Debug.Log( "You are setting AppId more than once.\nFrom: " + AppId + "\nTo:   " + appId );
        }
        AppId = appId;
    }

    private static Idnet _i;

    /// <summary>
    /// On first access this looks for an Idnet in the scene, else instantiates the Idnet prefab
    /// from a Resources folder and names the clone Idnet; later accesses return the cached
    /// instance.
    /// </summary>
    public static Idnet I
    {
        get
        {
            if ( _i == null )
            {
                _i = FindObjectOfType( typeof( Idnet ) ) as Idnet;

                if ( _i == null )
                {
                    _i = Instantiate( Resources.Load<Idnet>( "Idnet" ) );

                    if ( _i == null ) throw new ApiException( "Idnet Prefab not in a resources folder." );
                    _i.name = "Idnet";
                }
            }

            return _i;
        }
    }

    /// <summary>
    /// Built once and cached in _headers, so every request shares one dictionary holding only the
    /// JSON content type.
    /// </summary>
    private static Dictionary<string, string> GetHeaders()
    {
        return _headers ?? ( _headers = new Dictionary<string, string>
                                        {
                                            { "Content-Type", "application/json" }
                                        } );
    }
}
