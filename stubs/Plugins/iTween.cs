// Stand-in for the iTween plug-in (move/scale/rotate/shake tweens as a component on the tweened object), with the
// project's keys "isdestroy" (destroy the object when the tween completes) and "destroyedwhendisable" (the tween is
// dropped when its object is disabled).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }

    string method;
    Hashtable args;
    float time = 1f;
    float delay;
    bool local;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    float elapsed;
    bool begun;
    bool reverse;
    Vector3 from;
    Vector3 to;
    Vector3[] path;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "moveto");
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "movefrom");
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scaleto");
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Hash("scale", scale, "time", time), "scaleto");
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Hash("scale", scale, "time", time), "scalefrom");
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Launch(target, Hash("rotation", rotation, "time", time), "rotateto");
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotateadd");
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Hash("amount", amount, "time", time), "shake");
    }

    static void Launch(GameObject target, Hashtable args, string method)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            a[e.Key.ToString().ToLower()] = e.Value;
        }
        // Any tween already on the target whose method starts with the same four letters is
        // destroyed, so a new rotateto also cancels a running rotateadd. iTween's own conflict
        // check leaves a running tween of the same kind alone when its method differs.
        string family = method.Substring(0, 4);
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (other.method.StartsWith(family))
            {
                Destroy(other);
            }
        }
        iTween tw = target.AddComponent<iTween>();
        tw.method = method;
        tw.args = a;
        // iTween's speed key, which sets the duration from the distance to travel, is not read
        // here, so a tween given only a speed runs for the default one second.
        if (a.ContainsKey("time")) tw.time = Convert.ToSingle(a["time"]);
        if (a.ContainsKey("delay")) tw.delay = Convert.ToSingle(a["delay"]);
        if (a.ContainsKey("islocal")) tw.local = (bool)a["islocal"];
        else if (method == "rotateadd") tw.local = true;
        if (a["easetype"] is string) tw.ease = (EaseType)Enum.Parse(typeof(EaseType), (string)a["easetype"], true);
        else if (a.ContainsKey("easetype")) tw.ease = (EaseType)a["easetype"];
        if (a["looptype"] is string) tw.loop = (LoopType)Enum.Parse(typeof(LoopType), (string)a["looptype"], true);
        else if (a.ContainsKey("looptype")) tw.loop = (LoopType)a["looptype"];
    }

    Vector3 position
    {
        get { return local ? transform.localPosition : transform.position; }
        set
        {
            if (local) transform.localPosition = value;
            else transform.position = value;
        }
    }

    Vector3 euler
    {
        get { return local ? transform.localEulerAngles : transform.eulerAngles; }
        set
        {
            if (local) transform.localRotation = Quaternion.Euler(value);
            else transform.rotation = Quaternion.Euler(value);
        }
    }

    void Begin()
    {
        if (method == "moveto" || method == "movefrom")
        {
            from = position;
            Vector3[] p = args["path"] as Vector3[];
            if (p != null)
            {
                bool prepend = p.Length == 0 || (!Equals(args["movetopath"], false) && p[0] != from);
                path = new Vector3[p.Length + (prepend ? 1 : 0)];
                path[0] = from;
                p.CopyTo(path, prepend ? 1 : 0);
                return;
            }
            to = (Vector3)args["position"];
        }
        else if (method.StartsWith("scale"))
        {
            from = transform.localScale;
            to = (Vector3)args["scale"];
        }
        else if (method == "rotateto")
        {
            from = euler;
            to = (Vector3)args["rotation"];
            to = new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
        }
        else if (method == "rotateadd")
        {
            from = euler;
            to = from + (Vector3)args["amount"];
        }
        else
        {
            from = position;
            to = (Vector3)args["amount"];
        }
        // This swap happens only once the delay has passed, so during a delay a movefrom or
        // scalefrom object stays where it was. iTween's MoveFrom and ScaleFrom jump to the given
        // value at once and tween back from there.
        if (method.EndsWith("from"))
        {
            Vector3 v = from;
            from = to;
            to = v;
        }
    }

    static float DeltaAngle(float a, float b)
    {
        return ((b - a) % 360f + 540f) % 360f - 180f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (!begun)
        {
            if (elapsed < delay)
            {
                return;
            }
            elapsed -= delay;
            begun = true;
            Begin();
        }
        float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(reverse ? 1f - p : p);
        if (p < 1f)
        {
            return;
        }
        // Only a tween with no loop reaches Complete, so a looping tween never sends oncomplete.
        // The onstart and onupdate keys that iTween offers are not read anywhere here.
        if (loop == LoopType.none)
        {
            Complete();
            return;
        }
        elapsed = 0f;
        if (loop == LoopType.pingPong)
        {
            reverse = !reverse;
        }
    }

    void Apply(float p)
    {
        float e = p >= 1f ? 1f : p <= 0f ? 0f : Ease(ease, p);
        if (method == "shake")
        {
            float k = 1f - p;
            position = p >= 1f ? from : from + new Vector3(UnityEngine.Random.Range(-to.x, to.x) * k, UnityEngine.Random.Range(-to.y, to.y) * k, UnityEngine.Random.Range(-to.z, to.z) * k);
        }
        else if (path != null)
        {
            position = PathPoint(e);
        }
        else if (method.StartsWith("move"))
        {
            position = from + (to - from) * e;
        }
        else if (method.StartsWith("scale"))
        {
            transform.localScale = from + (to - from) * e;
        }
        else
        {
            euler = from + (to - from) * e;
        }
    }

    // Catmull-Rom through the path points, with a mirrored control point at each end, as iTween does.
    Vector3 PathPoint(float t)
    {
        int n = path.Length;
        if (n == 1)
        {
            return path[0];
        }
        Vector3[] pts = new Vector3[n + 2];
        path.CopyTo(pts, 1);
        pts[0] = path[0] + (path[0] - path[1]);
        pts[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
        int sections = n - 1;
        int cur = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
        float u = t * sections - cur;
        Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    void Complete()
    {
        string callback = args["oncomplete"] as string;
        if (!string.IsNullOrEmpty(callback))
        {
            GameObject target = args["oncompletetarget"] as GameObject;
            if (target == null)
            {
                target = gameObject;
            }
            if (args["oncompleteparams"] != null)
            {
                target.SendMessage(callback, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
            }
        }
        Destroy(this);
        if (Equals(args["isdestroy"], true))
        {
            Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        if (Equals(args["destroyedwhendisable"], true))
        {
            Destroy(this);
        }
    }

    static float Bounce(float v)
    {
        if (v < 1f / 2.75f) return 7.5625f * v * v;
        if (v < 2f / 2.75f) return 7.5625f * (v -= 1.5f / 2.75f) * v + 0.75f;
        if (v < 2.5f / 2.75f) return 7.5625f * (v -= 2.25f / 2.75f) * v + 0.9375f;
        return 7.5625f * (v -= 2.625f / 2.75f) * v + 0.984375f;
    }

    static float Elastic(float v, float p)
    {
        return Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - p / 4f) * (2f * Mathf.PI) / p);
    }

    static float Ease(EaseType type, float v)
    {
        const float s = 1.70158f;
        float w = v * 2f;
        switch (type)
        {
            case EaseType.easeInQuad: return v * v;
            case EaseType.easeOutQuad: return -v * (v - 2f);
            case EaseType.easeInOutQuad: return w < 1f ? 0.5f * w * w : -0.5f * ((w - 1f) * (w - 3f) - 1f);
            case EaseType.easeInCubic: return v * v * v;
            case EaseType.easeOutCubic: v -= 1f; return v * v * v + 1f;
            case EaseType.easeInOutCubic: if (w < 1f) return 0.5f * w * w * w; w -= 2f; return 0.5f * (w * w * w + 2f);
            case EaseType.easeInQuart: return v * v * v * v;
            case EaseType.easeOutQuart: v -= 1f; return 1f - v * v * v * v;
            case EaseType.easeInOutQuart: if (w < 1f) return 0.5f * w * w * w * w; w -= 2f; return -0.5f * (w * w * w * w - 2f);
            case EaseType.easeInQuint: return v * v * v * v * v;
            case EaseType.easeOutQuint: v -= 1f; return v * v * v * v * v + 1f;
            case EaseType.easeInOutQuint: if (w < 1f) return 0.5f * w * w * w * w * w; w -= 2f; return 0.5f * (w * w * w * w * w + 2f);
            case EaseType.easeInSine: return 1f - Mathf.Cos(v * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(v * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * v) - 1f);
            case EaseType.easeInExpo: return Mathf.Pow(2f, 10f * (v - 1f));
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * v);
            case EaseType.easeInOutExpo: return w < 1f ? 0.5f * Mathf.Pow(2f, 10f * (w - 1f)) : 0.5f * (2f - Mathf.Pow(2f, -10f * (w - 1f)));
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - v * v);
            case EaseType.easeOutCirc: v -= 1f; return Mathf.Sqrt(1f - v * v);
            case EaseType.easeInOutCirc: if (w < 1f) return -0.5f * (Mathf.Sqrt(1f - w * w) - 1f); w -= 2f; return 0.5f * (Mathf.Sqrt(1f - w * w) + 1f);
            case EaseType.spring: return (Mathf.Sin(v * Mathf.PI * (0.2f + 2.5f * v * v * v)) * Mathf.Pow(1f - v, 2.2f) + v) * (1f + 1.2f * (1f - v));
            case EaseType.easeInBounce: return 1f - Bounce(1f - v);
            case EaseType.easeOutBounce: return Bounce(v);
            case EaseType.easeInOutBounce: return v < 0.5f ? (1f - Bounce(1f - w)) * 0.5f : Bounce(w - 1f) * 0.5f + 0.5f;
            case EaseType.easeInBack: return v * v * ((s + 1f) * v - s);
            case EaseType.easeOutBack: v -= 1f; return v * v * ((s + 1f) * v + s) + 1f;
            case EaseType.easeInOutBack: if (w < 1f) return 0.5f * w * w * ((s * 1.525f + 1f) * w - s * 1.525f); w -= 2f; return 0.5f * (w * w * ((s * 1.525f + 1f) * w + s * 1.525f) + 2f);
            case EaseType.easeInElastic: return -Mathf.Pow(2f, 10f * (v - 1f)) * Mathf.Sin((v - 1.075f) * (2f * Mathf.PI) / 0.3f);
            case EaseType.easeOutElastic: return Elastic(v, 0.3f) + 1f;
            case EaseType.easeInOutElastic: return w < 1f ? -0.5f * Mathf.Pow(2f, 10f * (w - 1f)) * Mathf.Sin((w - 1f - 0.1125f) * (2f * Mathf.PI) / 0.45f) : Elastic(w - 1f, 0.45f) * 0.5f + 1f;
            default: return v;
        }
    }
}
