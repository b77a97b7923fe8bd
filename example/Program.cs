// The host's part: loads the scene, runs its frames and reads the player's commands, one a line,
// running a frame after each; PlayerPrefs are saved when the input ends.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Looked up for any line of two words or more, so "send" or "click" on a name that is not found
// falls to the unknown-command message.
Scene.Load();
Engine.Frame();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
    if (words.Length == 0)
    {
        // A blank line skips the frame that every other line, known or not, runs at the end.
        continue;
    }
    else if (words[0] == "send" && target != null && words.Length > 2)
    {
        // A fourth word goes as an int where it parses, else as text: "send X Y 12" passes 12,
        // "send X Y on" passes "on", and three words pass null.
        target.SendMessage(words[2], words.Length < 4 ? null : int.TryParse(words[3], out int number) ? number : words[3]);
    }
    else if (words[0] == "click" && target != null && target.GetComponent<Button>() != null)
    {
        target.GetComponent<Button>().onClick.Invoke();
    }
    else if (words[0] == "key" && words.Length > 1 && Enum.TryParse(words[1], out KeyCode key))
    {
        Engine.Press(key);
    }
    else if (words[0] == "wait" && words.Length > 1 && float.TryParse(words[1], out float seconds))
    {
        Engine.Run(seconds);
    }
    else if (words[0] == "show")
    {
        // Without a second word the prefix is empty, which every name starts with.
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy && o.name.StartsWith(words.Length > 1 ? words[1] : "")))
        {
            Text text = o.GetComponent<Text>();
            Image image = o.GetComponent<Image>();
            Console.WriteLine(o.name + (text != null ? " text=\"" + text.text + "\"" : "")
                + (image != null ? " sprite=" + (image.overrideSprite ?? image.sprite)?.name : "")
                + " position=" + o.transform.position + " rotation=" + o.transform.eulerAngles);
        }
    }
    else
    {
        Console.WriteLine("Unknown command or object: " + line);
    }
    Engine.Frame();
}
// PlayerPrefs changes stay in memory until here, reached only when standard input ends.
PlayerPrefs.Save();
