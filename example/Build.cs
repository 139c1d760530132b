// Helpers of the scene builder: the host's part of making objects as a scene file would hold them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Build
{
    /// <summary>
    /// Parents with worldPositionStays false, so the new object keeps its local values under the
    /// parent instead of being moved to hold its world place; the active flag is applied only after
    /// parenting.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Sets the local position after parenting, so the position is relative to the parent:
    /// Obj("Attach", engine, (0, 1, 0)) sits one unit above the engine.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Same as Obj, but the object is created with a RectTransform from the start, so UI components
    /// can be laid out under a canvas.
    /// </summary>
    public static GameObject UI(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Every button made here gets the click sound component; a caption becomes a child label named
    /// after the button, so Button("Rank", p, f, "RANKS") gets a child RankLabel showing RANKS.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, string caption = null)
    {
        GameObject go = UI(name, parent);
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddPersistentListener(onClick);
        go.AddComponent<ButtonClickAudio>();
        if (caption != null) Label(name + "Label", go.transform, caption);
        return b;
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    public static AnimationClip Anim(string name, float length, Vector3 move = default(Vector3))
    {
        return new AnimationClip { name = name, length = length, localMove = move };
    }

    /// <summary>
    /// The first clip becomes the default and an empty list leaves none; automatic play is switched
    /// off, so a caller that wants it turns it back on.
    /// </summary>
    public static Animation Animation(GameObject go, params AnimationClip[] clips)
    {
        Animation a = go.AddComponent<Animation>();
        a.clips = clips;
        a.clip = clips.Length > 0 ? clips[0] : null;
        a.playAutomatically = false;
        return a;
    }

    public static AudioSource Source(string name, Transform parent, AudioClip clip = null)
    {
        AudioSource s = Add<AudioSource>(name, parent);
        s.clip = clip;
        return s;
    }

    public static ParticleSystem Particles(string name, Transform parent, bool loop = true)
    {
        ParticleSystem p = Add<ParticleSystem>(name, parent);
        p.loop = loop;
        return p;
    }

    public static GameObject Prefab(GameObject go)
    {
        Player.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// A straight curve over time 0 to 1: Line(0, 0.5f) evaluates to 0.25 at time 0.5.
    /// </summary>
    public static AnimationCurve Line(float from, float to)
    {
        return AnimationCurve.Linear(0, from, 1, to);
    }

    /// <summary>Every AudioClip field of the list gets a clip named after the field.</summary>
    public static AudioClipList Clips()
    {
        // Reflection fills each public field typed exactly AudioClip; reachMars is an array, so
        // the loop skips it and it gets its two clips by hand.
        AudioClipList clips = new AudioClipList();
        foreach (var f in typeof(AudioClipList).GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(clips, Clip(f.Name));
        }
        clips.reachMars = new[] { Clip("reachMars01"), Clip("reachMars02") };
        return clips;
    }
}
