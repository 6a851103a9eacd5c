// Stand-in for Unity's Animator: keeps the state played, its normalized time (per second times speed, over the state's clip length) and the parameters; a clip's animation events are sent to the scripts on the animator's object as its time passes them.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine;
public class Animator : Behaviour
{
    public RuntimeAnimatorController runtimeAnimatorController;
    static readonly List<Animator> withEvents = new();
    string state = "";
    float t0 = Time.time, n0, sp = 1, fired;
    AnimationClip clip;
    readonly Dictionary<string, float> parameters = new();
    float ClipLength => clip != null && clip.length > 0 ? clip.length : 1;
    float NormalizedTime => n0 + (Time.time - t0) * sp / ClipLength;
    public float speed { get => sp; set { n0 = NormalizedTime; t0 = Time.time; sp = value; } }
    public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        bool keep = float.IsNegativeInfinity(normalizedTime);
        if (keep && stateName == state) return; // as Unity: the state already playing is not restarted
        state = stateName; n0 = keep ? 0 : normalizedTime; t0 = Time.time;
        clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
        fired = n0 * ClipLength - 1e-4f;
        if (clip != null && clip.events.Length > 0 && !withEvents.Contains(this)) withEvents.Add(this);
    }
    public void Rebind() { state = ""; n0 = 0; t0 = Time.time; parameters.Clear(); clip = null; }
    // each frame after Update: a disabled animator stands still; events between the last frame and now are sent
    internal static void Step()
    {
        foreach (var a in withEvents.ToArray())
        {
            if (a.m_GO is null || a.clip == null || a == null) { withEvents.Remove(a); continue; }
            if (!a.isActiveAndEnabled) { a.t0 += Time.deltaTime; continue; }
            var clip = a.clip;
            float now = Mathf.Min(a.NormalizedTime * a.ClipLength, clip.length);
            foreach (var e in clip.events)
                if (e.time > a.fired && e.time <= now)
                    foreach (var b in a.GetComponents<MonoBehaviour>()) Engine.Call(b, Engine.Find(b.GetType(), e.functionName));
            a.fired = now;
        }
    }
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = NormalizedTime, length = ClipLength, state = state };
    public void SetTrigger(string name) => parameters[name] = 1;
    public void ResetTrigger(string name) => parameters.Remove(name);
    public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
    public void SetInteger(string name, int value) => parameters[name] = value;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public bool GetBool(string name) => GetFloat(name) != 0;
    public int GetInteger(string name) => (int)GetFloat(name);
    public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0;
}
public struct AnimatorStateInfo
{
    public float normalizedTime, length;
    internal string state;
    public bool IsName(string name) => name == state || name == "Base Layer." + state;
}
public class RuntimeAnimatorController : Object
{
    public AnimationClip[] animationClips = new AnimationClip[0];
}
public class AnimationClip : Object
{
    public float length = 1;
    public AnimationEvent[] events = new AnimationEvent[0];
}
public class AnimationEvent
{
    public float time;
    public string functionName;
}
