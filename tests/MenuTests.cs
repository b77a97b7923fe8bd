/*
 * Drives MenuManager and GameManager through the loaded scene. Each test calls Game.Load or
 * Game.Play with chosen PlayerPrefs, invokes menu methods as the buttons would, advances time with
 * Engine.Run, and checks screen activity, saved prefs, texts and time scale. Sounds, ads, store
 * links and analytics appear only as console lines, so those are checked through Game.Output. No
 * ad server is started here, so Game.AdPort keeps its unanswered default.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu and level jobs, through the example's scene and its frames.
public class MenuTests
{
    static MenuManager MM => Game.MM;
    static GameManager GM => Game.GM;

    [Fact]
    public void MenuStartRestoresCoinsLevelStatusesAndSettings()
    {
        // Each pref is chosen to be visible after start. Level 3 with status 2 shows
        // LevelStatusSprites[2]. Audio icon 3 gives volume 0.6, matching 0.2 per step as also seen
        // at 937 and 943.
        Game.Load(("playerCoin", 120), ("LevelStatus3", 2), ("ControlSettingsIcon", 2), ("AudioSettingsIcon", 3));

        Assert.True(MM.Pages[0].activeSelf && !MM.Pages[1].activeSelf && !MM.GameHUD.activeSelf);
        Assert.Equal("120", MM.txt_CurrentCoin.text);
        Assert.Equal("120", MM.txt_TotalCoinBar.text);
        Assert.Same(MM.LevelStatusSprites[2], MM.levelSelectPage.GetChild(3).GetComponent<Image>().sprite);
        Assert.Same(MM.ControlSettingsIcons[2], MM.ControlSettingsButton.image.overrideSprite);
        Assert.Equal(3, GM.CurrentCar.GetComponent<CarController>().controlType);
        Assert.Same(MM.AudioSettingsIcons[3], MM.AudioSettingsButton.image.overrideSprite);
        Assert.Equal(0.6f, AudioListener.volume, 3);
    }

    [Fact]
    public void GarageNextAndPreviousCarWrapAndTheCurrentCarFollows()
    {
        Game.Load();
        // The first car is current after load, so one NextCar moves to index 1. The car, its
        // garage model, the Rigidbody and the footer text all switch together.
        MM.NextCar();

        Assert.Same(GM.Cars[1], GM.CurrentCar);
        Assert.True(GM.Cars[1].activeSelf && !GM.Cars[0].activeSelf && MM.GarageCarModels[1].activeSelf && !MM.GarageCarModels[0].activeSelf);
        Assert.Same(GM.Cars[1].GetComponent<Rigidbody>(), GM.rbCar);
        Assert.Equal(2, GM.Cars[1].GetComponent<CarController>().controlType);
        Assert.StartsWith("Case IH Magnum 215", MM.txt_FooterDescription_Garage.GetComponent<Text>().text);

        // With two cars, Next from index 1 wraps to 0 and Previous from 0 wraps back to 1.
        MM.NextCar();
        Assert.Equal(0, MM.carIndex);
        Assert.StartsWith("Massey Ferguson 240", MM.txt_FooterDescription_Garage.GetComponent<Text>().text);
        MM.PreviousCar();
        Assert.Same(GM.Cars[1], GM.CurrentCar);
    }

    [Fact]
    public void PagesSwitchButtonsTitlesAndSounds()
    {
        Game.Load();

        // On page 0 NextPage plays nextPageSFX. On page 1 it plays playSFX9 instead.
        Assert.Contains("nextPageSFX", Game.Output(MM.NextPage));
        Assert.True(MM.Pages[1].activeSelf && !MM.Pages[0].activeSelf && MM.playButton.activeSelf && !MM.nextButton.activeSelf);
        Assert.True(MM.txt_LevelPageTitle.activeSelf && !MM.txt_GaragePageTitle.activeSelf && MM.PreviousPageButton.activeSelf);
        Assert.Contains("playSFX9", Game.Output(MM.NextPage));

        MM.PreviousPage();
        Assert.True(MM.Pages[0].activeSelf && !MM.Pages[1].activeSelf && MM.nextButton.activeSelf && MM.GarageArrows.activeSelf);
        Assert.False(MM.PreviousPageButton.activeSelf || MM.txt_FooterDescription_Level.activeSelf);
    }

    [Fact]
    public void LevelButtonStartsThatLevel()
    {
        // LastLevel 25 would otherwise be the active level. Pressing the Level7 button must
        // deactivate it and also move the guide's park target.
        Game.Load(("LastLevel", 25));
        MM.NextPage();
        // The frame lets the level page's objects become findable, since Find only returns active
        // objects.
        Engine.Frame();
        GameObject.Find("Level7").GetComponent<Button>().onClick.Invoke();

        Assert.Equal(7, GM.LevelID);
        Assert.True(GM.Levels[7].activeSelf && !GM.Levels[25].activeSelf && MM.GameHUD.activeSelf);
        Assert.Same(GM.Levels[7].transform, ArrowGuide.ParkPosition);
    }

    /// <summary>
    /// Expected offsets for levels in three blocks of ten: 0–9, 20–29 and 50–59. Level 60 expects
    /// both offsets at zero.
    /// </summary>
    [Theory]
    [InlineData(9, 0, 11820)]
    [InlineData(25, -4070, 7730)]
    [InlineData(59, -10190, 1630)]
    [InlineData(60, 0, 0)]
    public void LevelStripScrollsToTheBlockOfTenOfTheLastLevel(int lastLevel, float min, float max)
    {
        Game.Load(("LastLevel", lastLevel));

        Assert.Equal(new[] { min, max }, new[] { MM.levels.offsetMin.x, MM.levels.offsetMax.x });
    }

    [Fact]
    public void PlayStartsTheLastLevelWithHudBannerAndCarsReleased()
    {
        Game.Play(4);

        Assert.Equal(4, GM.LevelID);
        // Playing releases both bodies by clearing isKinematic and hides the whole menu.
        Assert.False(MM.MenuUI.activeSelf || MM.Pages[0].activeSelf || GM.rbCar.isKinematic || GM.rbRomork.isKinematic);
        Assert.True(MM.GameHUD.activeSelf && GM.PlayerCamera.activeSelf && GM.inGame && GM.Levels[4].activeSelf);
        Assert.Equal("LEVEL 4", MM.txt_LevelInfo.text);
        Assert.True(GM.CurrentCar.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TutorialOpensAfterFiveSecondsShowsFourPagesAndHoldsTheTractor()
    {
        Game.Play(0);
        // The tutorial must not appear at 4.8 s but must appear by 5.1 s. While it shows, the
        // tractor is held kinematic.
        Engine.Run(4.8f);
        Assert.False(MM.TutorialScreen.activeSelf);

        Engine.Run(0.3f);
        Assert.True(MM.TutorialScreen.activeSelf && GM.rbCar.isKinematic);
        MM.NextTutorialPage();
        Assert.Equal("ATTACH IT TO YOUR TRACTOR", MM.TutorialDescription.text);
        MM.NextTutorialPage();
        MM.NextTutorialPage();
        Assert.Equal("PARK THE ROMORK", MM.TutorialDescription.text);
        // The fourth page turn closes the tutorial and releases the tractor.
        MM.NextTutorialPage();
        Assert.False(MM.TutorialScreen.activeSelf || GM.rbCar.isKinematic);
    }

    [Fact]
    public void TutorialOnlyOnLevelZeroWhileStillPlaying()
    {
        Game.Play(1);
        Engine.Run(6);
        Assert.False(MM.TutorialScreen.activeSelf);

        Game.Play(0);
        // Level 0 after a crash is no longer playing, so the five-second tutorial must stay
        // closed.
        MM.OpenCrashFail();
        Engine.Run(6);
        Assert.False(MM.TutorialScreen.activeSelf);
    }

    [Fact]
    public void ParkingCountdownOpensTheSuccessScreenAndCountsTheCoinsUp()
    {
        Game.Play(3, ("playerCoin", 100));
        MM.ParkingTimeAnimation();
        Engine.Frame();
        // The countdown reads 2 one frame after starting, and the success screen opens within 2.1
        // s.
        Assert.Equal("Parking... 2", MM.txt_parkingTime.GetComponent<Text>().text);

        Assert.Contains("Advertisement shown", Game.Output(() => Engine.Run(2.1f)));
        Assert.True(MM.successMenu.activeSelf && MM.Stars.All(star => star.activeSelf));
        Assert.False(MM.txt_parkingTime.activeSelf || MM.successScreenMenuButton.activeSelf || MM.RateUsScreen.activeSelf);
        Assert.Equal("LEVEL 3 SUCCESSFUL", MM.txt_LevelIDSuccessful.text);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStatus3"));
        // Coins are saved at once, 100 + 30 for three stars, while the top bar still shows the old
        // 100.
        Assert.Equal(130, PlayerPrefs.GetInt("playerCoin"));
        Assert.Equal("100", MM.txt_TotalCoinBar.text);

        // The success counter climbs slowly: 129 after 56.5 more seconds and 130 after two more.
        // Only then do the menu, retry and next buttons appear.
        Engine.Run(56.5f);
        Assert.Equal("129", MM.txt_TotalCoinSuccess.text);
        Engine.Run(2);
        Assert.Equal("130", MM.txt_TotalCoinSuccess.text);
        Assert.True(MM.successScreenMenuButton.activeSelf && MM.successScreenRetryButton.activeSelf && MM.successScreenNextButton.activeSelf);
    }

    [Fact]
    public void StopParkingCancelsAndAFailBlocksTheSuccess()
    {
        Game.Play(3);
        MM.ParkingTimeAnimation();
        Engine.Frame();
        // StopParking cancels the pending success. A crash fail afterwards must also block
        // OpenSuccessScreen and leave the level status unsaved at 0.
        MM.StopParking();
        Engine.Run(3);
        Assert.False(MM.successMenu.activeSelf || MM.txt_parkingTime.activeSelf);

        MM.OpenCrashFail();
        MM.OpenSuccessScreen();
        Assert.False(MM.successMenu.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelStatus3"));
    }

    [Theory]
    [InlineData(59, 3)]
    [InlineData(119, 2)]
    [InlineData(121, 1)]
    public void StarsAndCoinsFollowTheLevelTime(float seconds, int stars)
    {
        Game.Play(2);
        Engine.Run(seconds);
        MM.OpenSuccessScreen();

        Assert.Equal(stars, PlayerPrefs.GetInt("LevelStatus2"));
        Assert.Equal(stars * 10, PlayerPrefs.GetInt("playerCoin"));
        // The first stars entries of Stars are active and the rest inactive.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i < stars), MM.Stars.Select(star => star.activeSelf));
    }

    [Fact]
    public void SuccessKeepsTheBestStarsAndMovesLastLevelOnlyFromTheLastReached()
    {
        Game.Load(("LastLevel", 4), ("LevelStatus1", 3));
        // Starts level 1 by its string id without going through Play.
        GM.GetLevelID("1");
        // 61 s earns fewer than three stars, but the saved best of 3 must stay. LastLevel stays 4
        // because level 1 is not the last reached.
        Engine.Run(61);
        MM.OpenSuccessScreen();
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStatus1"));
        Assert.Equal(4, PlayerPrefs.GetInt("LastLevel"));

        Game.Play(4);
        MM.OpenSuccessScreen();
        // Finishing the last reached level 4 unlocks 5. At level 59, LastLevel stays 59.
        Assert.Equal(5, PlayerPrefs.GetInt("LastLevel"));

        Game.Play(59);
        MM.OpenSuccessScreen();
        Assert.Equal(59, PlayerPrefs.GetInt("LastLevel"));
    }

    [Fact]
    public void FailScreensForCrashAndTimeOver()
    {
        Game.Play(3);
        MM.OpenCrashFail();
        Assert.Equal("CRASH!", MM.txt_FailScreenDescription.text);
        Assert.True(MM.failScreen.activeSelf && MM.failScreenCrashIcon.activeSelf && GM.rbCar.isKinematic);
        Assert.True(MM.FailScreenMenuButton.activeSelf && MM.FailScreenRetryButton.activeSelf);

        Game.Play(3);
        MM.OpenTimeFail();
        Assert.Equal("TIME IS OVER!", MM.txt_FailScreenDescription.text);
        Assert.True(MM.failScreenTimeIcon.activeSelf && !MM.failScreenCrashIcon.activeSelf);
        // A time fail pauses with timeScale 0, and closing the fail screen restores 1.
        Assert.Equal(0, Time.timeScale);
        MM.CloseFailScreen();
        Assert.False(MM.failScreen.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FailShowsTheNetworkAdAboveSixtySecondsElseACrossPromotionAd()
    {
        Game.Play(3);
        // With adTimer above 60 the network ad runs. The menu button stays hidden until it
        // finishes within 2.1 s, and the timer restarts near zero.
        GM.adTimer = 61;
        MM.OpenCrashFail();
        Assert.False(MM.FailScreenMenuButton.activeSelf);
        Assert.Contains("Advertisement shown", Game.Output(() => Engine.Run(2.1f)));
        Assert.True(MM.FailScreenMenuButton.activeSelf && GM.adTimer < 1);

        Game.Play(3);
        // At exactly 60 the fail path tries a cross-promotion ad instead. It logs that the entry
        // is not active, and no network ad is shown.
        GM.adTimer = 60;
        string output = Game.Output(MM.OpenCrashFail);
        Assert.Contains("Advertise Not Active in JSON file", output);
        Assert.DoesNotContain("Advertisement shown", output);
    }

    [Theory]
    [InlineData(49, true)]
    [InlineData(50, false)]
    public void TimeOutScreenOffersExtraTimeFromFiftyCoins(int coins, bool transparent)
    {
        Game.Play(3, ("playerCoin", coins));
        MM.OpenTimeOutScreen();
        Assert.True(MM.timeOutScreen.activeSelf);
        Assert.Equal(transparent, MM.buyExtraTimeTransparent.activeSelf);
        Assert.Equal(!transparent, MM.buyExtraTimeDefault.activeSelf);
        Assert.Equal(0, Time.timeScale);

        MM.CloseTimeOutScreen();
        Assert.False(MM.timeOutScreen.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackToMenuShowsTheDueAdUnhooksTheTrailerAndClosesTheLevel()
    {
        Game.Play(3);
        RemorkConnection.RConnection.connection = true;
        // Unlike the fail path, going back to the menu shows the network ad at 60.
        GM.adTimer = 60;
        string output = Game.Output(MM.OpenMenu);

        Assert.Contains("Advertisement shown", output);
        Assert.Contains("Analytics screen: Menu Screen", output);
        Assert.Equal(0, GM.adTimer);
        // Returning to the menu also unhooks the trailer and freezes both bodies.
        Assert.False(RemorkConnection.RConnection.connection || RemorkConnection.RConnection.RemorkHook.activeSelf);
        Assert.False(MM.GameHUD.activeSelf || GM.inGame || GM.PlayerCamera.activeSelf);
        Assert.True(MM.MenuUI.activeSelf && MM.Pages[0].activeSelf && GM.rbRomork.isKinematic && GM.rbCar.isKinematic);
    }

    [Fact]
    public void SettingsPageControlVolumeLanguageAndDefaults()
    {
        Game.Load();
        MM.OpenSettingsPage();
        Assert.True(MM.SettingsPage.activeSelf);

        // With the page open, a control change plays playSFX8. Each change advances the saved
        // index by one from the cleared value.
        Assert.Contains("playSFX8", Game.Output(MM.ChangeControlSettings));
        Assert.Equal(1, PlayerPrefs.GetInt("ControlSettingsIcon"));
        Assert.Same(MM.ControlSettingsIcons[1], MM.ControlSettingsButton.image.overrideSprite);
        Assert.Equal(1, GM.CurrentCar.GetComponent<CarController>().controlType);
        MM.ChangeAudioSettings();
        Assert.Equal(1, PlayerPrefs.GetInt("AudioSettingsIcon"));
        Assert.Equal(0.2f, AudioListener.volume, 3);
        MM.ChangeLanguageSettings();
        Assert.Same(MM.LanguageSettingsIcons[1], MM.LanguageSettingsButton.image.overrideSprite);

        // Defaults set control 1, audio 5 (full volume 1) and language 0. A second
        // OpenSettingsPage closes the page.
        MM.DefaultSettings();
        Assert.Equal(new[] { 1, 5 }, new[] { PlayerPrefs.GetInt("ControlSettingsIcon"), PlayerPrefs.GetInt("AudioSettingsIcon") });
        Assert.Equal(1, AudioListener.volume);
        Assert.Same(MM.LanguageSettingsIcons[0], MM.LanguageSettingsButton.image.overrideSprite);
        MM.OpenSettingsPage();
        Assert.False(MM.SettingsPage.activeSelf);
    }

    [Fact]
    public void ControlAndVolumeCycleBackToZeroSilentlyWhileThePageIsClosed()
    {
        // Control 2 wraps to 0 and audio 5 wraps to 0, giving volume 0. With the page closed no
        // sound plays, and the car's controlType is expected to stay 2.
        Game.Load(("ControlSettingsIcon", 2), ("AudioSettingsIcon", 5));

        Assert.DoesNotContain("playSFX8", Game.Output(MM.ChangeControlSettings));
        Assert.Equal(0, PlayerPrefs.GetInt("ControlSettingsIcon"));
        Assert.Equal(2, GM.CurrentCar.GetComponent<CarController>().controlType);
        MM.ChangeAudioSettings();
        Assert.Equal(0, PlayerPrefs.GetInt("AudioSettingsIcon"));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void RatingPromptPausesAndEachAnswerClosesIt()
    {
        Game.Load();
        MM.OpenRateUsScreen();
        Assert.Equal(0, Time.timeScale);
        // The rate button opens the store page and saves Rated = 1.
        Assert.Contains("Open URL: market://details", Game.Output(MM.RateUsPopUp));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));

        MM.OpenRateUsScreen();
        MM.DontAskAgain();
        Assert.Equal(1, PlayerPrefs.GetInt("DontAsk"));
        MM.OpenRateUsScreen();
        MM.MaybeLater();
        Assert.False(MM.RateUsScreen.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData(0, "MaybeLater", false)]
    [InlineData(1, "MaybeLater", true)]
    [InlineData(1, "DontAsk", false)]
    [InlineData(1, "Rated", false)]
    public void RatingPromptFollowsLevelFiveUnlessRatedOrRefused(int levelFive, string answer, bool asked)
    {
        Game.Play(3, ("LevelStatus5", levelFive), (answer, 1));
        MM.OpenSuccessScreen();

        Assert.Equal(asked, MM.RateUsScreen.activeSelf);
    }

    [Fact]
    public void ResumeScreenAndMenuFlag()
    {
        Game.Load();
        MM.OpenResumeScreen();
        Assert.True(MM.resumeScreen.activeSelf);
        MM.CloseResumeScreen();
        Assert.False(MM.resumeScreen.activeSelf);
        // menuFlag is true while in the menu and false after PlayButton.
        MM.CheckMenuFlag();
        Assert.True(MM.menuFlag);

        MM.PlayButton();
        MM.CheckMenuFlag();
        Assert.False(MM.menuFlag);
    }

    [Fact]
    public void KeyTSetsCoinsResetsTheSecondCarAndShowsTheLock()
    {
        Game.Load(("playerCoin", 10), ("Car2", 1));
        // T is a key shortcut: it sets coins to 550, relocks the second car by setting Car2 to 0,
        // and shows the lock image.
        Engine.Press(KeyCode.T);

        Assert.Equal(550, PlayerPrefs.GetInt("playerCoin"));
        Assert.Equal(0, PlayerPrefs.GetInt("Car2"));
        Assert.Equal("550", MM.txt_CurrentCoin.text);
        Assert.True(MM.LockImage.activeSelf);
    }

    [Fact]
    public void GuideArrowPointsAtTheTrailerThenAtTheParkingSpot()
    {
        Game.Play(2);
        Transform arrow = GameObject.Find("Arrow").transform;
        // First the arrow points at the trailer. Once connected, its target becomes the level's
        // parking transform and the angle changes.
        Engine.Frame();
        Assert.Equal(36.87f, arrow.eulerAngles.y, 1);

        RemorkConnection.RConnection.connection = true;
        Engine.Frame();
        Assert.Same(GM.Levels[2].transform, arrow.GetComponent<ArrowGuide>().target);
        Assert.Equal(308.66f, arrow.eulerAngles.y, 1);
    }

    [Fact]
    public void ParkingMarkerTurnsFlatTowardTheTractorAndGrowsWithDistance()
    {
        Game.Play(3);
        Transform marker = GameObject.Find("ParkMarker").transform;
        // The marker is moved to (300, 40, 0) before the frame that orients and scales it.
        marker.position = new Vector3(300, 40, 0);
        Engine.Frame();

        // Rounding to one decimal absorbs float noise. Pitch 0 keeps the marker flat, and yaw 270
        // faces it along −x.
        Assert.Equal(new[] { 0, 270f }, new[] { marker.eulerAngles.x, marker.eulerAngles.y }.Select(a => (float)System.Math.Round(a, 1)));
        // 302.65 is the length of (300, 40, 0), so the expected scale is that distance divided by
        // 150, about 2.018.
        Assert.Equal(302.65f / 150, marker.localScale.x, 3);
    }
}
