// Stand-in for the Unity engine (UnityEngine): the space a transform operation is given in.
namespace UnityEngine { public enum Space { World, Self } }
