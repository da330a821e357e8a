// The start: it does the engine's part for the game's scripts. It builds each scene in code, as
// the engine would load it (Scenes.cs), runs its frames and types in the player's commands, one a
// line, from standard input:
//   Component.Method [arguments]  what a button tap calls, on the first active component of that type
//   drag x1 y1 x2 y2 seconds      a touch drag, in screen pixels
//   tap <button name>             a tap on the first active button of that name
//   key LeftArrow|RightArrow      a key press
//   tilt x                        the device's tilt
//   wait seconds                  lets the game run
//   screen                        what is on screen: texts, buttons ("(off)": not interactable),
//                                 pictures, materials and animation states
//   quit
// Settings: --server <base URL> --ping <address> --fb-user <id> --fb-name <first name>
//   --fb-token <token> --fb-friend <id:name[:score]> --prefs <file> --seed <number>
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Setup(args);
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
    }

    public static void Setup(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            string[] parts = value.Split(':');
            switch (args[i])
            {
                case "--server": Scenes.serverURL = value; break;
                case "--ping": Ping.target = value; break;
                case "--fb-user": FB.userId = value; break;
                case "--fb-name": FB.firstName = value; break;
                case "--fb-token": FB.token = value; break;
                case "--fb-friend":
                    FB.friends[parts[0]] = parts[1];
                    if (parts.Length > 2) FB.scores[parts[0]] = int.Parse(parts[2]);
                    break;
                case "--prefs": PlayerPrefs.path = value; break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(value)); break;
            }
        }
        FB.pictureBase = Scenes.serverURL + "picture/";
        EngineLoop.scenes = Scenes.names;
        EngineLoop.buildScene = Scenes.Build;
        SceneManager.LoadScene(0);
        EngineLoop.Frame();
    }

    // Runs one command; false once it is quit.
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit": return false;
            case "wait": EngineLoop.Run(Number(words[1])); break;
            case "screen": foreach (GameObject root in EngineLoop.RootObjects()) Show(root.transform); break;
            case "tap":
                string name = line.Substring(4).Trim();
                Button button = UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>().FirstOrDefault(b => b.name == name);
                if (button == null || !button.interactable) Console.WriteLine("no button to tap: " + name);
                else button.onClick.Invoke();
                EngineLoop.Frame();
                break;
            case "tilt": Input.acceleration = new Vector3(Number(words[1]), 0, 0); break;
            case "key":
                var key = Enum.Parse<KeyCode>(words[1]);
                Input.Press(key);
                EngineLoop.Frame();
                Input.Release(key);
                EngineLoop.Frame();
                break;
            case "drag":
                Drag(new Vector3(Number(words[1]), Number(words[2])), new Vector3(Number(words[3]), Number(words[4])), Number(words[5]));
                break;
            default: Call(words); break;
        }
        return true;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Drag(Vector3 from, Vector3 to, float seconds)
    {
        Input.mousePosition = from;
        Input.Press(KeyCode.Mouse0);
        EngineLoop.Frame();
        int frames = Math.Max(1, Mathf.RoundToInt(seconds / EngineLoop.frameTime));
        for (int i = 1; i <= frames; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, to, (float)i / frames);
            EngineLoop.Frame();
        }
        Input.Release(KeyCode.Mouse0);
        EngineLoop.Frame();
    }

    // A tap: the method, on the first active component of its type, with the button's values.
    static void Call(string[] words)
    {
        string[] name = words[0].Split('.');
        Type type = typeof(ServerCommunicator).Assembly.GetType(name[0]);
        MethodInfo method = type?.GetMethods().FirstOrDefault(m => m.Name == name.Last()
            && m.GetParameters().Count(p => !p.IsOptional) <= words.Length - 1 && m.GetParameters().Length >= words.Length - 1);
        object target = method == null || method.IsStatic ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
        if (method == null || (target == null && !method.IsStatic))
        {
            Console.WriteLine("no such command here: " + words[0]);
            return;
        }
        object[] values = method.GetParameters().Select((p, i) => i + 1 < words.Length
            ? Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        try
        {
            method.Invoke(target, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
        }
        EngineLoop.Frame();
    }

    static void Show(Transform t)
    {
        GameObject g = t.gameObject;
        if (!g.activeSelf) return;
        Text text = g.GetComponent<Text>();
        if (text != null && text.text.Length > 0) Console.WriteLine(g.name + ": " + text.text);
        Button button = g.GetComponent<Button>();
        if (button != null) Console.WriteLine("[" + g.name + "]" + (button.interactable ? "" : " (off)"));
        RawImage image = g.GetComponent<RawImage>();
        if (image != null && image.texture != null) Console.WriteLine(g.name + ": picture " + image.texture.name);
        Renderer renderer = g.GetComponent<Renderer>();
        if (renderer != null) Console.WriteLine(g.name + ": " + string.Join(", ", renderer.materials.Select(m => m?.name)));
        Animator animator = g.GetComponent<Animator>();
        if (animator != null) Console.WriteLine(g.name + ": " + animator.state);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i));
    }
}
