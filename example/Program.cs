// Stands in for the Unity player: runs frames of a fixed length from the first scene and turns typed
// commands into the clicks, drags, keys and waits that a player makes.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Every wait and every action advances time in steps of this length, so one second of waiting
    /// is 50 frames.
    /// </summary>
    public const float FrameLength = 0.02f;

    /// <summary>Starts from the first scene with the saves in saveFolder, and runs until the menu is up.</summary>
    public static void Start(string saveFolder)
    {
        // Engine state is reset before the save path is set and the scenes registered, and the
        // scenes must be registered before LoadScene can find "Start" by name.
        Engine.Reset();
        // The folder is made absolute here, so a relative argument such as "save" is resolved
        // against the working directory once, at start.
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        Scenes.Register();
        SceneManager.LoadScene("Start");
        // 3 * 0.02 / 0.02 rounds to 3, so three frames run, which is the time the Start scene is
        // given to bring up the menu.
        Wait(3 * FrameLength);
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded, so a wait of 1 runs 50 frames, and a wait of zero, a
        // negative one or one under half a frame runs none.
        for (int i = Mathf.RoundToInt(seconds / FrameLength); i > 0; i--)
            Engine.Frame(FrameLength);
    }

    /// <summary>An object name, then child indices: CollectionGrid/2/4.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // GameObject.Find matches only active objects, so the first part must name an active
        // object, while the children reached by index may be inactive.
        GameObject go = GameObject.Find(parts[0]);
        if (go == null)
            throw new ArgumentException("no active object named " + parts[0]);
        foreach (string index in parts.Skip(1))
            go = go.transform.GetChild(int.Parse(index)).gameObject;
        return go;
    }

    /// <summary>Runs one command and returns what it prints; an action is followed by one frame.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless; a line of only spaces leaves
        // words empty, and words[0] then throws IndexOutOfRangeException, which the catch below
        // reports.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                // Show and wait return at once, so neither adds the extra frame that follows an
                // action.
                case "show":
                    return Show();
                case "wait":
                    Wait(float.Parse(words[1]));
                    return "";
                case "click":
                    GameObject target = Find(words[1]);
                    Button button = target.GetComponent<Button>();
                    Toggle toggle = target.GetComponent<Toggle>();
                    // A button counts only while it is enabled and active in the hierarchy;
                    // otherwise a Toggle on the same object is flipped, whether or not it is
                    // active.
                    if (button != null && button.enabled && target.activeInHierarchy)
                        button.onClick.Invoke();
                    else if (toggle != null)
                        toggle.isOn = !toggle.isOn;
                    else
                        return "nothing to click at " + words[1];
                    break;
                case "type":
                    InputField field = Find(words[1]).GetComponent<InputField>();
                    // The text is every word after the field path, joined by single spaces, so
                    // "type NameInput big   red" sets "big red"; onEndEdit is then raised as if
                    // editing had ended.
                    field.text = string.Join(" ", words.Skip(2));
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "drag":
                    Drag drag = Find(words[1]).GetComponent<Drag>();
                    if (drag == null || !drag.enabled)
                        return "nothing to drag at " + words[1];
                    // The screen point goes into Input.mousePosition, and the event data stays
                    // empty, so the drop point can come only from the mouse position.
                    Input.mousePosition = new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0);
                    PointerEventData pointer = new PointerEventData();
                    // Begin, drag and end all run before the one frame that follows the command.
                    drag.OnBeginDrag(pointer);
                    drag.OnDrag(pointer);
                    drag.OnEndDrag(pointer);
                    break;
                case "key":
                    // The key name is parsed without regard to case, so "key space" gives
                    // KeyCode.Space; an unknown name throws ArgumentException, which the catch
                    // below reports.
                    Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "press":
                    Input.HoldMouse(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
                    break;
                default:
                    return "unknown command: " + line;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            return "bad command '" + line + "': " + e.Message;
        }
        // One frame runs after each action that succeeds, so a show that follows already sees its
        // result.
        Engine.Frame(FrameLength);
        return "";
    }

    static string Show()
    {
        StringBuilder text = new StringBuilder("scene " + Engine.SceneName + "\n");
        if (TouchScreenKeyboard.visible)
            text.Append("  keyboard open\n");
        // Each root is written at depth 1, that is, indented two spaces under the scene line.
        foreach (GameObject root in Engine.Roots)
            Describe(root, 1, text);
        // TrimEnd removes the newline after the last object.
        return text.ToString().TrimEnd();
    }

    static void Describe(GameObject go, int depth, StringBuilder text)
    {
        // An object that is not active itself is skipped together with its whole subtree, even
        // when its children are active.
        if (!go.activeSelf)
            return;
        text.Append(' ', depth * 2).Append(go.name);
        if (go.GetComponent<Text>() is Text label)
            text.Append(" \"").Append(label.text).Append('"');
        // The sprite name appears in brackets, a fill amount is written only when it is below 1
        // (0.5 gives " fill 0.50"), and " (hidden)" marks a disabled Image.
        if (go.GetComponent<Image>() is Image image)
            text.Append(image.sprite ? " [" + image.sprite.name + "]" : "").Append(image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00") : "").Append(image.enabled ? "" : " (hidden)");
        // The pages are LayoutElements, so a disabled page is marked the same way as a disabled
        // button.
        if ((go.GetComponent<Button>() is Button button && !button.enabled) || (go.GetComponent<LayoutElement>() is LayoutElement page && !page.enabled))
            text.Append(" (disabled)");
        if (go.GetComponent<Toggle>() is Toggle toggle)
            text.Append(toggle.isOn ? " on" : " off");
        if (go.GetComponent<AudioSource>() is AudioSource audio)
            text.Append(audio.isPlaying ? " (playing)" : " (silent)");
        // A world object shows its x,z; a UI object its x,y off the origin and its size where it has one.
        Vector3 position = go.transform.position;
        RectTransform rect = go.transform as RectTransform;
        // A world tower at 20,0,38 prints " at 20,38"; a UI object at its origin prints no
        // position; "0.#" rounds 37.96 to 38.
        if (rect == null || position.x != 0 || position.y != 0)
            text.Append(" at ").Append(position.x.ToString("0.#")).Append(',').Append((rect == null ? position.z : position.y).ToString("0.#"));
        if (rect != null && (rect.sizeDelta.x != 0 || rect.sizeDelta.y != 0))
            text.Append(" size ").Append(rect.sizeDelta.x.ToString("0.#")).Append('x').Append(rect.sizeDelta.y.ToString("0.#"));
        text.Append('\n');
        foreach (Transform child in go.transform)
            Describe(child.gameObject, depth + 1, text);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the saves folder is "save", relative to the working directory.
        Host.Start(args.Length > 0 ? args[0] : "save");
        // Reading stops at the end of input or at a line that reads "quit" once trimmed.
        for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
        {
            // Blank lines are skipped before Run, so they run no frame.
            if (line.Trim().Length == 0)
                continue;
            // When input is piped, each command is echoed after "> " so the output reads as a
            // transcript.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            string output = Host.Run(line);
            // Successful actions return an empty string, so they print nothing.
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }
}
