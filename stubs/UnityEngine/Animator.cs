// Stand-in for Unity's Animator: no clips; keeps the state played, its normalized time (1 per second times speed) and the parameters.
using System.Collections.Generic;
namespace UnityEngine;
public class Animator : Behaviour
{
    public RuntimeAnimatorController runtimeAnimatorController;
    string state = "";
    float t0 = Time.time, n0, sp = 1;
    readonly Dictionary<string, float> ps = new();
    float N => n0 + (Time.time - t0) * sp;
    public float speed { get => sp; set { n0 = N; t0 = Time.time; sp = value; } }
    public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        bool keep = float.IsNegativeInfinity(normalizedTime);
        if (keep && stateName == state) return; // as Unity: the state already playing is not restarted
        state = stateName; n0 = keep ? 0 : normalizedTime; t0 = Time.time;
    }
    public void Rebind() { state = ""; n0 = 0; t0 = Time.time; ps.Clear(); }
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = N, length = 1, state = state };
    public void SetTrigger(string name) => ps[name] = 1;
    public void ResetTrigger(string name) => ps.Remove(name);
    public void SetBool(string name, bool value) => ps[name] = value ? 1 : 0;
    public void SetInteger(string name, int value) => ps[name] = value;
    public void SetFloat(string name, float value) => ps[name] = value;
    public bool GetBool(string name) => GetFloat(name) != 0;
    public int GetInteger(string name) => (int)GetFloat(name);
    public float GetFloat(string name) => ps.TryGetValue(name, out var v) ? v : 0;
}
public struct AnimatorStateInfo
{
    public float normalizedTime, length;
    internal string state;
    public bool IsName(string name) => name == state || name == "Base Layer." + state;
}
public class RuntimeAnimatorController : Object { }
