// Stand-in for the game engine (UnityEngine): a plain replacement with only the members that the
// project calls.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        bool awake;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object's components and those of its children, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(gameObject.components.OfType<T>());
            foreach (var child in transform.children) found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        internal void Activate()
        {
            if (!awake)
            {
                awake = true;
                SendMessage("Awake");
            }
            if (this is Behaviour behaviour && behaviour.enabled) SendMessage("OnEnable");
        }

        /// <summary>
        /// Calls the engine message of that name, private ones included, as the engine does.
        /// </summary>
        internal void SendMessage(string message)
        {
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }
}
