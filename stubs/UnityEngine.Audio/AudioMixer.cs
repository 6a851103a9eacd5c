// Stand-in for Unity's audio mixer (UnityEngine.Audio): keeps the exposed parameters' values, nothing sounds.
using System.Collections.Generic;
namespace UnityEngine.Audio;
public class AudioMixer : Object
{
    readonly Dictionary<string, float> parameters = new();
    public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
    public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
}
public class AudioMixerGroup : Object
{
    public AudioMixer audioMixer;
}
