// Stand-in for the Unity engine (UnityEngine): coroutine handles and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    /// <summary>
    /// Unlike Unity, this stub has no WaitForFixedUpdate or WaitForSecondsRealtime.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    // a custom instruction is run as a nested enumerator: it waits while keepWaiting
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }
}
