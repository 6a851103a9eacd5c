/*
 * DelayedExecute starts a coroutine on the runner, which is made on first use. The coroutine sums
 * frame times until the delay is reached, then calls the action once. Its Coroutine handle can be
 * passed to KillTimerIfNotNull to cancel the call.
 */
using System;
using System.Collections;
using UnityEngine;

// Delayed calls, run as coroutines on a hidden runner object that survives scene loads.
public static class Timer
{
    class Runner : MonoBehaviour
    {
    }

    static Runner _runner;

    static Runner runner
    {
        get
        {
            if (_runner == null)
            {
                var go = new GameObject("Timer");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            return _runner;
        }
    }

    public static Coroutine DelayedExecute(Action action, float delay, bool unscaled = false)
    {
        return runner.StartCoroutine(Run(action, delay, unscaled));
    }

    static IEnumerator Run(Action action, float delay, bool unscaled)
    {
        // A delay of zero or less calls the action at once, inside DelayedExecute.
        for (float elapsed = 0f; elapsed < delay; elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
            yield return null;
        action();
    }

    public static void KillTimerIfNotNull(Coroutine timer)
    {
        if (timer != null && _runner != null)
            _runner.StopCoroutine(timer);
    }
}
