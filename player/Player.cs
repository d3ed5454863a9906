/*
 * Runs the built game scene from the console, standing in for the engine loop and for touch input.
 * Main reads options and then either lists the benchmark scene's labels or starts the game and
 * passes each typed line to Execute. Each command maps to engine calls: tap presses a button or
 * calls a method through reflection, stick and release drive the joystick, swipe scrolls a shop,
 * and wait advances frames. After every command Screen prints the active panels and World prints
 * one line of the moving objects. The commands act on engine state that Start sets up, so Start
 * has to run before Execute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game scene and runs it from typed commands, one a
/// line; after each it prints what the screen shows.
/// </summary>
public class Player {
    /// <summary>
    /// Printed once at start and again after any unknown command.
    /// </summary>
    const string Commands = "commands: tap Component.Method [n] [args], stick X Y, release, swipe ShopScr|ShopScr2 P, key escape, wait S, screen, quit";

    public readonly GameScene scene;

    Player(GameScene scene) {
        this.scene = scene;
    }

    public static int Main(string[] args) {
        var words = new List<string>(args);
        string prefs = "playerprefs.txt";
        // "--prefs path" may appear anywhere; both words are removed so that they are not read as
        // the mode.
        int option = words.IndexOf("--prefs");
        if (option >= 0 && option + 1 < words.Count) {
            prefs = words[option + 1];
            words.RemoveRange(option, 2);
        }
        // A second word gives the spawn type, parsed as an integer; without it the spawn type is
        // 0.
        if (words.Count > 0 && words[0] == "benchmark03") {
            Console.Write(Benchmark03(words.Count > 1 ? int.Parse(words[1]) : 0));
            return 0;
        }
        Player player = Start(prefs);
        Console.WriteLine(Commands);
        Console.Write(player.Screen());
        string line;
        // Stops when the host asks to quit, when input ends or when a line is "quit", even with
        // spaces around it.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
            Console.Write(player.Execute(line));
        }
        return 0;
    }

    /// <summary>
    /// Builds the game scene, lets configure change it as the inspector would, loads it and runs
    /// the first frame, in which the scripts' Start runs.
    /// </summary>
    public static Player Start(string prefsPath, Action<GameScene> configure = null) {
        // Clears any earlier scene in the host, so repeated Start calls each begin with only the
        // new scene.
        EngineHost.Reset();
        PlayerPrefs.FilePath = prefsPath;
        GameScene scene = GameScene.Build();
        configure?.Invoke(scene);
        EngineHost.Load("Game");
        EngineHost.Frame();
        return new Player(scene);
    }

    /// <summary>Runs one command and returns what it printed and the screen after it.</summary>
    public string Execute(string line) {
        // A null separator splits on any whitespace, and empty entries are dropped, so a blank
        // line becomes no words and falls to the unknown-command case.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string said = "";
        try {
            switch (words.Length == 0 ? "" : words[0]) {
                case "tap":
                    said = Tap(words[1], words.Skip(2).ToList());
                    break;
                case "stick":
                    Stick(Number(words[1]), Number(words[2]));
                    break;
                case "release":
                    SimpleJoystick stick = scene.pers.joystick.GetComponent<SimpleJoystick>();
                    // Uses the pointer data the stick kept from its press if there is one, so the
                    // release matches the current touch.
                    stick.OnPointerUp(stick.temp ?? new PointerEventData());
                    break;
                case "swipe":
                    Component shop = Find(words[1], 0);
                    // The scroll position is set first and then the end-drag handler runs, as if a
                    // finger had dragged there and let go.
                    shop.GetComponent<ScrollRect>().horizontalNormalizedPosition = Number(words[2]);
                    shop.GetComponent<IEndDragHandler>().OnEndDrag(new PointerEventData());
                    break;
                // Any other key word does not match here and falls through to the unknown-command
                // case.
                case "key" when words.Length > 1 && words[1] == "escape":
                    EngineHost.PressKey(KeyCode.Escape);
                    EngineHost.Frame();
                    break;
                case "wait":
                    said = Wait(Number(words[1]));
                    break;
                case "screen":
                    break;
                default:
                    return "unknown command '" + line.Trim() + "'; " + Commands + "\n";
            }
        } catch (Exception e) when (!(e is OutOfMemoryException)) {
            // Exceptions thrown by a method called through reflection come wrapped, so the inner
            // one is the one reported.
            said = "error: " + Describe(e is TargetInvocationException ? e.InnerException : e) + "\n";
        }
        return said + Screen();
    }

    // What a button's On Click does: the public method on the n-th active object with that
    // component. n may be left out; when the method takes as many values as follow, they are all
    // its arguments. Where buttons call that method, one of them is pressed, and only if it is on
    // screen and switched on.
    string Tap(string target, List<string> values) {
        string[] name = target.Split('.');
        // The component type is looked up by its simple name among every type in the game's
        // assembly.
        Type type = typeof(GameControll).Assembly.GetTypes().FirstOrDefault(t => t.Name == name[0]) ?? throw new ArgumentException("no component " + name[0]);
        MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == name[1]).ToArray();
        int n = 0;
        // A leading integer counts as the object index only if no overload takes that many values;
        // for example "tap X.M 2" picks object 2 when M takes no values, but passes 2 to M when M
        // takes one value.
        if (values.Count > 0 && int.TryParse(values[0], out int index) && !methods.Any(m => Values(m).Length >= values.Count)) {
            n = index;
            values.RemoveAt(0);
        }
        // Takes the first overload whose required values are no more than those given and whose
        // total values are at least those given.
        MethodInfo method = methods.FirstOrDefault(m => Values(m).Count(p => !p.HasDefaultValue) <= values.Count && Values(m).Length >= values.Count)
            ?? throw new ArgumentException("no method " + target + " that takes " + values.Count + " value(s)");
        int next = 0;
        // Delegate parameters get Completed, matched to the delegate's signature; the other
        // parameters take the typed values in order, parsed with invariant culture, and any left
        // over use their default.
        object[] args = method.GetParameters().Select(p => typeof(Delegate).IsAssignableFrom(p.ParameterType)
            ? Delegate.CreateDelegate(p.ParameterType, typeof(Player), "Completed")
            : next < values.Count ? Convert.ChangeType(values[next++], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        Component component = Find(name[0], n);
        // The arguments are worked out even when a button will be pressed, so bad values fail
        // before any click.
        List<Button> buttons = scene.game.uiObjects.SelectMany(ui => Buttons(ui.transform, component, name[1])).ToList();
        if (buttons.Count > 0) {
            Button button = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.enabled);
            if (button == null) {
                return target + ": its button is " + (buttons.Any(b => b.gameObject.activeInHierarchy) ? "off" : "not on screen") + "\n";
            }
            // When a button is pressed, its own On Click decides what runs, and the typed values
            // are not used.
            button.onClick.Invoke();
            return "";
        }
        object result = method.Invoke(component, args);
        // A non-void result is printed with ToString.
        return method.ReturnType == typeof(void) ? "" : target + " returned " + result + "\n";
    }

    // The buttons at or under node whose On Click calls the method on that component.
    static IEnumerable<Button> Buttons(Transform node, Component target, string method) {
        Button button = node.GetComponent<Button>();
        bool calls = button != null && Enumerable.Range(0, button.onClick.GetPersistentEventCount())
            .Any(i => button.onClick.GetPersistentTarget(i) == target && button.onClick.GetPersistentMethodName(i) == method);
        // Results list a node's descendants before the node itself, so Tap presses the deepest
        // match first.
        return Enumerable.Range(0, node.childCount).SelectMany(i => Buttons(node.GetChild(i), target, method)).Concat(calls ? new[] { button } : new Button[0]);
    }

    static ParameterInfo[] Values(MethodInfo method) {
        // The values a caller has to type: every parameter except delegates.
        return method.GetParameters().Where(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType)).ToArray();
    }

    // The callback that a tapped method is handed, where it takes one.
    static void Completed(bool success) {
        Debug.Log("[tap] completed: success=" + success);
    }

    /// <summary>
    /// The overload used for callbacks that take an error string; a null error prints as "none".
    /// </summary>
    static void Completed(string error) {
        Debug.Log("[tap] completed: error=" + (error ?? "none"));
    }

    Component Find(string typeName, int n) {
        // Objects are numbered in the order the host's FindActive returns them, counting only
        // exact type-name matches.
        List<Component> found = EngineHost.FindActive<Component>().Where(c => c.GetType().Name == typeName).ToList();
        return n < found.Count ? found[n] : throw new ArgumentException("no active " + typeName + " number " + n + " (" + found.Count + " on screen)");
    }

    void Stick(float x, float y) {
        SimpleJoystick stick = scene.pers.joystick.GetComponent<SimpleJoystick>();
        if (!stick.gameObject.activeInHierarchy) {
            throw new InvalidOperationException("the joystick is not on screen");
        }
        // x and y are fractions of the stick's MovementRange from its centre: stick 1 0 moves one
        // full range to the right.
        var position = new Vector2(stick.transform.position.x + x * stick.MovementRange, stick.transform.position.y + y * stick.MovementRange);
        // The first stick command presses and later ones drag the same pointer data, until
        // release.
        if (stick.temp == null) {
            stick.OnPointerDown(new PointerEventData { position = position });
        } else {
            stick.temp.position = position;
            stick.OnDrag(stick.temp);
        }
    }

    string Wait(float seconds) {
        // Without a set frame rate, 60 is used: wait 0.5 runs 30 frames, and wait 0.001 rounds to
        // 0 frames.
        int frames = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
        string first = null;
        int errors = 0;
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) {
            try {
                // A failing frame does not stop the wait; later frames still run and only the
                // first error is described.
                EngineHost.Frame();
            } catch (Exception e) when (!(e is OutOfMemoryException)) {
                first = first ?? Describe(e);
                errors++;
            }
        }
        return errors == 0 ? "" : "error in " + errors + " frame(s), the first: " + first + "\n";
    }

    static string Describe(Exception e) {
        // Only the top line of the stack trace is kept, to show where the exception was thrown.
        string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
        return e.GetType().Name + ": " + e.Message + (where == null ? "" : " (" + where + ")");
    }

    static float Number(string word) {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Each active uiObject by the name the scene gave it, then one line of the world.</summary>
    public string Screen() {
        var text = new StringBuilder();
        foreach (GameObject ui in scene.game.uiObjects) {
            // Uses activeSelf, so a panel whose own flag is on is listed even if a parent is
            // switched off.
            if (ui.activeSelf) {
                text.Append(ui.name).Append(':');
                Describe(ui.transform, ui.transform, text);
                text.AppendLine();
            }
        }
        return text.AppendLine(World()).ToString();
    }

    // Texts, icon sprite names ("off" on a disabled button, the fill of a part-filled one) and a
    // list's scroll position; shop items and help rows each get a line.
    void Describe(Transform node, Transform root, StringBuilder text) {
        // An inactive node hides its whole subtree from the listing.
        if (!node.gameObject.activeSelf) {
            return;
        }
        // Shop items and children of uiObjects[19], the help rows, each start an indented line of
        // their own.
        if (node != root && (node.GetComponent<ItemScr>() != null || node.GetComponent<ItemScr2>() != null || node.parent == scene.game.uiObjects[19].transform)) {
            text.AppendLine().Append("    ").Append(node.gameObject.name).Append(':');
        }
        Image image = node.GetComponent<Image>();
        if (image != null && image.sprite != null) {
            text.Append(" [").Append(image.sprite.name);
            if (node.GetComponent<Button>() != null && !node.GetComponent<Button>().enabled) {
                text.Append(" off");
            }
            if (image.fillAmount < 1f) {
                // The fill is printed rounded down: a fill of 0.375 shows as 37%.
                text.Append(' ').Append(Mathf.FloorToInt(image.fillAmount * 100)).Append('%');
            }
            text.Append(']');
        }
        TMP_Text label = node.GetComponent<TMP_Text>();
        if (label != null && !string.IsNullOrEmpty(label.text)) {
            // A double line break becomes one space and each single line break a space, so a label
            // stays on one line.
            text.Append(' ').Append(label.text.Replace("\n\n", " ").Replace('\n', ' '));
        }
        if (node.GetComponent<ScrollRect>() != null) {
            text.Append(" (scroll ").Append(node.GetComponent<ScrollRect>().horizontalNormalizedPosition.ToString("0.00", CultureInfo.InvariantCulture)).Append(')');
        }
        for (int i = 0; i < node.childCount; i++) {
            Describe(node.GetChild(i), root, text);
        }
    }

    /// <summary>
    /// Lists the bike's position and heading, then the enemies that are not dead, the bonuses not
    /// marked for removal with their icon sprite, and the count of thorns not destroyed.
    /// </summary>
    string World() {
        var text = new StringBuilder("world:");
        GameObject bike = scene.pers.pers;
        if (bike != null && bike.activeSelf) {
            text.Append(" bike ").Append((Vector2)bike.transform.position).Append(" heading ").Append(bike.transform.eulerAngles.z.ToString("0"));
        }
        List<EnemyControll> enemies = EngineHost.FindActive<EnemyControll>().Where(e => !e.death).ToList();
        text.Append(" | enemies ").Append(enemies.Count);
        foreach (EnemyControll enemy in enemies) {
            text.Append(' ').Append("type").Append(enemy.enemyType).Append((Vector2)enemy.transform.position);
        }
        List<BonusScr> bonuses = EngineHost.FindActive<BonusScr>().Where(b => !b.remove).ToList();
        text.Append(" | bonuses ").Append(bonuses.Count);
        foreach (BonusScr bonus in bonuses) {
            // A bonus's icon is its child 0, as the bonus prefab is built.
            text.Append(' ').Append(bonus.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite).Append((Vector2)bonus.transform.position);
        }
        return text.Append(" | thorns flying ").Append(EngineHost.FindActive<WeaponScr>().Count(w => !w.destroy)).ToString();
    }

    /// <summary>Loads the Benchmark03 scene, runs its Start and lists the labels that it made.</summary>
    public static string Benchmark03(int spawnType) {
        EngineHost.Reset();
        GameScene.BuildBenchmark03(spawnType);
        EngineHost.Load("Benchmark03");
        EngineHost.Frame();
        var text = new StringBuilder();
        foreach (TextMeshPro label in EngineHost.FindActive<TextMeshPro>()) {
            text.AppendLine("TextMeshPro '" + label.text + "' size " + label.fontSize + " " + Rgba(label.color) + " " + label.alignment + " at " + (Vector2)label.transform.position);
        }
        foreach (TextMesh label in EngineHost.FindActive<TextMesh>()) {
            text.AppendLine("TextMesh '" + label.text + "' size " + label.fontSize + " " + Rgba(label.color) + " " + label.anchor + " font " + label.font +
                " material " + label.GetComponent<Renderer>().sharedMaterial + " at " + (Vector2)label.transform.position);
        }
        return text.ToString();
    }

    static string Rgba(Color c) {
        // Prints each colour channel as a float in the range 0 to 1.
        return "rgba(" + c.r + ", " + c.g + ", " + c.b + ", " + c.a + ")";
    }
}
