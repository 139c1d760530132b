// The start: does the engine's part and no more. It loads the start scene, runs the frames, and
// reads typed commands from standard input, one a line, as a player's input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "usage: RocketGame [--platform Android|IPhonePlayer|WindowsEditor] [--data DIR] [--screen WxH] [--seed N] [--verbose]";

    /// <summary>
    /// Options that take a value read the next argument and skip it with i++; --verbose takes none.
    /// Any other argument prints the usage and exits with code 2. After launch, commands run until
    /// a quit is requested or standard input ends, and the exit code is then 0.
    /// </summary>
    public static int Main(string[] args)
    {
        // Defaults used when no option overrides them: a RocketGame folder under the local
        // application data folder, and the Android platform.
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RocketGame");
        RuntimePlatform platform = RuntimePlatform.Android;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value); i++; break;
                case "--data": data = value; i++; break;
                case "--screen":
                    // The size is split at the x: "1080x1920" gives a width of 1080 and a height
                    // of 1920.
                    string[] size = value.Split('x');
                    Screen.width = int.Parse(size[0]);
                    Screen.height = int.Parse(size[1]);
                    i++;
                    break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(value)); i++; break;
                case "--verbose": Player.Verbose = true; break;
                default: Console.Error.WriteLine(Usage); return 2;
            }
        }

        Launch(data, platform);
        string line;
        while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
        return 0;
    }

    /// <summary>Starts the app as the engine would: the start scene, then a second of frames.</summary>
    public static void Launch(string dataPath, RuntimePlatform platform)
    {
        // The player is reset before the path and platform are set, and the scenes are registered
        // before the load, so Scenes.Start already has its builder when it is loaded.
        Player.Reset();
        Application.persistentDataPath = dataPath;
        Application.platform = platform;
        Scenes.Register();
        Player.LoadSceneNow(Scenes.Start);
        Player.RunSeconds(1f);
    }

    /// <summary>One typed command; false for one the host does not know.</summary>
    public static bool Execute(string line)
    {
        // Null separators split on any whitespace and empty entries are dropped, so blank lines
        // and lines starting with # count as handled commands.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            // Numbers parse with the invariant culture, so "wait 0.5" means half a second on any
            // system locale; hold reads its seconds from the third word, as in "hold AddPeople 2".
            case "wait": Player.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
            // A tap has no target, so it presses the game view and not any UI object.
            case "tap": Press(null, 0); return true;
            // click and key share one path: Press looks for an active object of that name first
            // and tries a key name only when none is found.
            case "click": return Press(arg, 0);
            case "hold": return Press(arg, float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
            case "key": return Press(arg, 0);
            case "swipe": Swipe(arg); return true;
            case "pause": Player.SetApplicationPause(true); Player.Frame(); return true;
            case "resume": Player.SetApplicationPause(false); Player.Frame(); return true;
            case "screen": Screenshot(); return true;
            case "quit": Player.QuitRequested = true; return true;
        }
        Console.Error.WriteLine("unknown command: " + line);
        return false;
    }

    /// <summary>
    /// Presses and releases: a key by its name, the UI object NAME (its pointer handlers, then its
    /// Button), or with no name the game view.
    /// </summary>
    static bool Press(string name, float seconds)
    {
        GameObject target = name == null ? null : Find(name);
        KeyCode key;
        // A name that matches no active object is tried as a KeyCode: "key Escape" holds Escape
        // for one frame plus the given seconds, then releases it for one more frame.
        if (name != null && target == null)
        {
            if (!Enum.TryParse(name, out key))
            {
                Console.Error.WriteLine("nothing active is named " + name);
                return false;
            }
            Input.SetKey(key, true);
            Player.Frame();
            Player.RunSeconds(seconds);
            Input.SetKey(key, false);
            Player.Frame();
            return true;
        }

        // The pointer counts as over UI only while a target is pressed, and it always goes down at
        // the screen center: on a 1080 by 1920 screen that is (540, 960) after integer division.
        EventSystem.PointerOverUI = target != null;
        Input.SetMouse(true, new Vector3(Screen.width / 2, Screen.height / 2, 0));
        if (target != null)
        {
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) Handle(() => h.OnPointerDown(new PointerEventData(EventSystem.current)));
        }
        Player.Frame();
        Player.RunSeconds(seconds);
        Input.SetMouse(false, Input.mousePosition);
        if (target != null)
        {
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) Handle(() => h.OnPointerUp(new PointerEventData(EventSystem.current)));
            Button button = target.GetComponent<Button>();
            // The click goes out after the release and only if the button is still interactable
            // and active, so a pointer-up handler that hides or disables it stops the click.
            if (button != null && button.interactable && target.activeInHierarchy) Handle(button.onClick.Invoke);
        }
        Player.Frame();
        // Cleared so that later frames and commands do not see the pointer as over UI.
        EventSystem.PointerOverUI = false;
        return true;
    }

    /// <summary>
    /// Calls a handler as the event system does: what it throws is logged and the game goes on.
    /// </summary>
    static void Handle(Action call)
    {
        // Without this, one throwing handler would end the foreach loop and the command, skipping
        // the remaining handlers and the click.
        try
        {
            call();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static void Swipe(string direction)
    {
        Vector3 from = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // Any word other than left, up or down, no word included, swipes right; every swipe covers
        // 400 pixels.
        Vector3 delta = direction == "left" ? new Vector3(-400, 0, 0) : direction == "up" ? new Vector3(0, 400, 0)
                      : direction == "down" ? new Vector3(0, -400, 0) : new Vector3(400, 0, 0);
        // Three frames: press at the center, move halfway (200 pixels), release at the full
        // distance, so the game sees a drag under way before the release.
        Input.SetMouse(true, from);
        Player.Frame();
        Input.SetMouse(true, from + delta * 0.5f);
        Player.Frame();
        Input.SetMouse(false, from + delta);
        Player.Frame();
    }

    /// <summary>The active object NAME; a look's button answers to the look's name.</summary>
    public static GameObject Find(string name)
    {
        // Every Transform here includes the RectTransforms of UI objects, so UI elements are found
        // as well.
        GameObject[] active = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();
        // A plain name match wins; only then does a look's button match by its item's name, so
        // "click Gold" reaches the Gold look's button whatever its object is called.
        return active.FirstOrDefault(g => g.name == name)
            ?? active.Select(g => g.GetComponent<CustomizationButton>()).FirstOrDefault(b => b != null && b.Item != null && b.Item.Name == name)?.gameObject;
    }

    static void Screenshot()
    {
        // Each Text with non-empty text is reported as "name: text", such as "Score: 120"; empty
        // labels are left out.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text.Length > 0))
        {
            Player.Report(text.name + ": " + text.text);
        }
    }
}
