// Stand-in for the iTween plug-in: FadeTo, MoveAdd, MoveUpdate and AudioTo tween a value of a GameObject
// over the stand-in engine's frames, through an iTween component on that object. A call identical to the
// one running is ignored, a different one replaces it, and a tween ends on its target exactly.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    class Tween
    {
        public string call;
        public Vector3 from;
        public Vector3 to;
        public float time;
        public float elapsed;
        public Action<Vector3> apply;
    }

    Dictionary<string, Tween> tweens = new Dictionary<string, Tween>();

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        Material material = target.renderer.material;
        Begin(target, "fade", alpha + "/" + time, new Vector3(material.color.a, 0, 0), new Vector3(alpha, 0, 0), time,
            v => material.color = new Color(material.color.r, material.color.g, material.color.b, v.x));
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        AudioSource source = target.audio;
        Begin(target, "audio", volume + "/" + time, new Vector3(source.volume, 0, 0), new Vector3(volume, 0, 0), time,
            v => source.volume = v.x);
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        Begin(target, "move", amount.x + "," + amount.y + "," + amount.z + "/" + time, t.position, t.position + amount, time,
            v => t.position = v);
    }

    // Moves a part of the way toward the target, the larger the shorter the time.
    public static void MoveUpdate(GameObject target, Vector3 position, float time)
    {
        Transform t = target.transform;
        t.position += (position - t.position) * Math.Min(1f, 10f * Time.deltaTime / time);
    }

    static void Begin(GameObject target, string kind, string call, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        Tween running;
        if (tween.tweens.TryGetValue(kind, out running) && running.call == call)
            return;
        tween.tweens.Remove(kind);
        if (time <= 0)
            apply(to);
        else
            tween.tweens[kind] = new Tween { call = call, from = from, to = to, time = time, apply = apply };
    }

    void Update()
    {
        foreach (KeyValuePair<string, Tween> pair in new List<KeyValuePair<string, Tween>>(tweens))
        {
            Tween t = pair.Value;
            t.elapsed += Time.deltaTime;
            if (t.elapsed < t.time)
            {
                t.apply(t.from + (t.to - t.from) * (t.elapsed / t.time));
            }
            else
            {
                t.apply(t.to);
                tweens.Remove(pair.Key);
            }
        }
    }
}
