using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player's game scene on GD's initial values, a temporary PlayerPrefs file, a fresh
/// store and a seeded Random, and runs commands as a user types them.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    protected Player player;

    // GD's values before any test ran.
    static readonly Dictionary<FieldInfo, object> initial = typeof(GD).GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f, f => Copy(f.GetValue(null)));

    protected GameTest() {
        Renew(NPBinding.Billing);
        Renew(NPBinding.GameServices);
        Fresh();
    }

    public void Dispose() {
        EngineHost.Reset();
        File.Delete(prefs);
    }

    /// <summary>GD as at a new start of the program.</summary>
    protected static void Fresh() {
        foreach (KeyValuePair<FieldInfo, object> field in initial) {
            field.Key.SetValue(null, Copy(field.Value));
        }
        UnityEngine.Random.InitState(7);
    }

    static object Copy(object value) {
        return value is List<int> list ? new List<int>(list) : value is string[][] texts ? texts.Select(t => (string[])t.Clone()).ToArray() : value;
    }

    // A stand-in's state as new: what the store remembers, the scores and the signed-in user.
    static void Renew(object live) {
        object fresh = Activator.CreateInstance(live.GetType());
        foreach (FieldInfo field in live.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
            field.SetValue(live, field.GetValue(fresh));
        }
    }

    protected GameControll Game => player.scene.game;
    protected PersController Pers => player.scene.pers;

    protected string Start(Action<GameScene> configure = null) {
        return Captured(() => {
            player = Player.Start(prefs, configure);
            return player.Screen();
        });
    }

    /// <summary>What the command printed, the log included, and the screen after it.</summary>
    protected string Run(string command) {
        return Captured(() => player.Execute(command));
    }

    static string Captured(Func<string> action) {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try {
            string screen = action();
            return log + screen;
        } finally {
            Console.SetOut(console);
        }
    }

    /// <summary>No deaths, no enemies and no bonuses unless a test asks for them.</summary>
    protected static void Calm(GameScene scene) {
        scene.game.persCanDie = false;
        scene.game.createTimerForFirstEnemy = 1e6f;
        scene.game.bonusCreateTimer = 1e6f;
    }

    protected static void Still(GameScene scene) {
        for (int i = 0; i < scene.pers.persTypesProps.persParams.Length; i++) {
            scene.pers.persTypesProps.persParams[i].persBaseSpeed = 0f;
        }
    }

    protected Transform Child(int ui, params int[] path) {
        return path.Aggregate(Game.uiObjects[ui].transform, (node, i) => node.GetChild(i));
    }

    protected string Text(int ui, params int[] path) {
        return Child(ui, path).GetComponent<TMP_Text>().text;
    }

    protected int Points() {
        return int.Parse(Text(13, 1).Split(' ')[0]);
    }

    protected static T[] Active<T>() {
        return EngineHost.FindActive<T>().ToArray();
    }

    /// <summary>Runs short timed runs one after another (the first from the menu), each to its results.</summary>
    protected string PlayRun(bool first = false) {
        return Run(first ? "tap GameControll.PressStartGame" : "tap GameControll.PressRestartGame") + Run(FormattableString.Invariant($"wait {Game.gameTimeSec + Game.bToEWaitTimer + 0.5f}"));
    }
}
