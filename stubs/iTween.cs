// Stand-in for the iTween animation library (iTween.MoveTo, iTween.Hash): plain replacement so the
// game's code runs without it. MoveTo moves the object's position to "position" over "time" seconds
// (scaled time, iTween's default easeOutExpo) and then calls "oncomplete" if it is an Action.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;
    Action onComplete;

    /// <summary>Builds the argument table from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = args["position"] is Vector3 p ? p : tween.from;
        tween.duration = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f;
        tween.onComplete = args["oncomplete"] as Action;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        float eased = t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        transform.position = from + (to - from) * eased;
        if (t < 1f) return;
        Destroy(this);
        onComplete?.Invoke();
    }
}
