/*
 * Drives the game through a Host with text commands and checks the screen, named objects, the
 * singletons and PlayerPrefs. The commands click an object's handler, let time pass, set an input
 * axis or show the screen. Each test gets a fresh engine from the GameTest constructor, and
 * calling Engine.Reset then Start within a test stands for a relaunch. Panels reduces a show dump
 * to the names of the panels on screen, so comparing it with one name also proves no other panel
 * is open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Keeps the lines starting with [P_ and takes the text between the bracket and the first ].
    /// For example, "[P_MainMenu] labels: ; buttons: StartGame" gives P_MainMenu, and two open
    /// panels give both names joined by a space.
    /// </summary>
    private static string Panels(string shown)
    {
        return string.Join(" ", shown.Split('\n').Where(l => l.StartsWith("[P_")).Select(l => l.Substring(1, l.IndexOf(']') - 1)));
    }

    [Fact]
    public void StartFadesInTheMainMenuWithThePlayerOff()
    {
        Start();
        string shown = Do("wait 0.5", "show");

        Assert.Contains("[P_MainMenu] labels: ; buttons: StartGame Tutorial Options Credits", shown);
        Assert.Equal("P_MainMenu", Panels(shown));
        // The main menu appears without starting a race, so input, the in-game flag, camera
        // following and the steering wheel all stay off.
        Assert.False(ReferenceManager.I.carControl.readUserInput);
        Assert.False(ReferenceManager.I.player.inGame);
        Assert.False(Camera.main.GetComponent<CamSmoothFollow>().enabled);
        Assert.False(P_HUD.I.steeringWheel.enabled);
    }

    [Fact]
    public void MainMenuOpensEachPanelAndBackReturnsToTheOneRemembered()
    {
        Start();
        Assert.Equal("P_Options", Panels(Do("click P_MainMenu Options", "wait 0.5", "show")));
        Assert.Equal("P_MainMenu", Panels(Do("click P_MainMenu Back", "wait 0.5", "show")));
        Assert.Equal("P_Credits", Panels(Do("click P_MainMenu Credits", "wait 0.5", "show")));
        Assert.Equal("P_MainMenu", Panels(Do("click P_Credits Back", "wait 0.5", "show")));
        // Back from Options and from Credits returned to the main menu and left no remembered
        // panel behind.
        Assert.Empty(GuiManager.I.LastWindows);

        // Nothing left to go back to: Back changes nothing.
        Assert.Equal("P_MainMenu", Panels(Do("click P_MainMenu Back", "wait 0.5", "show")));
        // StartGame opens the login panel without adding the main menu to the remembered panels.
        Assert.Equal("P_Login", Panels(Do("click P_MainMenu StartGame", "wait 0.5", "show")));
        Assert.Empty(GuiManager.I.LastWindows);
    }

    [Fact]
    public void TutorialContinueReturnsToTheMainMenu()
    {
        Start();
        Assert.Equal("P_Tutorial", Panels(Do("click P_MainMenu Tutorial", "wait 0.5", "show")));
        Assert.Equal("P_MainMenu", Panels(Do("click P_Tutorial Continue", "wait 0.5", "show")));
    }

    [Fact]
    public void LoginPanelShowsTheSavedSessionAndStartGameOpensTheLevels()
    {
        Start();
        Assert.Contains("buttons: StartGame IdnetLink Login LocalSave", Do("click P_MainMenu StartGame", "wait 0.5", "show"));

        // A session stored under the Idnet key before the restart makes the login panel offer
        // LoggedIn in place of Login and LocalSave.
        PlayerPrefs.SetString(Idnet.SESSION_PREFS_KEY, "saved-session");
        Engine.Reset();
        Start();
        Assert.Contains("buttons: StartGame IdnetLink LoggedIn", Do("click P_MainMenu StartGame", "wait 0.5", "show"));
        Assert.Equal("P_Levels", Panels(Do("click P_Login StartGame", "wait 0.5", "show")));
    }

    [Fact]
    public void LevelButtonsSelectOnClickAndOpenDifficultyOnDoubleClick()
    {
        Start();
        // The click reaches P_Login without that panel being opened first. A single click on a
        // level button selects the level but leaves P_Levels on screen.
        Do("click P_Login StartGame", "wait 0.5", "click LevelButton2 OnClick");
        Assert.Same(Named("LevelButton2").GetComponent<LevelGui>(), P_Levels.I.CurrentLevelGui);
        Assert.Equal("P_Levels", Panels(Do("wait 0.5", "show")));

        string shown = Do("click LevelButton3 OnDoubleClick", "wait 0.5", "show");
        Assert.Same(Named("LevelButton3").GetComponent<LevelGui>(), P_Levels.I.CurrentLevelGui);
        Assert.Equal("P_Difficulty", Panels(shown));
    }

    [Fact]
    public void VehicleSelectionGlidesWrapsSelectsAndPlacesTheCarAtTheStart()
    {
        Start();
        string shown = Do("click P_Levels ChooseVehicle", "wait 0.5", "show");
        Assert.Contains("[P_VehicleSelection] labels: ; buttons: SelectVehicle (Selected) Next LoadLevels", shown);
        Assert.Contains("camera: Vehicle Selection Camera", shown);
        var selectionCamera = Named("Vehicle Selection Camera").transform;

        // The button label changes at once, before the camera moves. After 1.2 seconds the
        // selection camera stands where Stand2 is.
        Assert.Contains("SelectVehicle (Select) Next", Do("click P_VehicleSelection Next", "show"));
        Do("wait 1.2");
        Assert.Equal(Named("Stand2").transform.position, selectionCamera.position);
        // Selecting makes Car2 both the selected vehicle and the car ReferenceManager controls.
        Assert.Contains("SelectVehicle (Selected) Next", Do("click P_VehicleSelection SelectVehicle", "show"));
        Assert.Same(Named("Car2"), VehicleSelection.I.SelectedVehicle);
        Assert.Same(Named("Car2").GetComponent<CarControl>(), ReferenceManager.I.carControl);
        // Next from the second stand goes back to Stand1, wrapping around.
        Assert.Contains("SelectVehicle (Select) Next", Do("click P_VehicleSelection Next", "wait 1.2", "show"));
        Assert.Equal(Named("Stand1").transform.position, selectionCamera.position);

        // LoadLevels switches back to the main camera and puts the selected car on the
        // StartingPosition marker, with the follow camera aimed at it.
        shown = Do("click P_VehicleSelection LoadLevels", "wait 0.5", "show");
        Assert.Equal("P_Levels", Panels(shown));
        Assert.Contains("camera: Main Camera", shown);
        var car = Named("Car2").transform;
        var marker = Named("StartingPosition").transform;
        Assert.Equal(marker.position, car.position);
        // The marker stands under a rotated track: the car takes its world rotation.
        Assert.True(marker.rotation == car.rotation);
        Assert.Same(car, CamSmoothFollow.I.target);
    }

    [Theory]
    [InlineData("Easy", 48f, true)]
    [InlineData("Medium", 60f, true)]
    [InlineData("Hard", 66f, true)]
    [InlineData("Practice", 60f, false)]
    public void DifficultySetsStarTimesAndCounterThenStartsTheRace(string difficulty, float star2, bool counting)
    {
        Start();
        Do("click P_Login StartGame", "click LevelButton1 OnDoubleClick", "wait 0.5");
        string shown = Do("click P_Difficulty " + difficulty, "wait 0.5", "show");

        Assert.Equal("P_HUD", Panels(shown));
        // Star3Time is two thirds of Star2Time: Easy 48 gives 32, Medium 60 gives 40 and Hard 66
        // gives 44. Practice keeps Medium's times but stops the minute counter.
        Assert.Equal(star2, P_Levels.I.CurrentLevelGui.Star2Time, 3);
        Assert.Equal(star2 * 40f / 60f, P_Levels.I.CurrentLevelGui.Star3Time, 3);
        Assert.Equal(counting, MinuteCounter.I.canCount);
        Assert.Contains("input on", shown);
        Assert.True(ReferenceManager.I.player.inGame);
        Assert.True(Camera.main.GetComponent<CamSmoothFollow>().enabled);
        Assert.True(P_HUD.I.steeringWheel.enabled);

        // Replaying the level scales its own star times afresh; Medium puts them back.
        Do("click Car1 PauseGame", "wait 0.5", "click P_PauseMenu MainMenu", "click P_Login StartGame", "click LevelButton1 OnDoubleClick", "click P_Difficulty " + difficulty);
        Assert.Equal(star2, P_Levels.I.CurrentLevelGui.Star2Time, 3);
        Do("click P_Difficulty Medium");
        Assert.Equal(40f, P_Levels.I.CurrentLevelGui.Star3Time, 3);
    }

    [Fact]
    public void RaceDrivesFromTheAxesOnlyWithInputOnAndSoundFollowsTheThrottle()
    {
        Start();
        var car = Named("Car1").transform;
        var sound = Named("Car1").GetComponent<AudioSource>();
        var coin = Named("Coin").transform.rotation;
        // Before any race the car sits at (100, 0, 0) with input off, so a second of full throttle
        // moves nothing. Even so, volume and pitch rise, the gas pedal stays hidden and the coin
        // keeps turning.
        Do("axis Vertical 1", "wait 1");
        Assert.Equal(new Vector3(100f, 0f, 0f), car.position);
        Assert.True(sound.volume > 0.4f && sound.pitch > 1.1f);
        Assert.False(Named("GazPedal").activeSelf);
        Assert.False(coin == Named("Coin").transform.rotation);

        // Once a race is started through the menus, the car is placed and driven. After one second
        // it is left of x = 85, the counter has run and the camera is within 15 units of it.
        Do("click P_Levels ChooseVehicle", "click P_VehicleSelection LoadLevels", "click LevelButton1 OnDoubleClick", "click P_Difficulty Medium", "wait 1");
        Assert.True(car.position.x < 85f);
        Assert.True(MinuteCounter.I.seconds > 0.9f);
        Assert.True(Vector3.Distance(Camera.main.transform.position, car.position) < 15f);

        Do("axis Vertical 0", "axis Horizontal 1", "wait 1");
        // After a second of steering with the throttle released, the forward vector's z stays
        // above 0.95, within about 18 degrees of +z. Volume and pitch drop back under their
        // thresholds.
        Assert.True((car.rotation * new Vector3(0f, 0f, 1f)).z > 0.95f);
        Assert.True(sound.volume < 0.4f && sound.pitch < 1.1f);
    }

    [Fact]
    public void ExplosionSetsTheCarOnFireAndScoresOnceUntilTheGameIsReset()
    {
        Start();
        const string race = "click P_MainMenu StartGame|click P_Login StartGame|click LevelButton1 OnDoubleClick|click P_Difficulty Medium|axis Vertical 1|wait 2|show";
        Assert.Contains("burning; score 500", Do(race.Split('|')));
        // Two more seconds leave the score at 500, so the explosion scores once per race.
        Assert.Contains("burning; score 500", Do("wait 2", "show"));

        // Returning to the main menu puts the fire out, and the next race's explosion adds another
        // 500.
        Assert.DoesNotContain("burning", Do("click Car1 PauseGame", "wait 0.5", "click P_PauseMenu MainMenu", "wait 0.5", "show"));
        Assert.Contains("burning; score 1000", Do(race.Split('|')));
    }

    [Fact]
    public void PauseStopsTimeContinueResumesAndMainMenuResetsTheGame()
    {
        Start();
        Do("click P_Login StartGame", "click LevelButton1 OnDoubleClick", "click P_Difficulty Medium", "axis Vertical 1", "wait 0.5");
        string shown = Do("click Car1 PauseGame", "wait 0.5", "show");
        Assert.Equal("P_PauseMenu", Panels(shown));
        // Pausing sets the time scale to zero, so a further half second leaves the car exactly
        // where it stopped.
        Assert.Equal(0f, Time.timeScale);
        var car = Named("Car1").transform;
        var paused = car.position;
        Do("wait 0.5");
        Assert.Equal(paused, car.position);

        Assert.Equal("P_HUD", Panels(Do("click P_PauseMenu Continue", "wait 0.5", "show")));
        Assert.Equal(1f, Time.timeScale);

        Do("click Car1 PauseGame", "wait 0.5");
        // Going to the main menu from pause restores the time scale and puts the car back at its
        // start with input off. It also clears the in-game and paused flags.
        shown = Do("click P_PauseMenu MainMenu", "wait 0.5", "show");
        Assert.Equal("P_MainMenu", Panels(shown));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("car Car1 at (100.0, 0.0, 0.0) input off", shown);
        Assert.False(ReferenceManager.I.player.inGame);
        Assert.False(ReferenceManager.I.player.paused);
    }

    [Fact]
    public void RateUsYesSavesTheRatingNoDoesNotAndBothReturnToTheHud()
    {
        Start();
        // The rate screen's buttons work without that screen being opened. No returns to the HUD
        // with input on and stores no RatedBefore key.
        string shown = Do("click P_RateUsScreen NoToRateApp", "wait 0.5", "show");
        Assert.Equal("P_HUD", Panels(shown));
        Assert.Contains("input on", shown);
        Assert.False(PlayerPrefs.HasKey("RatedBefore"));

        // Yes is followed by quit, and the restart points PlayerPrefs at the same file, so the
        // second start reads the stored rating back.
        Do("click P_RateUsScreen YesToRateApp", "quit");
        Assert.Equal(1, P_RateUsScreen.I.hasBeenRated);
        Engine.Reset();
        PlayerPrefs.Path = PrefsPath;
        Start();
        Do("wait 0.1");
        Assert.Equal(1, P_RateUsScreen.I.hasBeenRated);
    }

    [Fact]
    public void GameCompletedMainMenuShowsOnlyTheMainMenu()
    {
        Start();
        Do("click P_Login StartGame", "wait 0.5");
        Assert.Equal("P_MainMenu", Panels(Do("click P_GameCompletedScreen MainMenu", "wait 0.5", "show")));
    }

    [Fact]
    public void SpeakersToggleMutesAndUnmutesWithTheMatchingIcon()
    {
        Start();
        var icon = Named("SpeakerIcon").GetComponent<UISprite>();
        // Each toggle flips the listener volume between 0 and 1 and swaps the speaker sprite to
        // match.
        Do("click Speakers ToggleSpeaker");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("SoundOffclick", icon.spriteName);
        Do("click Speakers ToggleSpeaker");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("SoundOnclick", icon.spriteName);
    }

    [Fact]
    public void WebCheckBlocksLinksOnListedPortalsAndTagsThemElsewhere()
    {
        // On a page from a listed portal both links are blocked: the more-games button is hidden,
        // the logo's scale effect is off and no address opens.
        Start("Level1", "http://www.y8.com/games/stunt");
        Do("click WebCheck ClickedMoreGames", "click WebCheck IdnetLink");
        Assert.False(Named("MoreGames").activeSelf);
        Assert.False(Named("Logo").GetComponent<UIButtonScale>().enabled);
        Assert.DoesNotContain("OpenURL", Output.ToString());

        Engine.Reset();
        // On any other host the links stay active. The opened address carries that host as
        // utm_source and names the clicked link in utm_medium.
        Start("Level1", "http://games.example.org/play");
        Do("click WebCheck ClickedMoreGames", "click WebCheck ClickedLogo");
        Assert.True(Named("MoreGames").activeSelf);
        Assert.True(Named("Logo").GetComponent<UIButtonScale>().enabled);
        Assert.Contains("OpenURL http://www.y8.com/?utm_source=games.example.org&utm_medium=g_moregames&utm_campaign=StuntCars", Output.ToString());
        Assert.Contains("utm_medium=g_menulogo", Output.ToString());
    }

    [Fact]
    public void WebPreloaderShowsProgressThenLoadsLevel1()
    {
        Start("PreLoader");
        // At 1.5 seconds the label reads 40 to 59 percent and the bar shows 0.4 to 0.59. Once
        // loading ends the bar is gone, and 1.2 seconds later the main menu is up and no PreLoader
        // remains.
        string shown = Do("wait 1.5", "show");
        Assert.Matches(@"\[PreLoader\] Label: (4\d|5\d) Percent", shown);
        Assert.Matches(@"\[PreLoader\] Bar: 0\.[45]\d", shown);

        shown = Do("wait 1.6", "show");
        Assert.Contains("[PreLoader] Label: Loaded", shown);
        Assert.DoesNotContain("Bar", shown);
        Assert.Equal("P_MainMenu", Panels(Do("wait 1.2", "show")));
        Assert.Null(Find<PreLoader>());
    }

    [Fact]
    public void MobilePreloaderShowsTheBuyerLogoAndLoadsLevel1AfterThreeSeconds()
    {
        // The Host is built directly with mobile set, which Start does not offer, so the mobile
        // logo is active straight away.
        Host = new Host("PreLoader", "http://localhost/", mobile: true);
        Assert.True(Named("MobileLogo").activeSelf);

        // WaitForBaller shows the splash screen and hides the preloader text. By 2.2 seconds the
        // label is back and the logo has replaced the splash.
        Do("click PreLoader WaitForBaller", "wait 1");
        Assert.True(Named("BallerScreen").activeSelf);
        Assert.DoesNotContain("[PreLoader]", Do("show"));
        Assert.Contains("[PreLoader] Label", Do("wait 1.2", "show"));
        Assert.True(Named("Logo").activeSelf && !Named("BallerScreen").activeSelf);

        // Both preloader links open their addresses, yet neither starts the next level; the main
        // menu comes only after one more second.
        Do("click PreLoader ClickedPreloaderY8", "click PreLoader ClickedPreLoader");
        Assert.Contains("OpenURL http://www.y8.com", Output.ToString());
        Assert.Contains("OpenURL http://www.sponsor.example/?utm_source=cargames", Output.ToString());
        Assert.Null(Find<P_MainMenu>());
        Assert.Equal("P_MainMenu", Panels(Do("wait 1", "show")));
    }
}
