// The host's part of the engine: sets up the phone, registers the web services, builds the scene,
// then turns typed commands into touches, key presses and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Scene.Build comes last, so the device values, data paths, random seed and both web services
    /// are already in place when the built scene is activated.
    /// </summary>
    public static void Start(string dataFolder, string country, int seed)
    {
        Engine.Reset();
        Application.platform = RuntimePlatform.Android;
        Screen.width = 720;
        Screen.height = 1280;
        Screen.dpi = 320;
        SystemInfo.deviceModel = "Google Pixel 3";
        // A relative folder resolves against the current directory; CreateDirectory leaves an
        // existing folder as it is, and the persistent and cache paths share it.
        string path = Path.GetFullPath(dataFolder);
        Directory.CreateDirectory(path);
        Application.persistentDataPath = path;
        Application.temporaryCachePath = path;
        Application.version = "1.0";
        Application.identifier = "com.example.mofucatch";
        UnityEngine.Random.InitState(seed);
        IpCheckService.Register(country);
        RedPointService.Register();
        Scene.Build();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Execute(string line)
    {
        // After the game has quit, every further command is ignored.
        if (Engine.Quit) return false;
        // A '#' starts a comment only at the start of the line or after whitespace: "tap Logo #
        // title" runs "tap Logo", while "tap A#1" keeps its '#'.
        for (int i = 0; i < line.Length; i++)
        {
            if (line[i] == '#' && (i == 0 || char.IsWhiteSpace(line[i - 1])))
            {
                line = line.Substring(0, i);
                break;
            }
        }
        line = line.Trim();
        if (line == "") return true;
        // Only the first space splits: "click Item 3" gives command "click" and argument "Item 3".
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        // A failing command, such as "wait" with an argument that is not a number, is printed and
        // the session goes on.
        try
        {
            Run(command, arg);
        }
        catch (Exception e)
        {
            Console.WriteLine("Error in '" + line + "': " + e);
        }
        // Checked again here, so the command that ends the game already returns false.
        return !Engine.Quit;
    }

    static void Run(string command, string arg)
    {
        if (command == "tap")
        {
            // The finger goes to the screen point of the object's position, so whatever lies under
            // that point gets the touch; press and lift take a frame each.
            GameObject go = Find(arg);
            if (go == null) return;
            Touch(go.transform.position, true);
            Touch(go.transform.position, false);
        }
        else if (command == "click")
        {
            // A trailing number picks the Nth active match: "click Item 3" takes the third "Item",
            // while "click Item0" or a name whose last word is not a number is looked up whole.
            int space = arg.LastIndexOf(' ');
            int n;
            GameObject go = space > 0 && int.TryParse(arg.Substring(space + 1), out n)
                ? Find(arg.Substring(0, space), n) : Find(arg);
            if (go == null) return;
            Button button = go.GetComponent<Button>();
            if (button == null || !button.interactable)
            {
                Console.WriteLine((button == null ? "not a button: " : "button not interactable: ") + arg);
                return;
            }
            // The listeners run directly, without a touch, and one frame follows.
            button.onClick.Invoke();
            Engine.Frame();
        }
        else if (command == "drag")
        {
            // The argument is the target world x; it is parsed before the on-screen check, so a
            // bad number fails even when the pet is hidden.
            float x = float.Parse(arg, CultureInfo.InvariantCulture);
            if (!Scene.PetBody.gameObject.activeInHierarchy)
            {
                Console.WriteLine("the pet is not on screen");
                return;
            }
            Vector3 from = Scene.PetBody.position;
            Touch(from, true);
            // Twenty held steps then a lift, 22 frames in all; from x 0 to 2 the finger moves 0.1
            // a step and keeps the pet's y.
            for (int i = 1; i <= 20; i++)
            {
                Touch(new Vector3(from.x + (x - from.x) * i / 20, from.y, 0), true);
            }
            Touch(new Vector3(x, from.y, 0), false);
        }
        else if (command == "key")
        {
            KeyCode key;
            if (!Enum.TryParse(arg, out key))
            {
                Console.WriteLine("unknown key: " + arg);
                return;
            }
            Input.PressKey(key);
            Engine.Frame();
        }
        else if (command == "wait")
        {
            // Parsed with the invariant culture, so seconds are written "0.5", not "0,5".
            Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
        }
        else if (command == "open")
        {
            // GameObject.Find sees only active objects, so this needs the web view to be on
            // screen.
            GameObject web = GameObject.Find("UniWebView");
            if (web == null) Console.WriteLine("no page is open");
            else web.GetComponent<UniWebView>().Load(arg);
        }
        else if (command == "show")
        {
            Show(Scene.Root.transform);
        }
        else if (command == "quit")
        {
            Application.Quit();
        }
        else
        {
            Console.WriteLine("unknown command: " + command);
        }
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no active object: " + name);
        return go;
    }

    // The Nth active object of that name, in the order that show prints the screen.
    static GameObject Find(string name, int n)
    {
        // n counts from 1; 0, a negative n or one past the matches prints how many were found.
        // Only objects under Scene.Root are searched.
        var found = new List<GameObject>();
        Collect(Scene.Root.transform, name, found);
        if (n >= 1 && n <= found.Count) return found[n - 1];
        Console.WriteLine("no active object: " + name + " " + n + " (" + found.Count + " found)");
        return null;
    }

    static void Collect(Transform t, string name, List<GameObject> found)
    {
        // An inactive object hides its whole subtree, so only objects active all the way up from
        // the root are counted.
        if (!t.gameObject.activeSelf) return;
        if (t.gameObject.name == name) found.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), name, found);
    }

    // The finger at a world position, pressed or lifted, for one frame.
    static void Touch(Vector3 world, bool held)
    {
        Input.SetPointer(Camera.main.WorldToScreenPoint(world), held);
        Engine.Frame();
    }

    /// <summary>
    /// Walks depth first, parent before children, like Collect, so numbered lookups follow the
    /// order of this listing. Text wins over a sprite, and a SpriteRenderer over an Image; objects
    /// with neither print nothing, but their children are still visited.
    /// </summary>
    static void Show(Transform t)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf) return;
        Text text = go.GetComponent<Text>();
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        Image image = go.GetComponent<Image>();
        Sprite sprite = null;
        float alpha = 1;
        if (renderer != null && renderer.enabled && renderer.sprite != null)
        {
            sprite = renderer.sprite;
            alpha = renderer.color.a;
        }
        else if (image != null && image.enabled && image.sprite != null)
        {
            sprite = image.sprite;
            alpha = image.color.a;
        }
        if (text != null && text.enabled)
        {
            // Newlines are printed as a backslash and n, so each object keeps to one line.
            Console.WriteLine(go.name + ": " + text.text.Replace("\n", "\\n"));
        }
        else if (sprite != null)
        {
            string line = go.name + ": sprite " + sprite.name;
            // Alpha shows only below 1, with at most two decimals: 0.456 prints "0.46".
            if (alpha < 1) line += " alpha " + alpha.ToString("0.##", CultureInfo.InvariantCulture);
            Console.WriteLine(line);
        }
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i));
    }
}
