// Stand-in for the Unity engine (UnityEngine): whether physics queries hit trigger colliders.
namespace UnityEngine { public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide } }
