// Stand-in for MonsterLove StateMachine (MonsterLove.StateMachine): <State>_Enter/_Exit/_Update found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> : StateMachineRunner.IMachine where T : struct, IConvertible
    {
        readonly MonoBehaviour component;
        readonly Dictionary<T, Action[]> states = new Dictionary<T, Action[]>(); // Enter, Exit, Update
        Action[] cur;
        bool hasState;
        public T State { get; private set; }
        StateMachine(MonoBehaviour component)
        {
            this.component = component;
            var type = component.GetType();
            foreach (T s in Enum.GetValues(typeof(T)))
            {
                var a = new Action[3];
                var names = new[] { "_Enter", "_Exit", "_Update" };
                for (int i = 0; i < 3; i++)
                    for (var t = type; t != null && a[i] == null; t = t.BaseType)
                    {
                        var m = t.GetMethod(s + names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                        // Only parameterless void methods are bound, so IEnumerator _Enter and
                        // _Exit coroutines, and the _FixedUpdate, _LateUpdate and _Finally methods
                        // that MonsterLove also calls, are never run here.
                        if (m != null && m.ReturnType == typeof(void)) a[i] = (Action)Delegate.CreateDelegate(typeof(Action), component, m);
                    }
                states[s] = a;
            }
        }
        // Adds the runner that calls the current state's _Update every frame, then enters startState.
        public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
        {
            var fsm = new StateMachine<T>(component);
            var runner = component.GetComponent<StateMachineRunner>();
            if (runner == null) runner = component.gameObject.AddComponent<StateMachineRunner>();
            runner.machines.Add(fsm);
            fsm.ChangeState(startState);
            return fsm;
        }
        // Changing to the current state does nothing.
        public void ChangeState(T newState)
        {
            if (hasState && EqualityComparer<T>.Default.Equals(newState, State)) return;
            if (hasState) cur[1]?.Invoke();
            hasState = true;
            State = newState;
            cur = states[newState];
            cur[0]?.Invoke();
        }
        void StateMachineRunner.IMachine.Update() { if (component != null && component.enabled) cur?[2]?.Invoke(); }
    }

    public class StateMachineRunner : MonoBehaviour
    {
        public interface IMachine { void Update(); }
        internal readonly List<IMachine> machines = new List<IMachine>();
        void Update() { foreach (var m in machines.ToArray()) m.Update(); }
    }
}
