using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facepunch
{
    /// <summary>
    /// A MonoBehaviour whose repeating invokes run on the engine's coroutines.
    /// </summary>
    public class FacepunchBehaviour : MonoBehaviour
    {
        private Dictionary<Action, Coroutine> invokes = new Dictionary<Action, Coroutine>();

        /// <summary>
        /// Runs the action after delay seconds, then every repeatRate seconds, each interval varied
        /// by up to randomness either way.
        /// </summary>
        public void InvokeRandomized(Action action, float delay, float repeatRate, float randomness)
        {
            invokes[action] = StartCoroutine(InvokeRepeating(action, delay, repeatRate, randomness));
        }

        /// <summary>
        /// Also works from inside the invoked action: it does not run again.
        /// </summary>
        public void CancelInvoke(Action action)
        {
            if (invokes.TryGetValue(action, out var coroutine))
            {
                invokes.Remove(action);
                StopCoroutine(coroutine);
            }
        }

        IEnumerator InvokeRepeating(Action action, float delay, float repeatRate, float randomness)
        {
            yield return CoroutineEx.waitForSeconds(delay);

            while (true)
            {
                action();
                yield return CoroutineEx.waitForSeconds(repeatRate + UnityEngine.Random.Range(-randomness, randomness));
            }
        }
    }
}
