using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game as the Unity player would: loads MainScene, then reads commands from standard input, one a
/// line (click PATH, type PATH TEXT, key NAME, wait SECONDS, show), each followed by one frame.
/// </summary>
public static class Player
{
    const string SAVES = "PlayerPrefs.txt";
    const float FRAME = 1 / 30f;
    /// <summary>wait sleeps in real time; the tests turn it off.</summary>
    public static bool realTime = true;

    static void Main()
    {
        Scenes.Register();
        PlayerPrefs.Load(SAVES);
        Start("MainScene");
        string line;
        while (Application.isQuitting == false && (line = Console.ReadLine()) != null)
        {
            try { Console.Write(Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e); }
        }
        PlayerPrefs.Save(SAVES);
    }

    /// <summary>Loads the scene and runs its first frame.</summary>
    public static void Start(string scene)
    {
        SceneManager.LoadScene(scene);
        SceneManager.Frame(0);
        SceneManager.Frame(0);
    }

    /// <summary>Runs one command and then one frame; returns what the command prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        string output;
        if (words[0] == "click" && words.Length == 2) output = Click(words[1]);
        else if (words[0] == "type" && words.Length >= 2) output = Type(words[1], words.Length == 3 ? words[2] : string.Empty);
        else if (words[0] == "key" && words.Length == 2) output = Key(words[1]);
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) output = Wait(seconds);
        else if (words[0] == "show" && words.Length == 1) output = Show();
        else output = "unknown command: " + line + "\n";
        SceneManager.Frame(FRAME);
        return output;
    }

    /// <summary>Names separated by '/', from a root object; a number picks a child by index.</summary>
    public static Transform Find(string path)
    {
        string[] names = path.Split('/');
        Transform found = SceneManager.roots.Where(root => root.name == names[0]).Select(root => root.transform).FirstOrDefault();
        foreach (string name in names.Skip(1))
        {
            if (found == null) break;
            if (int.TryParse(name, out int index)) found = index >= 0 && index < found.childCount ? found.GetChild(index) : null;
            else found = found.Find(name);
        }
        return found;
    }

    static string Click(string path)
    {
        Transform found = Find(path);
        Button button = found == null ? null : found.GetComponent<Button>();
        if (button == null) return "no button at " + path + "\n";
        if (found.gameObject.activeInHierarchy == false) return path + " is inactive, not clicked\n";
        if (button.enabled == false) return path + " is disabled, not clicked\n";
        button.onClick.Invoke();
        return string.Empty;
    }

    static string Type(string path, string text)
    {
        Transform found = Find(path);
        InputField field = found == null ? null : found.GetComponent<InputField>();
        if (field == null) return "no input field at " + path + "\n";
        field.text = text;
        return string.Empty;
    }

    static string Key(string name)
    {
        if (Enum.TryParse(name, out KeyCode key) == false) return "unknown key: " + name + "\n";
        Input.Release(key);
        return string.Empty;
    }

    static string Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FRAME) && Application.isQuitting == false; i++)
        {
            if (realTime) Thread.Sleep(TimeSpan.FromSeconds(FRAME));
            SceneManager.Frame(FRAME);
        }
        return string.Empty;
    }

    /// <summary>The scene and screen size, then a line per active object: its path and what it shows.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder(SceneManager.sceneName + " " + Screen.width + "x" + Screen.height + "\n");
        foreach (GameObject root in SceneManager.roots) Describe(root.transform, root.name, screen);
        return screen.ToString();
    }

    static void Describe(Transform t, string path, StringBuilder screen)
    {
        if (t.gameObject.activeSelf == false) return;
        screen.Append(path);
        Text text = t.GetComponent<Text>();
        if (text != null) screen.Append(" \"" + text.text + "\"");
        Image image = t.GetComponent<Image>();
        if (image != null)
        {
            screen.Append(FormattableString.Invariant($" [{(image.sprite == null ? "no sprite" : image.sprite.name)} {image.rectTransform.sizeDelta.x}x{image.rectTransform.sizeDelta.y} at {image.rectTransform.anchoredPosition.x},{image.rectTransform.anchoredPosition.y}]"));
        }
        Graphic graphic = t.GetComponent<Graphic>();
        if (graphic != null && graphic.color.Equals(Color.white) == false)
        {
            screen.Append(FormattableString.Invariant($" color {graphic.color.r:0.##},{graphic.color.g:0.##},{graphic.color.b:0.##},{graphic.color.a:0.##}"));
        }
        Button button = t.GetComponent<Button>();
        if (button != null && button.enabled == false) screen.Append(" (disabled)");
        if (t.localRotation.Equals(Quaternion.identity) == false) screen.Append(" (turned)");
        InputField field = t.GetComponent<InputField>();
        if (field != null) screen.Append(" input \"" + field.text + "\"");
        screen.Append("\n");
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // A name shared with an earlier sibling is written as the child's index, so every path can be clicked.
            string name = t.Find(child.gameObject.name) == child ? child.gameObject.name : i.ToString();
            Describe(child, path + "/" + name, screen);
        }
    }
}
