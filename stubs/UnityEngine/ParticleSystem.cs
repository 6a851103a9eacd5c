// Stand-in for Unity's ParticleSystem: no particles; keeps whether it plays.
namespace UnityEngine;
public class ParticleSystem : Component
{
    bool on;
    public bool isPlaying => on;
    ParticleSystem[] All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    public void Play(bool withChildren = true) { foreach (var s in All(withChildren)) s.on = true; }
    public void Stop(bool withChildren = true) { foreach (var s in All(withChildren)) s.on = false; }
    /// <summary>
    /// Clear does nothing here, while Unity removes the existing particles.
    /// </summary>
    public void Clear(bool withChildren = true) { }
}
