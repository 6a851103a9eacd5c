// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of scripts (coroutines, Invoke).
using System.Collections;
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Live, m_Started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.Find(GetType(), methodName) ?? Engine.Find(GetType(), methodName, typeof(object));
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return Engine.Run(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine is not null && ReferenceEquals(routine.owner, this)) Engine.Stop(routine); }
        public void StopCoroutine(IEnumerator routine) => Engine.StopAll(this, c => c.root == routine);
        // as Unity: the name form only stops coroutines that were started by name
        public void StopCoroutine(string methodName) => Engine.StopAll(this, c => c.name == methodName);
        public void StopAllCoroutines() => Engine.StopAll(this);
        public void Invoke(string methodName, float time)
        {
            if (Engine.Find(GetType(), methodName) == null) Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called.");
            else Engine.invokes.Add((this, methodName, Time.time + time));
        }
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.o, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.o, this) && i.m == methodName);
        public bool IsInvoking() => Engine.invokes.Exists(i => ReferenceEquals(i.o, this));
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => ReferenceEquals(i.o, this) && i.m == methodName);
    }
}
