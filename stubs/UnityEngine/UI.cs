// Stand-in for the Unity engine's UI, events, scene management and ads (Unity is not rebuilt): plain
// data where the engine would draw; an ad prints one line.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    [RequireComponent(typeof(Image))]
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public Image image => GetComponent<Image>();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show()
        {
            Console.WriteLine("Advertisement shown");
        }
    }
}
