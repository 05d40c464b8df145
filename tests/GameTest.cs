using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a known state, as a fresh start of the player would: a new engine, the
/// game's statics back to their first values (singletons, EventManager), an empty save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(SaveDir);
        Restart();
    }

    /// <summary>
    /// A new run of the player on the same save folder (the last run quits first, saving as it
    /// does), optionally with saved progress put in place, up to the first frame of "Boot".
    /// </summary>
    protected void Restart(string gameData = null)
    {
        Engine.Quit();
        if (gameData != null) File.WriteAllText(Path.Combine(SaveDir, "gamedata.json"), gameData);
        Engine.Reset(DataPath, SaveDir);
        ResetStatics();
        UnityEngine.Random.InitState(1);
        Engine.LoadScene("Boot");
        Engine.Step();
    }

    static string DataPath
    {
        get
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Game", "Resources"))) return Path.Combine(d.FullName, "Game");
            throw new DirectoryNotFoundException("Game");
        }
    }

    static void ResetStatics()
    {
        var types = typeof(CGameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToList();
        foreach (Type t in types.ToArray())
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.Assembly == t.Assembly && !types.Contains(b)) types.Add(b);
        foreach (Type t in types)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            if (t.TypeInitializer != null) RunStaticInitializer(t);
        }
    }

    /// <summary>Runs a type's static initializer again (reflection alone will not run it twice).</summary>
    static void RunStaticInitializer(Type t)
    {
        var method = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        ((Action)method.CreateDelegate(typeof(Action)))();
    }

    /// <summary>
    /// A fresh start with the given progress, through login, the room and the map selection (the
    /// current map set as a walk to its node leaves it), into the battle of that map; setUp runs
    /// just before the battle loads.
    /// </summary>
    protected void EnterBattle(int mapId, int passedMaxMapId = 0, Action setUp = null)
    {
        Restart("{\"curPassedMaxMapId\":" + passedMaxMapId + ",\"isPlayedStartVideo\":true}");
        Engine.Run(1);
        Engine.Click("BtnEnter");
        Engine.Click("BtnSingle");
        Engine.Key(KeyCode.Return);
        Engine.Run(2);
        GameDataManager.Instance.curMapId = mapId;
        setUp?.Invoke();
        Engine.Key(KeyCode.Return);
        RunUntil(() => Battle.instance != null && Battle.instance.Players.Count > 0, 5);
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Step();
    }

    /// <summary>Holds a key down until the condition holds, for at most the given seconds, then lets it go.</summary>
    protected static void Hold(KeyCode key, Func<bool> until, float seconds)
    {
        Engine.Press(key);
        RunUntil(until, seconds);
        Engine.Release(key);
        Engine.Step();
    }

    /// <summary>A hit as a bullet gives it, through the object's own BeHit.</summary>
    protected static void Hit(Charater c, int damage, int effect = 0) => c.BeHit(damage, effect, Derection.left, c.transform.position);

    /// <summary>Every active component of a type in the running game.</summary>
    protected static T[] All<T>() => Engine.Roots.ToArray().SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();

    protected static T Find<T>(string name) where T : Component => Engine.Find(name)?.GetComponent<T>();

    public virtual void Dispose()
    {
        // The engine logs an exception in the game's code and goes on, as Unity does: none is expected.
        string exception = Engine.Log.FirstOrDefault(l => l.StartsWith("Exception: "));
        Engine.Quit();
        Directory.Delete(SaveDir, true);
        Xunit.Assert.Null(exception);
    }
}
