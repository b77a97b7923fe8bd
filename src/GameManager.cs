/*
 * Shows one tractor and one level object at a time by deactivating the rest, and records in
 * PlayerPrefs the stars, coins and next unlocked level when a level is scored. Awake publishes the
 * instance as GM and selects car 0. MenuManager.MM must exist before LoadLevel or CurrentCarUpdate
 * is called, since both reach it. ActivateHUD unfreezes the car and trailer bodies and starts
 * every car's sounds; FreezeCars makes both kinematic again.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public static GameManager GM;

    public GameObject PlayerCamera;
    public GameObject[] Cars;
    public GameObject CurrentCar;
    public Rigidbody rbCar;
    public Rigidbody rbRomork;
    public GameObject[] Levels;
    public GoogleAnalyticsV3 googleAnalytics;

    public int LevelID;
    public int tempLevelStatus;
    public int EarnedCoin;
    public float adTimer;
    public bool inGame;

    float levelStartTime;

    void Awake()
    {
        GM = this;
        // Needs Cars to hold at least one car, since SelectCar indexes it.
        SelectCar(0);
    }

    void Update()
    {
        // Game time since OpenGoogleAds last zeroed it; OpenGoogleAdsWithoutTimer leaves it
        // counting.
        adTimer += Time.deltaTime;
    }

    public void CurrentCarUpdate()
    {
        SelectCar(MenuManager.MM.carIndex);
    }

    void SelectCar(int index)
    {
        for (int i = 0; i < Cars.Length; i++)
        {
            Cars[i].SetActive(i == index);
        }

        // index must lie in 0..Cars.Length-1; every other car was just deactivated.
        CurrentCar = Cars[index];
        rbCar = CurrentCar.GetComponent<Rigidbody>();
    }

    public void OpenGoogleAds()
    {
        Advertisement.Show();
        adTimer = 0;
    }

    public void OpenGoogleAdsWithoutTimer()
    {
        Advertisement.Show();
    }

    public void GetLevelID(string levelID)
    {
        // int.Parse throws on text that is not a whole number; the result indexes Levels in
        // LoadLevel.
        LevelID = int.Parse(levelID);
        LoadLevel();
    }

    public void LoadLevel()
    {
        for (int i = 0; i < Levels.Length; i++)
        {
            Levels[i].SetActive(i == LevelID);
        }

        ArrowGuide.ParkPosition = Levels[LevelID].transform;
        // Start of the time that SaveLevelStatus scores, in scaled game time.
        levelStartTime = Time.time;

        MenuManager.MM.OpenLoadingScreen();
        MenuManager.MM.UpdateLevelInfo();
        MenuManager.MM.OpenTutorial();
    }

    public void ActivateHUD()
    {
        PlayerCamera.SetActive(true);
        rbCar.isKinematic = false;
        rbRomork.isKinematic = false;
        inGame = true;
        PlayAllSounds();
    }

    public void FreezeCars()
    {
        rbCar.isKinematic = true;
        rbRomork.isKinematic = true;
    }

    public void StopAllSounds()
    {
        foreach (GameObject car in Cars)
        {
            foreach (AudioSource sound in car.GetComponentsInChildren<AudioSource>())
            {
                sound.Stop();
            }
        }
    }

    public void PlayAllSounds()
    {
        foreach (GameObject car in Cars)
        {
            foreach (AudioSource sound in car.GetComponentsInChildren<AudioSource>())
            {
                sound.Play();
            }
        }
    }

    public void CloseInGameMenu()
    {
        MenuManager.MM.inGameMenu.SetActive(false);
    }

    // Stars from the level's time: 60 s or less gives 3, 120 s or less 2, else 1; 10 coins a star.
    public void SaveLevelStatus()
    {
        // E.g. a level finished after 75 s gives 2 stars and 20 coins.
        float levelTime = Time.time - levelStartTime;

        if (levelTime <= 60)
        {
            tempLevelStatus = 3;
        }
        else if (levelTime <= 120)
        {
            tempLevelStatus = 2;
        }
        else
        {
            tempLevelStatus = 1;
        }

        EarnedCoin = tempLevelStatus * 10;

        // Only a better result is stored; an unsaved level reads 0, so the first finish always is.
        if (tempLevelStatus > PlayerPrefs.GetInt("LevelStatus" + LevelID))
        {
            PlayerPrefs.SetInt("LevelStatus" + LevelID, tempLevelStatus);
        }

        PlayerPrefs.SetInt("playerCoin", PlayerPrefs.GetInt("playerCoin") + EarnedCoin);

        // Unlocks the next level only when the latest unlocked one is finished and it is not the
        // last: with 60 levels, finishing 59 leaves LastLevel at 59.
        if (LevelID == PlayerPrefs.GetInt("LastLevel") && LevelID < Levels.Length - 1)
        {
            PlayerPrefs.SetInt("LastLevel", LevelID + 1);
        }
    }
}
