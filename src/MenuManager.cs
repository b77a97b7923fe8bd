/*
 * Drives the menu and in-game screens through a static instance, MM, that other scripts call. It
 * switches between the garage page (pageIndex 0) and the level page (1), cycles garage car models
 * and settings, and opens and closes the fail, time-out, success, tutorial, rate-us and resume
 * screens, pausing with Time.timeScale where a screen needs the game stopped. Progress, coins and
 * settings live in PlayerPrefs and are read back whenever a screen refreshes. Much of the work
 * goes to GameManager.GM or by SendMessage to GameManagerObject, which is used from Awake on,
 * while GM is used from Start on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lang;
using UnityEngine.Advertisements;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the menu through this static field.
    /// </summary>
    public static MenuManager MM;

    private Lang.Lang LMan;
   
    public  GameObject GameHUD;
    public  GameObject GameManagerObject;

    /// <summary>
    /// Three star objects; OpenSuccessScreen shows as many of them as the level's tempLevelStatus.
    /// </summary>
    public GameObject[] Stars = new GameObject[3];

    /// <summary>
    /// Indexed by pageIndex: 0 is the garage page and 1 the level page, as PageUpdate lays them
    /// out.
    /// </summary>
    public GameObject[] Pages = new GameObject[2];

    /// <summary>
    /// Only the model at carIndex is active; NextCar and PreviousCar wrap around this array.
    /// </summary>
    public GameObject[] GarageCarModels = new GameObject[2];

    public GameObject MenuUI;

    public GameObject inGameMenu;

    public GameObject successMenu;
    public Text txt_LevelIDSuccessful;    

    public GameObject failScreen;


    public Text txt_FailScreenDescription;

    public GameObject timeOutScreen;

    /// <summary>
    /// The transparent form is shown under 50 stored coins, the default form otherwise, by
    /// OpenTimeOutScreen.
    /// </summary>
    public GameObject buyExtraTimeTransparent;
    public GameObject buyExtraTimeDefault;

    /// <summary>
    /// Its children take level status sprites; child f reads the PlayerPrefs key LevelStatus
    /// followed by f.
    /// </summary>
    public Transform levelSelectPage;

    /// <summary>
    /// Shifted sideways by UpdateLevelSprites so the band of ten levels holding LastLevel is in
    /// view.
    /// </summary>
    public RectTransform levels;
    public GameObject SettingsPage;


    /// <summary>
    /// Read from the LastLevel key by UpdateLevelSprites and PlayButton.
    /// </summary>
    public int lastLevel;
    public bool lastLevelFound;

    public Text txt_LevelInfo;
    public GameObject LevelInfoAnimation;
    public GameObject CoinAnimation;

    /// <summary>
    /// Index of the page Awake shows first.
    /// </summary>
    public int homePage;
    /// <summary>
    /// Current page, kept in step with the active entry of Pages by NextPage, PreviousPage and
    /// OpenMenu.
    /// </summary>
    public int pageIndex;

    public GameObject txt_GaragePageTitle;
    public GameObject txt_LevelPageTitle;
    public GameObject txt_FooterDescription_Garage;
    public GameObject txt_FooterDescription_Level;

    public GameObject loadingScreen;

    public  GameObject levelSelect;

    public AudioClip nextPageSFX;

    public AudioClip changeCarSFX;

    public AudioClip successSFX;

    public GameObject GarageArrows;

    public GameObject LockImage;

    public Text txt_CurrentCoin;

    //car change
    public int carIndex;
    public Transform carInstantiatePosition;
    public GameObject PreviousPageButton;
    public GameObject nextButton;
    public GameObject playButton;

    public Sprite[] LevelButtonSprites;

    //Settings
    public Text speedText;
    public Button ControlSettingsButton;
    /// <summary>
    /// 0, 1 or 2, cycled by ChangeControlSettings and stored under ControlSettingsIcon.
    /// </summary>
    public int ControlType;
    public Sprite[] ControlSettingsIcons = new Sprite[4];

    public Button AudioSettingsButton;
    /// <summary>
    /// 0 to 5, stored under AudioSettingsIcon and applied by UpdateAudioSettingsIcon.
    /// </summary>
    public int AudioType;
    public Sprite[] AudioSettingsIcons = new Sprite[6];

    public Button LanguageSettingsButton;
    /// <summary>
    /// 0 or 1, toggled by ChangeLanguageSettings; it picks the language button icon.
    /// </summary>
    public int LanguageType;
    public Sprite[] LanguageSettingsIcons = new Sprite[2];

    //SoundFX

    public AudioClip[] playSFX = new AudioClip[10];
    //0 audioOpen
    //1 audioClose

    //Coin

	public Text txt_TotalCoinBar;
	public Text txt_TotalCoinSuccess;
	public Text txt_EarnedCoin;

    /// <summary>
    /// Total shown during the success coin count; it starts below the stored coins and rises by one
    /// each tick.
    /// </summary>
    public int TotalCoin;
    /// <summary>
    /// Time.time at which Update may run the next coin tick.
    /// </summary>
    public float nextCoinAnim;
    /// <summary>
    /// Seconds between coin ticks.
    /// </summary>
    public float CoinAnimFreq = 2.0f;
    /// <summary>
    /// Coins still to count; when it reaches 0 the success buttons come back.
    /// </summary>
    public int coinAnimLoop;

    public bool success;
    /// <summary>
    /// Gates the coin ticks in Update; set after WaitForSecond's delay and cleared by
    /// CloseSuccessScreen.
    /// </summary>
    public bool coinAnim;

    public float LastFrame = 0.0F;
public float deltaTime = 0.0f;


    public GameObject TutorialScreen;
    public Button TutorialNextButton;
    public Sprite[] WorkerModes = new Sprite[6];
    public Image WorkerImage;
    public Text TutorialDescription;
    public GameObject TutDescriptionImage;
    public Sprite[] TutIcons = new Sprite[5];

    /// <summary>
    /// Tutorial page shown; NextTutorialPage increments it before choosing content.
    /// </summary>
    public int TutorialPageIndex;

    public GameObject txt_parkingTime;

    /// <summary>
    /// Time.time of the next parking countdown step; 0 makes the first step run on the next Update.
    /// </summary>
    public float nextCalculation;
    public bool parking;
    /// <summary>
    /// Seconds left in the parking countdown, shown as the Parking text.
    /// </summary>
    public int lastParkingTime;


    public GameObject successScreenNextButton;
    public GameObject successScreenRetryButton;
    public GameObject successScreenMenuButton;

    /// <summary>
    /// Mirrors whether MenuUI is active, as of the last CheckMenuFlag call.
    /// </summary>
    public bool menuFlag;

    public GameObject failScreenTimeIcon;
    public GameObject failScreenCrashIcon;

    public GameObject resumeScreen;

    public GameObject FailScreenMenuButton;
    public GameObject FailScreenRetryButton;

    /// <summary>
    /// Set by OpenFailScreen on both time and crash fails.
    /// </summary>
    public bool crash;

    public GameObject RateUsScreen;

    void Awake()
    {
        if (MM != null)
        {
            Destroy(MM);
        }

        else
        {
            MM = this;
        }

         // Hides every page and the success menu so only the home page below ends up visible.
         CloseAllWindows();

        GameHUD.SetActive(false);
        
        Pages[ homePage ].SetActive ( true  );
        
        // pageIndex is set to 0 whatever homePage is, and PageUpdate sets buttons and titles for
        // that index.
        pageIndex = 0;

        PageUpdate();

        // Silences game sounds while the menu is up.
        GameManagerObject.SendMessage("StopAllSounds");

        carIndex = 0;

        FooterDescriptionCheck();
        
    }

    void Start()
    {
        // The player camera stays off while the menu shows; OpenMenu turns it off again on return.
        GameManager.GM.PlayerCamera.SetActive(false);

        txt_CurrentCoin.text = PlayerPrefs.GetInt("playerCoin").ToString();

        // Sized to the number of level buttons under levelSelectPage.
        LevelButtonSprites = new Sprite[levelSelectPage.childCount];
        UpdateLevelSprites();

        // A missing key reads as 0, so on first launch control type 0 and audio type 0 are applied
        // by the update calls below.
        ControlType = PlayerPrefs.GetInt("ControlSettingsIcon");
        AudioType = PlayerPrefs.GetInt("AudioSettingsIcon");

        UpdateControlSettingsIcon();
        UpdateAudioSettingsIcon();

        UpdateCoinText();

        GarageArrows.SetActive(true);

        // The Car1 flag is written as 1 on every start, whatever was stored.
        PlayerPrefs.SetInt("Car1" , 1);

        PreviousPageButton.SetActive(false);

        UpdateCurrentCoinText();

        // Making rbRomork kinematic keeps physics from moving it while the menu is open; OpenMenu
        // does the same.
        GameManager.GM.rbRomork.isKinematic = true;
    }



    public void OpenTimeFail()
    {
        // Cars stop before the fail screen opens so nothing keeps driving behind it.
        GameManager.GM.FreezeCars();

        txt_FailScreenDescription.text = "TIME IS OVER!";
        failScreenTimeIcon.SetActive(true);
        failScreenCrashIcon.SetActive(false);
        // Pauses the game; CloseFailScreen or OpenMenu set timeScale back to 1. The crash path
        // leaves timeScale as it was.
        Time.timeScale = 0;

        OpenFailScreen();
    }

    public void OpenCrashFail()
    {
        GameManager.GM.FreezeCars();

        txt_FailScreenDescription.text = "CRASH!";
        failScreenCrashIcon.SetActive(true);
        failScreenTimeIcon.SetActive(false);

        // Menu and Retry stay hidden until WaitForAds shows them again.
        FailScreenMenuButton.SetActive(false);
        FailScreenRetryButton.SetActive(false);

        OpenFailScreen();
        
    }

    IEnumerator WaitForAds()
    {
        // Above 60 on adTimer, waits 2 seconds before the ad, in real time, so a time fail's
        // timeScale 0 does not hold it back.
        if(GameManager.GM.adTimer > 60)
        {
            yield return new WaitForSecondsRealtime(2.0f);
            GameManager.GM.OpenGoogleAds ();
            FailScreenMenuButton.SetActive(true);
            FailScreenRetryButton.SetActive(true);
        }

        else
        {  
             // At 60 or below, AdMatrisObject gets a Processing message and the buttons return at
             // once, during the StartCoroutine call itself.
             AdMatrisObject.SendMessage("Processing");
             FailScreenMenuButton.SetActive(true);
             FailScreenRetryButton.SetActive(true);
        }

        
    }


    public void OpenFailScreen()
    {
        crash = true;
        // Started by name; it decides between the ad path and the immediate path from adTimer.
        StartCoroutine("WaitForAds");
        failScreen.SetActive(true);
        
        GameManagerObject.SendMessage("StopAllSounds");
    }


    public void OpenTimeOutScreen()
    {
        // Under 50 stored coins the buy button shows its transparent form; e.g. 49 coins gives
        // transparent and 50 gives default.
        if(PlayerPrefs.GetInt ("playerCoin") < 50)
        {
            buyExtraTimeTransparent.SetActive(true);
            buyExtraTimeDefault.SetActive(false);
        } 

        else
        {
            buyExtraTimeDefault.SetActive(true);
            buyExtraTimeTransparent.SetActive(false);
        }

        timeOutScreen.SetActive(true);
        GameManager.GM.StopAllSounds();
        // Pauses until CloseTimeOutScreen or OpenMenu restores timeScale 1.
        Time.timeScale = 0;

    }

    public void CloseTimeOutScreen()
    {
        timeOutScreen.SetActive(false);
        GameManager.GM.PlayAllSounds();
        Time.timeScale = 1;
    }


    public void CloseFailScreen()
    {
        failScreen.SetActive(false);
        // Undoes the pause OpenTimeFail sets.
        Time.timeScale = 1;
    }

      public GameObject AdMatrisObject;


    /// <summary>
    /// Five sprites, so every stored LevelStatus value has to be 0 to 4 to index this array.
    /// </summary>
    public Sprite[] LevelStatusSprites = new Sprite[5];
    /// <summary>
    /// Refreshes each level button's sprite from its stored status, then scrolls the level strip to
    /// the last level's band.
    /// </summary>
    public void UpdateLevelSprites()
    {
         
        // Starts at child 1, so child 0 keeps its sprite; child f shows LevelStatusSprites at the
        // stored LevelStatus f, and a missing key reads as 0.
        for(int f = 1 ; f <levelSelectPage.childCount ; f++)
        {
            levelSelectPage.GetChild( f ).gameObject.GetComponent<Image>().sprite =  LevelStatusSprites [ PlayerPrefs.GetInt("LevelStatus" + f ) ];

           
        }

        lastLevel = PlayerPrefs.GetInt ("LastLevel");

        // Each band of ten levels moves both edges left by about 2040 units, keeping the width at
        // 11820; e.g. LastLevel 25 gives -4070 to 7730. Values outside 0 to 59 leave the offsets
        // unchanged.
        if(lastLevel >= 0 && lastLevel <= 9)
        {
            levels.offsetMin = new Vector2(0f, levels.offsetMin.y);
            levels.offsetMax = new Vector2(11820f, levels.offsetMax.y);
        }

        if(lastLevel >= 10 && lastLevel <= 19)
        {
            levels.offsetMin = new Vector2(-2030f, levels.offsetMin.y);
            levels.offsetMax = new Vector2(9790f, levels.offsetMax.y);
        }

        if(lastLevel >= 20 && lastLevel <= 29)
        {
            levels.offsetMin = new Vector2(-4070f, levels.offsetMin.y);
            levels.offsetMax = new Vector2(7730f, levels.offsetMax.y);
        }

        if(lastLevel >= 30 && lastLevel <= 39)
        {
            levels.offsetMin = new Vector2(-6110f, levels.offsetMin.y);
            levels.offsetMax = new Vector2(5710f, levels.offsetMax.y);
        }

        if(lastLevel >= 40 && lastLevel <= 49)
        {
            levels.offsetMin = new Vector2(-8150f, levels.offsetMin.y);
            levels.offsetMax = new Vector2(3670f, levels.offsetMax.y);
        }

        if(lastLevel >= 50 && lastLevel <= 59)
        {
            levels.offsetMin = new Vector2(-10190f, levels.offsetMin.y);
            levels.offsetMax = new Vector2(1630f, levels.offsetMax.y);

        }


    }

    /// <summary>
    /// Starts the last stored level; a missing LastLevel key gives level 0.
    /// </summary>
    public void PlayButton()
    {
        lastLevel = PlayerPrefs.GetInt("LastLevel");

        GameManager.GM.LevelID = PlayerPrefs.GetInt("LastLevel");
        GameManager.GM.LoadLevel();
    }

    public void CloseSuccessScreenButtons()
    {
        successScreenNextButton.SetActive(false);
        successScreenRetryButton.SetActive(false);
        successScreenMenuButton.SetActive(false);

        // Clears the Next button's Start flag so its animation can play again when
        // OpenSuccessScreenButtons sets it.
        successScreenNextButton.GetComponent<Animator>().SetBool("Start", false);
    }

    public void OpenSuccessScreenButtons()
    {
        successScreenNextButton.SetActive(true);
        successScreenMenuButton.SetActive(true);
        successScreenRetryButton.SetActive(true);

        successScreenNextButton.GetComponent<Animator>().SetBool("Start", true);

        // Sound 7 marks the buttons' return.
        PlaySFX(7);
    }

    public void OpenSuccessScreen()
    {
        // A success that arrives while the fail screen is open is ignored.
        if(!failScreen.activeSelf)
        {
            // Asks for a rating once LevelStatus5 is nonzero, unless Rated or DontAsk is 1;
            // OpenRateUsScreen sets timeScale 0, which also holds back the scaled wait in
            // WaitForSecond and the coin ticks.
            if(PlayerPrefs.GetInt("LevelStatus" + 5) != 0 && PlayerPrefs.GetInt("DontAsk") != 1 && PlayerPrefs.GetInt("Rated") != 1)
            {
                OpenRateUsScreen();
            }

            PlaySFX(2);

            GameManager.GM.OpenGoogleAdsWithoutTimer();

            successMenu.SetActive(true);
            GameManagerObject.SendMessage("StopAllSounds");
            GameManager.GM.FreezeCars();
            GameManagerObject.SendMessage("SaveLevelStatus");

            // The buttons stay hidden until the coin count finishes.
            CloseSuccessScreenButtons();

            success = true;

            txt_EarnedCoin.text = " ";

            // After its two-second delay the coin count starts, or the buttons show if nothing was
            // earned.
            StartCoroutine("WaitForSecond");

            lastLevelFound = false;


            txt_LevelIDSuccessful.text =  "LEVEL"+" " + GameManager.GM.LevelID + " " + "SUCCESSFUL";


            // tempLevelStatus 1 to 3 sets how many stars show; any other value leaves the stars as
            // they were.
            if(GameManager.GM.tempLevelStatus == 3)
            {
                Stars [ 0 ].SetActive ( true  );
                Stars [ 1 ].SetActive ( true  );
                Stars [ 2 ].SetActive ( true  );
            }
            if(GameManager.GM.tempLevelStatus == 2)
            {
                Stars [ 0 ].SetActive ( true  );
                Stars [ 1 ].SetActive ( true  );
                Stars [ 2 ].SetActive ( false  );
            }
           
            if(GameManager.GM.tempLevelStatus == 1)
            {
                Stars [ 0 ].SetActive ( true  );
                Stars [ 1 ].SetActive ( false  );
                Stars [ 2 ].SetActive ( false  );
            }
                   
            
            // Sets the starting total that the coin count climbs from.
            UpdateCoinAnimation();


        }
    }

    public void CloseSuccessScreen()
    {
        successMenu.SetActive(false);
        Time.timeScale = 1;
        success = false;
        // Clearing coinAnim stops Update's ticks even with coins left to count.
        coinAnim = false;
    }

    /// <summary>
    /// Plays on this object's one AudioSource, cutting off any clip it was playing. Indices used
    /// here besides open, close and coin: 2 success, 5 and 6 tutorial, 7 success buttons, 8 setting
    /// changed, 9 no further page.
    /// </summary>
    public void PlaySFX(int soundIndex)
    {
         AudioSource src = GetComponent<AudioSource>();
            src.clip = playSFX[soundIndex]; 
            src.Play();
        
    }

    public void OpenSettingsPage()
    {
        // Works as a toggle: an open page goes through CloseSettingsPage.
        if (SettingsPage.activeSelf)
        {
            CloseSettingsPage();

        }
        else
        {

            SettingsPage.SetActive (true);
        }
        PlaySFX(0);
    }

    public void CloseSettingsPage()
    {
        SettingsPage.SetActive (false);
        PlaySFX(1);
    }

    //Settings
    public  void ChangeControlSettings()
    {

        // Cycles 0, 1, 2, 0; e.g. 2 becomes 0.
        if (ControlType < 2)
        {
            ControlType = ControlType + 1;
        }

        else
        {
            ControlType = 0;
        }

        UpdateControlSettingsIcon ();
    }
    
    public  void UpdateControlSettingsIcon()
    {
       

        // The click plays only while the page is open, so calls from Start, NextPage and car
        // changes stay silent otherwise.
        if (SettingsPage.activeSelf)
        {
            PlaySFX(8);
        }

        ControlSettingsButton.image.overrideSprite = ControlSettingsIcons[ControlType];

		// Each control type maps to a message name on the current car: 0 sends Type2, 1 sends
		// Type1, 2 sends Type3.
		if(ControlType == 0)
		{
			GameManager.GM.CurrentCar.SendMessage("Type2");
		}

		if(ControlType == 1)
		{
			GameManager.GM.CurrentCar.SendMessage("Type1");
		}

        if(ControlType == 2)
        {
            GameManager.GM.CurrentCar.SendMessage("Type3");
        }

        


        // Saved on every call, so Start restores the choice.
        PlayerPrefs.SetInt("ControlSettingsIcon", ControlType);
    }

    public  void ChangeAudioSettings()
    {
        // Cycles 0 through 5, covering volume in steps of 0.2 from 0 to 1, with an icon for each.
        if (AudioType < 5)
        {
            AudioType = AudioType + 1;
        }

        else
        {
            AudioType = 0;
        }

        UpdateAudioSettingsIcon();
    }

    public  void UpdateAudioSettingsIcon()
    {
        

        if (SettingsPage.activeSelf)
        {
            PlaySFX(8);
        }

        // AudioListener.volume is global, so this level applies to every sound in the game.
        AudioSettingsButton.image.overrideSprite = AudioSettingsIcons[AudioType];

        if(AudioType == 0)
        {
            AudioListener.volume = 0f;
        }

        if(AudioType == 1)
        {
            AudioListener.volume = 0.2f;
        }

        if(AudioType == 2)
        {
            AudioListener.volume = 0.4f;
        }

        if(AudioType == 3)
        {
            AudioListener.volume = 0.6f;
        }

        if(AudioType == 4)
        {
            AudioListener.volume = 0.8f;
        }

        if(AudioType == 5)
        {
            AudioListener.volume = 1f;
        }

        // Saved on every call, so Start restores the level.
        PlayerPrefs.SetInt("AudioSettingsIcon", AudioType);
    }

    public void ChangeLanguageSettings()
    {
        // Toggles between 0 and 1.
        if (LanguageType < 1)
        {
            LanguageType = LanguageType + 1;
        }

        else
        {
            LanguageType = 0;
        }

        UpdateLanguageSettingsIcon();
    }

    public void UpdateLanguageSettingsIcon()
    {
        LanguageSettingsButton.image.overrideSprite = LanguageSettingsIcons[LanguageType];

        //english
        if (LanguageType == 0)
        {
        }
            
        //turkish
        if (LanguageType == 1)
        {
        }
    }

    public void DefaultSettings()
    {
        // Control type 1, full volume and language 0; the control and audio update calls below
        // also save their values.
        ControlType = 1;
        AudioType = 5;
        LanguageType = 0;

        UpdateControlSettingsIcon();
        UpdateAudioSettingsIcon();
        UpdateLanguageSettingsIcon();
    }

    public void UpdateCurrentCoinText()
    {
        txt_CurrentCoin.text = PlayerPrefs.GetInt("playerCoin").ToString();
    }

    public void OpenMenu()
    {
        GameManager.GM.PlayerCamera.SetActive(false);

        UpdateCurrentCoinText();

        // Threshold is 60 or more here, while WaitForAds needs above 60.
        if(GameManager.GM.adTimer >= 60)
        {
            GameManager.GM.OpenGoogleAds();
        }
        
        GameManager.GM.googleAnalytics.LogScreen("Menu Screen");

        // Clears the static fail flag on CarCollider before the next run.
        CarCollider.fail = false;

        // The hook is hidden and the connection ended so no connection carries into the next
        // level.
        RemorkConnection.RConnection.RemorkHook.SetActive(false);
        RemorkConnection.RConnection.TerminateRemorkConnection();


        // Rebuilds the level buttons from PlayerPrefs so results of the last run show.
        UpdateLevelSprites();
        // Both close calls set timeScale back to 1, undoing any pause from a fail or time-out.
        CloseTimeOutScreen();
        CloseFailScreen();
        GameManagerObject.SendMessage("CloseInGameMenu");
        CloseTimeOutScreen();
        GameManagerObject.SendMessage("StopAllSounds");
        GameManagerObject.SendMessage("FreezeCars");
        GameHUD.SetActive(false);
        MenuUI.SetActive(true);
        CloseAllWindows();
        // Back to the garage page: CloseAllWindows hid every page, OpenPage(0) shows the garage,
        // and PageUpdate sets its buttons and titles.
        pageIndex = 0;
        OpenPage(0);
        PageUpdate();
        // Other scripts read inGame to tell menu from gameplay.
        GameManager.GM.inGame = false;

        GameManager.GM.rbRomork.isKinematic = true;
    }

    public void OpenLoadingScreen()
    {
        // Hides the pages and the success menu before the HUD takes over.
        CloseAllWindows();
        ActivateHUDWithDelay();
    }

    /// <summary>
    /// Hides the menu UI, asks GameManagerObject to activate its HUD and shows GameHUD, all within
    /// the same call.
    /// </summary>
    void ActivateHUDWithDelay()
    {
        // activating the game hud 
      
        MenuUI.SetActive(false);
        GameManagerObject.SendMessage("ActivateHUD");
        GameHUD.SetActive(true);

    }

    public void ParkingTimeAnimation()
    {
        // Countdown starts at 3; with nextCalculation at 0 the first Update step runs at once,
        // showing 2, then 1 a second later, then reaching 0 and opening success about two seconds
        // after the start.
        lastParkingTime = 3;

        txt_parkingTime.SetActive(true);
        txt_parkingTime.GetComponent<Animator>().SetBool("Start", true);

        nextCalculation = 0;
        parking = true;

       
    }

    public void StopParking()
    {
        // Resets the count and turns it off, so Update runs no more steps.
        lastParkingTime = 3;

        txt_parkingTime.GetComponent<Animator>().SetBool("Start", false);

        txt_parkingTime.SetActive(false);

        nextCalculation = 0;
        parking = false;
    }

    /// <summary>
    /// Records in menuFlag whether the menu UI is currently active.
    /// </summary>
    public void CheckMenuFlag()
    {
        if(MenuUI.activeSelf)
        {
            menuFlag = true;
        }

        else
        {
            menuFlag = false;
        }
    }

    void Update()
    {
        // Pressing T sets Car2 to 0 and playerCoin to 550, refreshes the coin text and shows the
        // lock image.
        if(Input.GetKeyDown(KeyCode.T))
        {
            PlayerPrefs.SetInt("Car2" , 0);
            PlayerPrefs.SetInt("playerCoin" , 550);
            TotalCoin = PlayerPrefs.GetInt ("playerCoin");
            UpdateCurrentCoinText();
            LockImage.SetActive(true);
        }

        // Ticks every CoinAnimFreq seconds of Time.time, which is scaled, so they halt while
        // timeScale is 0.
        if ( Time.time > nextCoinAnim && coinAnimLoop > 0 && coinAnim == true )
        {
            nextCoinAnim = Time.time + CoinAnimFreq;

            CoinAnim();
        }

            
            // One countdown step per calculateFreq seconds while parking; falling below 1 opens
            // success first, then StopParking resets the count so it can't fire again.
            if(Time.time > nextCalculation  && parking == true)
            {
                nextCalculation = Time.time+calculateFreq;

                lastParkingTime = lastParkingTime-1;

                txt_parkingTime.GetComponent<Text>().text = "Parking... "+lastParkingTime.ToString();

                if(lastParkingTime <1)
                {
                    OpenSuccessScreen();
                    StopParking();
                }
            }
        
    }
    
    IEnumerator WaitForSecond()
    {
        // The 2-second delay is in scaled time; the first coin tick follows it directly, or the
        // buttons where no coins were earned.
        yield return new WaitForSeconds(2.0f);

        // From here Update keeps ticking until coinAnimLoop reaches 0.
        coinAnim = true;
        if(coinAnimLoop > 0)
        {
            CoinAnim();
        }
        else
        {
            OpenSuccessScreenButtons();
        }
    }

    /// <summary>
    /// Seconds between parking countdown steps.
    /// </summary>
    private float calculateFreq = 1.0f;

    /// <summary>
    /// Each tick moves one coin from the earned count into the total; e.g. 3 earned on 100 shows
    /// 101 with +2, 102 with +1, then 103 with the earned text cleared.
    /// </summary>
    void CoinAnim()
    {
        TotalCoin++;
        coinAnimLoop--;

        txt_TotalCoinBar.text = TotalCoin.ToString();
        txt_TotalCoinSuccess.text = TotalCoin.ToString();

        txt_EarnedCoin.text = "+ "+coinAnimLoop.ToString();

        PlaySFX(4);//coin sound

        // The buttons return only when the count reaches 0.
        if(coinAnimLoop <= 0)
        {
            txt_EarnedCoin.text = string.Empty;

            OpenSuccessScreenButtons();
        }
    }

    /// <summary>
    /// Shows the stored total minus this level's EarnedCoin, so the count ends on the stored
    /// playerCoin; e.g. stored 120 and earned 20 start at 100 and take 20 ticks.
    /// </summary>
    public void UpdateCoinAnimation()
    {
        TotalCoin = PlayerPrefs.GetInt ("playerCoin");
        coinAnimLoop = GameManager.GM.EarnedCoin;
        TotalCoin = TotalCoin - coinAnimLoop;

        txt_TotalCoinBar.text =  TotalCoin.ToString();
        txt_TotalCoinSuccess.text = TotalCoin.ToString();
    }

    /// <summary>
    /// Updates only the coin bar; the success screen's total is set by UpdateCoinAnimation and
    /// CoinAnim.
    /// </summary>
    public void UpdateCoinText()
    {
        TotalCoin = PlayerPrefs.GetInt ("playerCoin");

        txt_TotalCoinBar.text =  TotalCoin.ToString();
    }


    public void OpenPage(int pageNumber)
    {
        // Shows the page without hiding others or changing pageIndex; callers handle both.
        Pages[pageNumber].SetActive(true);
    }

    public void NextPage()
    {
        AudioSource src= GetComponent<AudioSource> ();
        // Moves forward only while a later page exists; with two pages that is only from 0 to 1,
        // otherwise sound 9 plays and nothing changes.
        if( pageIndex >= 0 && pageIndex < Pages.Length - 1)
        {
            src.clip = nextPageSFX; 
            src.Play();
            CloseAllWindows();
            pageIndex = pageIndex+1;
            Pages [pageIndex].SetActive (true);
            PageUpdate();
            // Re-sends the control type to the current car, and plays the settings click if
            // settings are open.
            UpdateControlSettingsIcon();
            
        }
        else
        {
            PlaySFX(9);
        }

        // The back button is hidden on the first page only.
        if(pageIndex == 0)
        {
            PreviousPageButton.SetActive(false);
        }
        else
        {
            PreviousPageButton.SetActive(true);
        }
    }







    /// <summary>
    /// Waits 5 seconds of scaled time, then checks again that level 0 is being played with no menu
    /// or fail screen before opening the tutorial.
    /// </summary>
    IEnumerator WaitForAWhileThenOpenTutorial()
    {
        yield return new WaitForSeconds(5.0f);

        if(GameManager.GM.LevelID == 0 && MenuUI.activeSelf == false && failScreen.activeSelf == false)
        {
            OpenTutorialScreen();
        }
    }

    public void OpenTutorial()
    {
        StartCoroutine("WaitForAWhileThenOpenTutorial");

    }
     

    public void OpenTutorialScreen()
    {
        // Only on level 0 while playing with no fail screen showing.
        if(GameManager.GM.LevelID == 0 && MenuUI.activeSelf == false && failScreen.activeSelf == false)
        {
            PlaySFX(5);
            TutorialScreen.SetActive(true);
            TutorialScreen.GetComponentInChildren<Animator>().SetBool("Start", true);
            // The index starts at 1, so the first NextTutorialPage call shows page 2's content.
            TutorialPageIndex = 1;

            GameManager.GM.StopAllSounds();
            // A kinematic rbCar holds the car still until CloseTutorialPage releases it.
            GameManager.GM.rbCar.isKinematic = true;
        }

        
    }

    public void CloseTutorialPage()
    {
        TutorialScreen.SetActive(false);
        GameManager.GM.PlayAllSounds();
        GameManager.GM.rbCar.isKinematic = false;
    }

    public void NextTutorialPage()
    {
        // Increments first, then shows text, icon and worker sprite for pages 1 to 4; past 4 the
        // tutorial closes.
        TutorialPageIndex = TutorialPageIndex +1;

        if(TutorialPageIndex == 1)
        {
            PlaySFX(6);

            TutDescriptionImage.SetActive(true);
            TutDescriptionImage.GetComponent<Image>().overrideSprite = TutIcons[0];
            TutorialDescription.text = "FIND THE ROMORK";

            WorkerImage.sprite = WorkerModes[1];

        }

        if(TutorialPageIndex == 2)
        {
            PlaySFX(6);
            TutDescriptionImage.GetComponent<Image>().overrideSprite = TutIcons[1];
            TutorialDescription.text = "ATTACH IT TO YOUR TRACTOR";
            WorkerImage.sprite = WorkerModes[0];
           
        }

        if(TutorialPageIndex == 3)
        {
            PlaySFX(6);

            TutDescriptionImage.GetComponent<Image>().overrideSprite = TutIcons[2];
            TutorialDescription.text = "FIND THE PARKING SPOT";
            WorkerImage.sprite = WorkerModes[0];
        }

        if(TutorialPageIndex == 4)
        {
            PlaySFX(6);

            TutDescriptionImage.GetComponent<Image>().overrideSprite = TutIcons[3];
            TutorialDescription.text = "PARK THE ROMORK";
            WorkerImage.sprite = WorkerModes[0];
        }

        if(TutorialPageIndex > 4)
        {
            CloseTutorialPage();
        }
    }



    public void UpdateLevelInfo()
    {
        // Turning the object off and on before setting Start lets its animation play again for
        // each level.
        LevelInfoAnimation.SetActive(false);
        txt_LevelInfo.text = "LEVEL" + " "  + GameManager.GM.LevelID.ToString();
        LevelInfoAnimation.SetActive(true);
        LevelInfoAnimation.GetComponent<Animator>().SetBool("Start", true);
    }



    IEnumerator StartCoinAnimation()
    {
        // Waits for the end of the frame before setting the Animator flag.
        yield return new WaitForEndOfFrame();
        CoinAnimation.GetComponent<Animator>().SetBool("Start", true);

        yield return null;
    }

    IEnumerator StopCoinAnimation()
    {
        yield return new WaitForEndOfFrame();
        CoinAnimation.GetComponent<Animator>().SetBool("Start", false);

        yield return null;
    }




    /// <summary>
    /// Only pageIndex 0 and 1 change anything: 0 shows garage arrows, Next and garage texts, and 1
    /// shows Play and level texts.
    /// </summary>
    public void PageUpdate()
    {
        

        if(pageIndex == 0)
        {
            GarageArrows.SetActive(true);
            nextButton.SetActive(true);
            playButton.SetActive(false);
            txt_GaragePageTitle.SetActive(true);
            txt_FooterDescription_Garage.SetActive(true);
            txt_LevelPageTitle.SetActive(false);
            txt_FooterDescription_Level.SetActive(false);


        }

        if(pageIndex == 1)
        {
             GarageArrows.SetActive(false);
            nextButton.SetActive(false);
            playButton.SetActive(true);
            txt_GaragePageTitle.SetActive(false);
            txt_FooterDescription_Garage.SetActive(false);
            txt_LevelPageTitle.SetActive(true);
            txt_FooterDescription_Level.SetActive(true);
        }
    }

    public void PreviousPage()
    {
        AudioSource src= GetComponent<AudioSource> ();
            // The page sound plays even on the first page, where the index stays at 0.
            src.clip = nextPageSFX; 
            src.Play();

        if( pageIndex > 0 && pageIndex <= Pages.Length - 1)
        {
            CloseAllWindows();
            pageIndex = pageIndex -1;
            Pages [pageIndex].SetActive (true);
            
        }

        PageUpdate();

        if(pageIndex == 0)
        {
            PreviousPageButton.SetActive(false);
        }
        else
        {
            PreviousPageButton.SetActive(true);
        }
    }

    /// <summary>
    /// Hides every page and the success menu; callers then activate the one page they need.
    /// </summary>
    void CloseAllWindows()
    {
        for(int i = 0 ; i < Pages.Length ; i++)
        {
            Pages[i].SetActive(false);
        }

        
        successMenu.SetActive (false  );

        
    }

    public void NextCar()
    {
        PlaySoundFX ();

        DisableAllGarageCarModels();

        carIndex = carIndex + 1;

        // Wraps past the last model; with two models, index 1 goes to 0.
        if(carIndex > GarageCarModels.Length - 1)
        {
            carIndex = 0;
        }

        GarageCarModels[carIndex].transform.position = carInstantiatePosition.position;
       
        GarageCarModels[carIndex].SetActive(true);
       
        // CurrentCarUpdate runs before UpdateControlSettingsIcon so the control message reaches
        // the newly shown car.
        GameManager.GM.CurrentCarUpdate ();

        UpdateControlSettingsIcon();
        FooterDescriptionCheck();

    }

    public void PreviousCar()
    {
        PlaySoundFX ();
      
        DisableAllGarageCarModels();

        carIndex = carIndex - 1;

        // Wraps below 0 to the last model; with two models, index 0 goes to 1.
        if(carIndex < 0)
        {
            carIndex = GarageCarModels.Length - 1;
        }

        GarageCarModels[carIndex].transform.position = carInstantiatePosition.position;

        GarageCarModels[carIndex].SetActive(true);
       
        GameManager.GM.CurrentCarUpdate ();
        UpdateControlSettingsIcon();
        FooterDescriptionCheck();

    }

    /// <summary>
    /// Only indices 0 and 1 have a description; other indices keep the previous text.
    /// </summary>
    public void FooterDescriptionCheck()
    {
        if(carIndex == 0)
        {
            txt_FooterDescription_Garage.GetComponent<Text>().text = "Massey Ferguson 240 - Motor : 50hp - Max Speed : 60km/h - Max Torque : 180 Nm - 1200 d/dak";

        }

        if(carIndex == 1)
        {
            txt_FooterDescription_Garage.GetComponent<Text>().text = "Case IH Magnum 215 - Motor : 150hp - Max Speed : 120km/h - Max Torque : 240 Nm - 1200 d/dak";
        }



    }

    void DisableAllGarageCarModels()
    {
        // Leaves every model inactive; the callers then activate the one at carIndex.
        for(int i = 0 ; i < GarageCarModels.Length ; i++)
        {
            GarageCarModels[i].SetActive(false);
        }
    }

    /// <summary>
    /// Plays the car change clip on the shared AudioSource, cutting off any other menu sound.
    /// </summary>
    void PlaySoundFX()
    {
        AudioSource src= GetComponent<AudioSource> ();
            src.clip = changeCarSFX; 
            src.Play();
        
    }

    

    /// <summary>
    /// Opens the game's store listing through a market URL.
    /// </summary>
    public void RateUsButton()
    {
        Application.OpenURL("market://details?id=com.DalveniaGames.TractorSim");
    }

    public void OpenRateUsScreen()
    {
        RateUsScreen.SetActive(true);
        // Pauses the game until one of the prompt's choices closes it.
        Time.timeScale = 0;
    }

    public void CloseRateUsScreen()
    {
        RateUsScreen.SetActive(false);
        Time.timeScale = 1;
    }

    public void RateUsPopUp()
    {
        Application.OpenURL("market://details?id=com.DalveniaGames.TractorSim");
        CloseRateUsScreen();
        // Rated set to 1 keeps OpenSuccessScreen from asking again.
        PlayerPrefs.SetInt("Rated", 1);
        
    }

    public void DontAskAgain()
    {
        CloseRateUsScreen();
        // DontAsk set to 1 keeps OpenSuccessScreen from asking again.
        PlayerPrefs.SetInt("DontAsk", 1);
    }

    public void MaybeLater()
    {
        // Sets neither Rated nor DontAsk, so the prompt returns at the next success.
        CloseRateUsScreen();
        PlayerPrefs.SetInt("MaybeLater", 1);
    }

    public void OpenResumeScreen()
    {
        resumeScreen.SetActive(true);
    }

    public void CloseResumeScreen()
    {
        resumeScreen.SetActive(false);
    }
}
