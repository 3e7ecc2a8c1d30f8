// Stand-in for the game engine (UnityEngine): a plain replacement with only the members that the
// project calls. It renders nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Destroys at once, not at the end of the frame. A GameObject takes its children and
        /// components with it; each destroyed component gets its OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;

            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (var component in gameObject.components.ToArray()) Destroy(component);
                GameObject.live.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.SendMessage("OnDestroy");
            }
        }

        /// <summary>
        /// Live GameObjects and their components, disabled ones included.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var gameObject in GameObject.live)
            {
                if (gameObject is T self) found.Add(self);
                found.AddRange(gameObject.components.OfType<T>());
            }
            return found.ToArray();
        }

        public override string ToString() => name + " (" + GetType().Name + ")";
    }
}
