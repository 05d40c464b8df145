// The host's and the tests' handle on the stand-in engine (no Unity counterpart): start from a known
// state, load a scene, run frames, press keys, click, drag and type into the active objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Engine
{
    /// <summary>Destroys every object and resets time, input, the log and the asset cache.</summary>
    public static void Reset(string dataPath, string persistentDataPath)
    {
        Player.Reset();
        Time.Reset();
        UnityEngine.Input.Reset();
        Resources.Reset();
        Debug.Lines.Clear();
        Debug.errorCount = 0;
        Application.dataPath = dataPath;
        Application.persistentDataPath = persistentDataPath;
    }

    /// <summary>Ends the run as the player quits: every object is destroyed, so OnDestroy runs.</summary>
    public static void Quit() => Player.Reset();

    /// <summary>Loads a scene now, as the player loads its first scene.</summary>
    public static void LoadScene(string name) => SceneManager.Load(name);

    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++) Player.Frame();
    }

    /// <summary>Runs frames for the given seconds of unscaled time.</summary>
    public static void Run(float seconds) => Step(Math.Max(1, (int)Math.Round(seconds / Time.Step)));

    public static void Press(KeyCode key) => UnityEngine.Input.Feed(key, true);
    public static void Release(KeyCode key) => UnityEngine.Input.Feed(key, false);

    /// <summary>Presses a key, holds it for the given seconds (at least a frame), releases it.</summary>
    public static void Key(KeyCode key, float seconds = 0)
    {
        Press(key);
        Run(seconds);
        Release(key);
        Step();
    }

    public static IReadOnlyList<GameObject> Roots => Player.Roots;
    public static IReadOnlyList<string> Log => Debug.Lines;
    public static int Errors => Debug.errorCount;

    /// <summary>The first active object with this name, or whose path ends with this "a/b" path.</summary>
    public static GameObject Find(string nameOrPath)
    {
        foreach (GameObject root in Player.Roots.ToArray())
        {
            GameObject found = Find(root, nameOrPath);
            if (found != null) return found;
        }
        return null;
    }
    static GameObject Find(GameObject go, string nameOrPath)
    {
        if (!go.activeInHierarchy) return null;
        if (PathOf(go) == nameOrPath || PathOf(go).EndsWith("/" + nameOrPath)) return go;
        foreach (Transform child in go.transform) { GameObject f = Find(child.gameObject, nameOrPath); if (f != null) return f; }
        return null;
    }
    public static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>
    /// Pointer down, up and click on the object, each going to the nearest handler above it; the
    /// pointer is held down for the given seconds, with frames running, before it is released.
    /// </summary>
    public static bool Click(string nameOrPath, float seconds = 0)
    {
        GameObject go = Find(nameOrPath);
        if (go == null) return false;
        var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        if (seconds > 0) Run(seconds);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        return true;
    }

    /// <summary>Presses on the object, drags the pointer by the offset, holds it there for the given seconds, releases it.</summary>
    public static bool Drag(string nameOrPath, Vector2 offset, float seconds)
    {
        GameObject go = Find(nameOrPath);
        if (go == null) return false;
        var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        data.position += offset;
        Send<IDragHandler>(go, h => h.OnDrag(data));
        Run(seconds);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        return true;
    }
    static void Send<T>(GameObject go, Action<T> call)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T[] handlers = t.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToArray();
            if (handlers.Length == 0) continue;
            foreach (T h in handlers) call(h);
            return;
        }
    }

    /// <summary>
    /// Sets the text of the InputField on (or under) the named object; on a Dropdown, picks the
    /// option with that text as a user's pick does.
    /// </summary>
    public static bool Type(string nameOrPath, string text)
    {
        GameObject go = Find(nameOrPath);
        if (go?.GetComponent<Dropdown>() is Dropdown dropdown)
        {
            int index = dropdown.options.FindIndex(o => o.text == text);
            if (index >= 0) dropdown.value = index;
            return index >= 0;
        }
        InputField field = go?.GetComponentInChildren<InputField>();
        if (field == null) return false;
        field.text = text;
        return true;
    }
}
