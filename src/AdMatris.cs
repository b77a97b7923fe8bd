/*
 * Downloads a JSON list of links when the scene starts and keeps each entry's id, title, image,
 * link and ads values in parallel lists. If the entry at position GameID has an ads value other
 * than "N", that value is parsed into a list of entry indices and ads are switched on. Each
 * release of the Space key then picks the next index, downloads that entry's image, shows the
 * panel and puts the image on the button. OpenGamePage opens the link of the last picked entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class JSONRead
{
    public string title;
    public ArrayList gameID;
    public ArrayList gameTitle;
    public ArrayList imageLink;
    public ArrayList gameLink;
    public ArrayList ads;
}

public class AdMatris : MonoBehaviour
{
    public bool AdvertiseActive = false;
    public int GameID = 0;
    public int ProcessCounter;
    public string adsString;
    public string[] adsToShowString;
    public int[] adsToShowInt;
    public string currentImageURL;
    public string currentAppURL;
    public GameObject AdvertiseButton;
    public GameObject AdvertiseGUI;
    public ArrayList data_gameID;
    public ArrayList data_gameTitle;
    public ArrayList data_imageLink;
    public ArrayList data_gameLink;
    public ArrayList data_ads;
    /// <summary>
    /// Only commas separate the indices in an ads value.
    /// </summary>
    char[] sChar = new char[] { ',' };


    IEnumerator Start()
    {
        AdvertiseGUI.SetActive(false);

        string url = "http://ads.example/ad/AdMatris.json";
        WWW www = new WWW(url);

        yield return www;

        // If the download fails, the lists stay null and AdvertiseActive stays false, so Update
        // never calls Processing.
        if (www.error == null)
        {
            Processjson(www.text);
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }

    /// <summary>
    /// The panel opens only after the image has downloaded without error. The texture goes on this
    /// object's Renderer, and a sprite with a centred pivot at 100 pixels per unit goes on the
    /// button.
    /// </summary>
    IEnumerator LoadImage(string imgURL)
    {
        WWW www = new WWW(imgURL);

        yield return www;

        if (www.error != null)
        {
            Debug.Log("ERROR: " + www.error);
            yield break;
        }

        OpenAdvertiseScreen();

        Renderer renderer = GetComponent<Renderer>();
        renderer.material.mainTexture = www.texture;

        Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f), 100);
        AdvertiseButton.GetComponent<Image>().sprite = sprite;
        
    }

    void Processjson(string jsonString)
    {
        JsonData jsonValue = JsonMapper.ToObject(jsonString);

        JSONRead jsonread = new JSONRead();

        jsonread.title = jsonValue["title"].ToString();

        jsonread.gameID = new ArrayList();
        jsonread.gameTitle = new ArrayList();
        jsonread.imageLink = new ArrayList();
        jsonread.gameLink = new ArrayList();
        jsonread.ads = new ArrayList();

        for (int i = 0; i < jsonValue["Links"].Count; i++)
        {
            jsonread.gameID.Add(jsonValue["Links"][i]["id"].ToString());
            jsonread.gameTitle.Add(jsonValue["Links"][i]["title"].ToString());
            jsonread.imageLink.Add(jsonValue["Links"][i]["image"].ToString());
            jsonread.gameLink.Add(jsonValue["Links"][i]["link"].ToString());
            jsonread.ads.Add(jsonValue["Links"][i]["ads"].ToString());
        }

        data_gameID = jsonread.gameID;
        data_gameTitle = jsonread.gameTitle;
        data_imageLink = jsonread.imageLink;
        data_gameLink = jsonread.gameLink;
        data_ads = jsonread.ads;

        // GameID is a position in the Links array, not an "id" value. For example, with ads values
        // ["1,2","N"] and GameID 1, ads stay off.
        if (GameID >= 0 && GameID < data_ads.Count && data_ads[GameID].ToString() != "N")
        {
            SelectAdvertiseToShow();
            AdvertiseActive = true;
        }
        else
        {
            AdvertiseActive = false;
        }
    }

    /// <summary>
    /// Entries that fail to parse or fall outside either list are dropped. For example, "2,x,0,7"
    /// with five entries gives [2,0] and ProcessCounter 2. An empty result makes Processing only
    /// log.
    /// </summary>
    void SelectAdvertiseToShow()
    {
        adsString = data_ads[GameID].ToString();
        adsToShowString = adsString.Split(sChar);

        List<int> indices = new List<int>();

        for (int i = 0; i < adsToShowString.Length; i++)
        {
            int index;
            if (int.TryParse(adsToShowString[i], out index) && index >= 0 && index < data_imageLink.Count && index < data_gameLink.Count)
            {
                indices.Add(index);
            }
        }

        adsToShowInt = indices.ToArray();

        ProcessCounter = adsToShowInt.Length;
    }

    /// <summary>
    /// Steps backward through adsToShowInt and wraps around. With [2,0], presses pick entry 0, then
    /// entry 2. On the third press the counter hits -1, is reset to 2, and the single recursive
    /// call picks entry 0 again.
    /// </summary>
    void Processing()
    {
        if (adsToShowInt.Length != 0)
        {
            ProcessCounter--;

            if (ProcessCounter >= 0)
            {
                currentImageURL = data_imageLink[adsToShowInt[ProcessCounter]].ToString();
                // The link is set before the image loads, so OpenGamePage uses it even if that
                // download fails.
                currentAppURL = data_gameLink[adsToShowInt[ProcessCounter]].ToString();
                StartCoroutine(LoadImage(currentImageURL));
            }
            else
            {
                ProcessCounter = adsToShowInt.Length;
                Processing();
            }
        }
        else
        {
            Debug.Log("Advertise Not Active in JSON file");
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space) && AdvertiseActive == true)
        {
            Processing();
        }
    }

    public void CloseAdvertiseScreen()
    {
        AdvertiseGUI.SetActive(false);
    }

    public void OpenAdvertiseScreen()
    {
        AdvertiseGUI.SetActive(true);
    }

    public void OpenGamePage()
    {
        Application.OpenURL(currentAppURL);
    }
}
