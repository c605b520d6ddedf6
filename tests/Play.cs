/*
 * Serves as the base for the scene tests: the constructor clears every object and save before each
 * test, and the static helpers send text commands to the player and read back UI components and
 * PlayerPrefs. Launch doesn't clear, so a test that needs another first run calls Reset first.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh launch with cleared saves, then plays through the example's commands.</summary>
public abstract class Play
{
    protected const string Main = "Canvas/mainBack/";
    protected const string Menus = Main + "menusScroll/Viewport/Content/";
    protected const string Items = Main + "itemsScroll/Viewport/Content";
    static bool registered;

    protected Play()
    {
        Reset();
    }

    /// <summary>As if the app were closed: every object goes, the saves are cleared, the store answers unpaid.</summary>
    protected static void Reset()
    {
        if (registered == false) Scenes.Register();
        registered = true;
        Player.realTime = false;
        // Object.Destroy is deferred to the frame's end, so a zero-length frame runs before the
        // saves are deleted.
        foreach (GameObject root in SceneManager.roots) UnityEngine.Object.Destroy(root);
        SceneManager.Frame(0);
        PlayerPrefs.DeleteAll();
        AppStore.paid = false;
        Application.isQuitting = false;
    }

    protected static void Launch(string scene = "MainScene")
    {
        Player.Start(scene);
    }

    protected static void Click(string path)
    {
        // Any reply other than an empty string fails the test and shows that reply.
        Assert.Equal(string.Empty, Player.Run("click " + path));
    }

    protected static void Wait(double seconds)
    {
        // Invariant formatting keeps a decimal point, so 0.2 is sent as wait 0.2 under any culture
        // a test sets.
        Player.Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));
    }

    protected static Transform At(string path)
    {
        return Player.Find(path);
    }

    protected static string TextAt(string path)
    {
        return At(path).GetComponent<Text>().text;
    }

    protected static Image ImageAt(string path)
    {
        return At(path).GetComponent<Image>();
    }

    protected static bool Shown(string path)
    {
        return At(path).gameObject.activeInHierarchy;
    }

    protected static int Souls { get { return PlayerPrefs.GetInt("souls"); } }

    protected static string Today { get { return DateTime.Now.ToString("MM/dd/yyyy"); } }

    /// <summary>
    /// Read from the NoDestroy object, so a scene must already be launched.
    /// </summary>
    protected static string[] Categories { get { return GameObject.Find("NoDestroy").GetComponent<NoDestroyScript>().menuString; } }

    protected static int Unlocked()
    {
        // Counts the keys category + 0 to category + 5 that are saved as 1, for example 44 on a
        // first run.
        return Categories.Sum(category => Enumerable.Range(0, 6).Count(i => PlayerPrefs.GetInt(category + i) == 1));
    }

    protected static void UnlockAll()
    {
        foreach (string category in Categories) for (int i = 0; i < 6; i++) PlayerPrefs.SetInt(category + i, 1);
    }
}
