// Stand-in for the game engine (UnityEngine): a plain replacement with only the members that the
// project calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>
        /// Runs the routine up to its first yield now; Engine.Frame resumes it when it is due.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            running.Add(coroutine);
            if (!coroutine.Resume()) running.Remove(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.stopped = true;
            running.Remove(coroutine);
        }

        internal static void ResumeCoroutines()
        {
            foreach (var coroutine in running.ToArray())
            {
                if (coroutine.owner.destroyed) running.Remove(coroutine);
                else if (!coroutine.stopped && Time.time >= coroutine.resumeAt && !coroutine.Resume()) running.Remove(coroutine);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal float resumeAt;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// False once the routine has ended or was stopped while it ran.
        /// </summary>
        internal bool Resume()
        {
            if (!routine.MoveNext()) return false;
            resumeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
            return !stopped;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
