// Stand-in for the iTween tweening plug-in: each call adds one iTween component to the target,
// which after its delay tweens position, scale, sprite alpha or a plain number to the given values.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInCubic, easeOutBack }
    public enum LoopType { pingPong }

    // Set by the static calls after AddComponent (which already ran OnEnable).
    string kind;
    Hashtable args;

    bool running;
    float waited, elapsed, duration;
    EaseType ease;
    bool pingPong;
    float[] from, to;
    bool[] axes = new bool[3];
    List<SpriteRenderer> renderers = new List<SpriteRenderer>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd trailing argument is dropped here, while iTween's Hash logs an error and returns
        // null when given an odd number of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

    static void Launch(GameObject target, Hashtable args, string kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
    }

    float Num(string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    void Update()
    {
        if (!running)
        {
            if (waited < Num("delay", 0))
            {
                waited += Time.deltaTime;
                return;
            }
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Min(elapsed / duration, 1) : 1;
        Apply(Ease(t));
        if (t < 1) return;

        if (pingPong)
        {
            float[] swap = from;
            from = to;
            to = swap;
            elapsed -= duration;
            return;
        }
        string complete = args["oncomplete"] as string;
        if (complete != null)
        {
            GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
            target.transform.SendMessage(complete);
        }
        Destroy(this);
    }

    // Takes the start values as they are now, and the end values from the arguments.
    void Begin()
    {
        running = true;
        object easeArg = args["easeType"];
        // With no easeType given, this stub eases linearly, while iTween falls back to its default
        // ease type, easeOutExpo.
        ease = easeArg == null ? EaseType.linear
            : easeArg is EaseType ? (EaseType)easeArg
            : (EaseType)Enum.Parse(typeof(EaseType), easeArg.ToString());
        object loopArg = args["loopType"];
        pingPong = loopArg != null && loopArg.ToString() == LoopType.pingPong.ToString();

        if (kind == "move" || kind == "scale")
        {
            Vector3 v = kind == "move" ? transform.position : transform.localScale;
            from = new float[] { v.x, v.y, v.z };
            to = new float[] { v.x, v.y, v.z };
            string[] names = { "x", "y", "z" };
            for (int i = 0; i < 3; i++)
            {
                axes[i] = args.Contains(names[i]);
                if (axes[i]) to[i] = Num(names[i], 0);
            }
        }
        else if (kind == "color")
        {
            // Only the alpha of SpriteRenderer colors is tweened here, taken from the "a"
            // argument; iTween's ColorTo can also tween r, g and b or a whole color.
            bool children = !args.Contains("includechildren") || Convert.ToBoolean(args["includechildren"]);
            Collect(transform, children);
            from = new float[renderers.Count];
            to = new float[renderers.Count];
            for (int i = 0; i < renderers.Count; i++)
            {
                from[i] = renderers[i].color.a;
                to[i] = Num("a", from[i]);
            }
        }
        else
        {
            from = new float[] { Num("from", 0) };
            to = new float[] { Num("to", 0) };
        }

        if (args.Contains("time"))
        {
            duration = Num("time", 1);
        }
        else if (args.Contains("speed"))
        {
            float sum = 0;
            for (int i = 0; i < from.Length; i++) sum += (to[i] - from[i]) * (to[i] - from[i]);
            duration = (float)Math.Sqrt(sum) / Num("speed", 1);
        }
        else
        {
            duration = 1;
        }
    }

    void Collect(Transform t, bool children)
    {
        SpriteRenderer r = t.GetComponent<SpriteRenderer>();
        if (r != null) renderers.Add(r);
        if (!children) return;
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), true);
        }
    }

    float Ease(float t)
    {
        if (ease == EaseType.easeInCubic) return t * t * t;
        if (ease == EaseType.easeOutBack)
        {
            const float s = 1.70158f;
            t -= 1;
            return t * t * ((s + 1) * t + s) + 1;
        }
        return t;
    }

    void Apply(float e)
    {
        float[] v = new float[from.Length];
        for (int i = 0; i < v.Length; i++) v[i] = from[i] + (to[i] - from[i]) * e;

        if (kind == "move" || kind == "scale")
        {
            Vector3 p = kind == "move" ? transform.position : transform.localScale;
            if (axes[0]) p.x = v[0];
            if (axes[1]) p.y = v[1];
            if (axes[2]) p.z = v[2];
            if (kind == "move") transform.position = p;
            else transform.localScale = p;
        }
        else if (kind == "color")
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                Color c = renderers[i].color;
                c.a = v[i];
                renderers[i].color = c;
            }
        }
        else
        {
            string update = args["onupdate"] as string;
            if (update != null)
            {
                GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
                target.transform.SendMessage(update, v[0]);
            }
        }
    }
}
