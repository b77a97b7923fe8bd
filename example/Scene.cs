// The game's one scene, built in code as the editor would set it up: objects, components and their
// references; every reference still empty gets a blank placeholder named after its field.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Sets the explicit references first, then lets Fill give each remaining empty public field a
    /// placeholder, and only after that hides windows and adds level buttons, which therefore get
    /// no placeholders of their own. GameManager.Awake indexes Cars, so the cars must be in place
    /// before it runs.
    /// </summary>
    public static void Load()
    {
        // Removes every earlier object and resets time and frame count, so a second Load starts
        // from an empty scene at time zero.
        Engine.NewScene();

        GameObject manager = Make("GameManager", typeof(GameManager), typeof(GoogleAnalyticsV3));
        GameManager gm = manager.GetComponent<GameManager>();
        gm.googleAnalytics = manager.GetComponent<GoogleAnalyticsV3>();
        // Two tractors; GameManager.SelectCar(0) in Awake keeps only the first active until
        // MenuManager's carIndex picks another.
        gm.Cars = new[] { Tractor("Tractor1"), Tractor("Tractor2") };
        GameObject romork = Make("Romork", typeof(Rigidbody), typeof(RemorkConnection));
        romork.transform.position = new Vector3(30, 0, 40);
        gm.rbRomork = romork.GetComponent<Rigidbody>();
        RemorkConnection connection = romork.GetComponent<RemorkConnection>();
        connection.RemorkHook = Make("RemorkHook");
        connection.RemorkHook.transform.parent = romork.transform;
        // Sixty levels, as many as the buttons made below; GameManager.LoadLevel uses LevelID as
        // the index.
        gm.Levels = new GameObject[60];
        for (int i = 0; i < gm.Levels.Length; i++)
        {
            gm.Levels[i] = Make("Park" + i);
            // A 10 by 6 grid, 50 apart: x runs from -225 to 225 and z from 100 to 350, so Park23
            // sits at x = 3*50-225 = -75, z = 2*50+100 = 200.
            gm.Levels[i].transform.position = new Vector3(i % 10 * 50 - 225, 0, i / 10 * 50 + 100);
        }

        AdMatris admatris = Make("AdMatris", typeof(AdMatris), typeof(Renderer)).GetComponent<AdMatris>();
        admatris.AdvertiseGUI = Make("AdvertiseGUI");
        admatris.AdvertiseButton = Make("AdvertiseButton", typeof(Image));
        admatris.AdvertiseButton.transform.parent = admatris.AdvertiseGUI.transform;
        Make("AdvertiseSystem", typeof(AdvertiseSystem), typeof(Renderer)).GetComponent<AdvertiseSystem>().AdvertiseGUI = Make("AdvertiseSystemGUI", typeof(Image));

        GameObject menu = Make("Menu", typeof(MenuManager), typeof(AudioSource));
        MenuManager mm = menu.GetComponent<MenuManager>();
        mm.GameManagerObject = manager;
        mm.AdMatrisObject = admatris.gameObject;
        mm.txt_parkingTime = Make("txt_parkingTime", typeof(Text), typeof(Animator));
        mm.txt_FooterDescription_Garage = Make("txt_FooterDescription_Garage", typeof(Text));
        mm.LevelInfoAnimation = Make("LevelInfoAnimation", typeof(Animator));
        mm.CoinAnimation = Make("CoinAnimation", typeof(Animator));
        mm.successScreenNextButton = Make("successScreenNextButton", typeof(Animator));
        mm.TutDescriptionImage = Make("TutDescriptionImage", typeof(Image));
        mm.TutorialScreen = Make("TutorialScreen");
        // Parented under TutorialScreen, so hiding that screen below also takes this object out of
        // activeInHierarchy.
        Make("TutorialAnimation", typeof(Animator)).transform.parent = mm.TutorialScreen.transform;

        mm.GameHUD = Make("GameHUD");
        GameObject arrow = Make("Arrow", typeof(ArrowGuide));
        arrow.GetComponent<ArrowGuide>().RomorkObject = romork.transform;
        GameObject mirror = Make("BackMirror", typeof(BackMirror));
        mirror.GetComponent<BackMirror>().Player = gm.Cars[0];
        mirror.GetComponent<BackMirror>().BackCamera = Make("BackCamera", typeof(Camera), typeof(BackCamera));
        // Each HUD piece becomes a child of GameHUD, so activating or hiding GameHUD carries them;
        // ParkMarker's own references are left to Fill.
        GameObject[] hud = { arrow, Make("ParkMarker", typeof(LookAtTarget)), mirror, mirror.GetComponent<BackMirror>().BackCamera };
        foreach (GameObject piece in hud)
        {
            piece.transform.parent = mm.GameHUD.transform;
        }

        mm.levelSelectPage = Make("levelSelectPage", typeof(RectTransform)).transform;
        mm.levels = mm.levelSelectPage.GetComponent<RectTransform>();

        // Distinct drops the repeats that GetComponentsInChildren gives when an object and its
        // ancestors are all in the list; ToArray fixes the set first, so placeholders made by Fill
        // are not filled in turn.
        foreach (MonoBehaviour script in Engine.objects.SelectMany(o => o.GetComponentsInChildren<MonoBehaviour>()).Distinct().ToArray())
        {
            Fill(script);
        }
        // Runs after Fill, which gives a placeholder to any of these fields still null; SetActive
        // on a null one would throw.
        foreach (GameObject window in new[] { mm.failScreen, mm.timeOutScreen, mm.SettingsPage, mm.RateUsScreen, mm.resumeScreen, mm.TutorialScreen, mm.txt_parkingTime, mm.LockImage, mm.inGameMenu })
        {
            window.SetActive(false);
        }

        mm.levelSelectPage.parent = mm.Pages[1].transform;
        for (int i = 0; i < 60; i++)
        {
            GameObject button = Make("Level" + i, typeof(Button), typeof(LevelIDSend));
            // Made after Fill, so each LevelIDSend keeps its own defaults; the label's text is the
            // level index, 0 to 59.
            button.transform.parent = mm.levelSelectPage;
            GameObject label = Make("Level" + i + "Text", typeof(Text));
            label.GetComponent<Text>().text = i.ToString();
            label.transform.parent = button.transform;
        }
    }

    /// <summary>
    /// Adds the components in the order given; Fill's placeholders are made here too.
    /// </summary>
    static GameObject Make(string name, params Type[] components)
    {
        GameObject o = new GameObject(name);
        foreach (Type type in components)
        {
            o.AddComponent(type);
        }
        return o;
    }

    static GameObject Tractor(string name)
    {
        GameObject tractor = Make(name, typeof(Rigidbody), typeof(CarController), typeof(CarCollider), typeof(AudioSource));
        // A named blank clip, e.g. Tractor1Engine, so printed sound names tell the cars apart;
        // Fill leaves it as set.
        tractor.GetComponent<AudioSource>().clip = new AudioClip { name = name + "Engine" };
        return tractor;
    }

    // Fills each empty reference field, and each empty array slot, with a blank placeholder; a missing
    // array is empty, as the editor would save it.
    static void Fill(MonoBehaviour script)
    {
        // Public instance fields only; private and static fields are not touched.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (type.IsArray)
            {
                // An existing array is kept and its null slots filled in place, each named by
                // field name plus index, so slot 1 of a field Items becomes Items1; a null array
                // becomes length 0 and so gets no slots.
                Array array = (Array)field.GetValue(script) ?? Array.CreateInstance(type.GetElementType(), 0);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(array.GetValue(i) ?? Placeholder(type.GetElementType(), field.Name + i), i);
                }
                field.SetValue(script, array);
            }
            else if (field.GetValue(script) == null)
            {
                field.SetValue(script, Placeholder(type, field.Name));
            }
        }
    }

    static object Placeholder(Type type, string name)
    {
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            UnityEngine.Object blank = (UnityEngine.Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }
        if (type == typeof(GameObject))
        {
            return Make(name);
        }
        if (type == typeof(Transform))
        {
            return Make(name).transform;
        }
        // Any Component type comes as a new object carrying one; other types, strings among them,
        // get null and stay empty.
        return typeof(Component).IsAssignableFrom(type) ? Make(name).AddComponent(type) : null;
    }
}
