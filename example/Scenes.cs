// The engine's part: builds the game's scenes in code, as the editor's scene files would hold them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>Builds the scenes as the mobile build holds them, not the web build.</summary>
    public static bool Mobile;

    /// <summary>
    /// These names are what Application.LoadLevel is given: "PreLoader" is Program's default scene,
    /// and "Level1" is the level whose streaming Host.Frame fakes.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("PreLoader", PreLoaderScene);
        Engine.RegisterScene("Level1", Level1);
        Engine.RegisterScene("IdnetDemo", IdnetDemoScene);
    }

    static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        if (tag != null) go.tag = tag;
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>A button: NGUI's scale effect and a label with its text.</summary>
    static GameObject Button(string name, Transform parent, string tag = null)
    {
        var go = Make(name, parent, tag);
        go.AddComponent<UIButtonScale>();
        go.AddComponent<UILabel>().text = name;
        return go;
    }

    /// <summary>
    /// Makes an object named after T with a UIPanel and one child button per name, then adds T
    /// last, after its buttons exist; Panel&lt;P_Options&gt;("Back") gives object P_Options with
    /// child Back.
    /// </summary>
    static T Panel<T>(params string[] buttons) where T : MonoBehaviour
    {
        var go = Make(typeof(T).Name);
        go.AddComponent<UIPanel>();
        foreach (string button in buttons) Button(button, go.transform);
        return go.AddComponent<T>();
    }

    /// <summary>Sets a serialized private field, as the inspector does.</summary>
    static void Set(object target, string field, object value)
    {
        // Finds public or non-public instance fields; a name the type lacks makes GetField return
        // null and the call throw NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// Of Logo, MobileLogo and BallerScreen, only Logo starts active; the device type follows
    /// Scenes.Mobile, so Mobile must be set before this builder runs, as Host's constructor does.
    /// </summary>
    static void PreLoaderScene()
    {
        var preLoader = Add<PreLoader>("PreLoader");
        var t = preLoader.transform;
        preLoader.label = Add<UILabel>("Label", t);
        preLoader.progressBar = Add<UISlider>("Bar", t);
        preLoader.bratalinGameLogo = Make("Logo", t);
        preLoader.mobileGameLogo = Make("MobileLogo", t);
        preLoader.mobileGameLogo.SetActive(false);
        preLoader.ballerScreen = Make("BallerScreen", t);
        preLoader.ballerScreen.SetActive(false);
        preLoader.CurrentBuildDevice = Mobile ? PreLoader.DeviceType.Mobile : PreLoader.DeviceType.Web;
        // Loading PreLoader restarts Level1's streaming at 0, which Host.Frame then advances to 1
        // over 90 frames.
        Application.SetStreamProgressForLevel("Level1", 0f);
    }

    static void Level1()
    {
        var mainMenu = Panel<P_MainMenu>("StartGame", "Tutorial", "Options", "Credits");
        Button("MoreGames", mainMenu.transform, "MoreGames");
        Button("Logo", mainMenu.transform, "Y8Scale");
        var login = Panel<P_Login>("StartGame", "IdnetLink");
        var lt = login.transform;
        login.LoginButton = Button("Login", lt);
        login.LocalSaveButton = Button("LocalSave", lt);
        login.LoggedInButton = Button("LoggedIn", lt);

        var levels = Panel<P_Levels>("ChooseVehicle");
        // Three level buttons, LevelButton1 to 3, each with a LevelGui of 60 and 40 seconds and a
        // LevelButtonMessage that P_Levels.Start hooks to its click handlers.
        for (int i = 1; i <= 3; i++)
        {
            var levelButton = Button("LevelButton" + i, levels.transform);
            var levelGui = levelButton.AddComponent<LevelGui>();
            levelGui.Star2Time = 60f;
            levelGui.Star3Time = 40f;
            levelButton.AddComponent<LevelButtonMessage>();
        }
        Panel<P_Difficulty>("Easy", "Medium", "Hard", "Practice");
        var selection = Panel<P_VehicleSelection>("SelectVehicle", "Next", "LoadLevels");
        // Child 0 is the SelectVehicle button, since Panel adds buttons in the order given, so
        // this is that button's label.
        selection.selectedVehicleText = selection.transform.GetChild(0).GetComponent<UILabel>();
        var hud = Panel<P_HUD>("PauseGame");
        hud.steeringWheel = Add<UISprite>("SteeringWheel", hud.transform);
        // Kept for PlatformDependantManager below, which gets it as its only object to toggle.
        var gazPedal = Button("GazPedal", hud.transform);
        Panel<P_PauseMenu>("Continue", "MainMenu");
        Panel<P_Options>("Back");
        Panel<P_Credits>("Back");
        Panel<P_Tutorial>("Continue");
        Panel<P_RateUsScreen>("YesToRateApp", "NoToRateApp");
        Panel<P_GameCompletedScreen>("MainMenu");
        Panel<P_FaceBook>();

        var managers = Make("Managers");
        managers.AddComponent<GuiManager>();
        managers.AddComponent<GameManager>();
        // ReferenceManager and the other singletons share one Managers object; its scoreSystem is
        // the ScoreSystem beside it.
        var references = managers.AddComponent<ReferenceManager>();
        references.scoreSystem = managers.AddComponent<ScoreSystem>();
        managers.AddComponent<MinuteCounter>();
        managers.AddComponent<GameStart>();
        Add<BCManager>("BCManager");

        // The MainCamera tag is what Camera.main looks for, so Show reports this camera and
        // P_Levels finds CamSmoothFollow through it.
        var mainCamera = Make("Main Camera", null, "MainCamera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CamSmoothFollow>();
        var selectionCamera = Make("Vehicle Selection Camera");
        selectionCamera.AddComponent<Camera>();
        // The selection camera starts inactive; P_Levels.ChooseVehicle turns it on and the main
        // camera off.
        selectionCamera.SetActive(false);
        levels.mainCamera = mainCamera;
        levels.vehicleSelectionCamera = selectionCamera;

        var vehicleSelection = Add<VehicleSelection>("VehicleSelection");
        vehicleSelection.vehicleSelectionCam = selectionCamera;
        vehicleSelection.camMoveSpeed = 1f;
        var stands = new List<Transform>();
        var cars = new List<GameObject>();
        // Two cars, Car1 at x 100 and Car2 at x 200, each with a stand 2 up and 6 back, e.g.
        // Stand1 at (100, 2, -6); Car1 becomes the first player and car control in
        // ReferenceManager.
        for (int i = 1; i <= 2; i++)
        {
            var stand = Make("Stand" + i).transform;
            stand.position = new Vector3(100f * i, 2f, -6f);
            stands.Add(stand);
            var car = Make("Car" + i);
            car.transform.position = new Vector3(100f * i, 0f, 0f);
            var player = car.AddComponent<Player>();
            var carControl = car.AddComponent<CarControl>();
            car.AddComponent<JetSoundController>().planeSound = car.AddComponent<AudioSource>();
            var health = car.AddComponent<VehicleHealth>();
            health.flames = Make("Flames", car.transform);
            health.flames.SetActive(false);
            car.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
            cars.Add(car);
            if (i == 1)
            {
                references.player = player;
                references.carControl = carControl;
            }
        }
        // The selection camera begins at Stand1.
        selectionCamera.transform.position = stands[0].position;
        vehicleSelection.camPositions = stands.ToArray();
        vehicleSelection.PlayableVehicles = cars.ToArray();

        var track = Make("Track");
        track.transform.position = new Vector3(110f, 0f, 0f);
        // With the track at x 110 turned -90 degrees about y, local +z points along world -x: the
        // start at local (0,0,10) lands at world (100,0,0), where Car1 already stands, now facing
        // -x, and the explosion at local (0,0,40) lands at (70,0,0), 30 units ahead.
        track.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        var start = Make("StartingPosition", track.transform);
        start.transform.localPosition = new Vector3(0f, 0f, 10f);
        start.transform.localRotation = Quaternion.identity;
        levels.startingPosition = start.transform;
        // The first car stands on the start line; the explosion waits on the track ahead of it.
        cars[0].transform.position = start.transform.position;
        cars[0].transform.rotation = start.transform.rotation;
        var explosion = Make("Explosion", track.transform, "Explosion");
        explosion.transform.localPosition = new Vector3(0f, 0f, 40f);
        explosion.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);

        var webCheck = Add<WebCheckGameObject>("WebCheck");
        webCheck.CheckSiteURL = true;
        webCheck.GameName = "StuntCars";
        Add<PlatformDependantManager>("PlatformDependantManager").objectsToToggle = new[] { gazPedal };
        var speakers = Add<P_Speakers>("Speakers");
        speakers.speakerIcon = Add<UISprite>("SpeakerIcon", speakers.transform);
        speakers.speakerIcon.spriteName = "SoundOnclick";
        Add<RotateObject>("Coin").y = 90f;

        Idnet();
        var api = Add<BratalinAPI>("BratalinAPI");
        // The key comes from LEADERBOARD_KEY, else "secret", which is also ServicesServer's
        // default key, so both sides agree unless one is changed.
        Set(api, "_secretKey", System.Environment.GetEnvironmentVariable("LEADERBOARD_KEY") ?? "secret");
        Set(api, "_gameHash", "stuntcars");
        Set(api, "_apiVersion", "1");
    }

    /// <summary>
    /// Shared by Level1 and IdnetDemoScene: adds Idnet with an IdnetGui on the same object and
    /// fills the GUI's skin, font, textures and styles with placeholders.
    /// </summary>
    static void Idnet()
    {
        var idnet = Add<Idnet>("Idnet");
        var gui = idnet.gameObject.AddComponent<IdnetGui>();
        idnet.Gui = gui;
        gui.Skin = new GUISkin();
        gui.Font = new Font { name = "Arial" };
        gui.CloseButtonTexture = new Texture2D { name = "Close" };
        gui.LoadingImage = new Texture { name = "Loading" };
        gui.CompanyLogo = new Texture { name = "id.net logo" };
        gui.statusStyle = new GUIStyle();
        gui.loginButStyle = new GUIStyle();
        gui.linkStyle = new GUIStyle();
        gui.responseStyle = new GUIStyle();
        gui.leaderboardeStyle = new GUIStyle();
    }

    static void IdnetDemoScene()
    {
        Idnet();
        // The demo is added after Idnet and its GUI exist.
        Add<IdnetDemo>("IdnetDemo");
    }
}
