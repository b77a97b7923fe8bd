/*
 * Lets a level-select button report its label to the GameManager object. Start finds that object
 * by name, reads the button's child Text as its label, and wires the click event so each click
 * sends that label as a string through the GetLevelID message.
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelIDSend : MonoBehaviour 
{
		
	public GameObject GameManagerObject;
	public GameObject thisButton;
	public string thisButtonText;
	public int thisButtonID;
	public Sprite[] LevelButtonSprites;

	void Start()
	{
		GameManagerObject = GameObject.Find("GameManager");

		thisButton = this.gameObject;
		thisButtonText = this.gameObject.GetComponentInChildren<Text>().text;

		Button thisButtonObject = this.gameObject.GetComponent<Button>();
		thisButtonObject.onClick.AddListener(SendLevelID);
	}



	public void SendLevelID()
	{
		// The label text itself is the level ID, so a button's ID is whatever its child Text
		// shows.
		GameManagerObject.SendMessage ("GetLevelID" , thisButtonText);
	}
}
