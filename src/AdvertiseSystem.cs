/*
 * Hides the panel, downloads one fixed image, and only if that succeeds shows the panel with the
 * image on this object's Renderer and as a sprite on the panel's Image. The public methods toggle
 * the panel and open a fixed store page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AdvertiseSystem : MonoBehaviour
{
	public GameObject AdvertiseGUI;
	private string url = "http://ads.example/img/ad/Ad_TractorSim.png";
	
	IEnumerator Start()
	{
		AdvertiseGUI.SetActive(false);

		WWW www = new WWW(url);

		yield return www;

		if (www.error != null)
		{
			Debug.Log("ERROR: " + www.error);
			yield break;
		}

		AdvertiseGUI.SetActive(true);

		Renderer renderer = GetComponent<Renderer>();
		renderer.material.mainTexture = www.texture;

		Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f), 100);
		AdvertiseGUI.GetComponent<Image>().sprite = sprite;

	}

	public void CloseAdvertise()
	{
		AdvertiseGUI.SetActive(false);
	}

	public void OpenAdvertise()
	{
		AdvertiseGUI.SetActive(true);
	}

	public void OpenGamePage()
	{
		Application.OpenURL("market://details?id=com.example.game");
    }

}
