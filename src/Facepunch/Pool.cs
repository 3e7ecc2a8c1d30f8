using System.Collections.Generic;

namespace Facepunch
{
    /// <summary>
    /// Keeps freed objects for reuse: Get hands out a freed one before it makes a new one.
    /// </summary>
    public static class Pool
    {
        static class Store<T>
        {
            public static readonly Stack<T> Items = new Stack<T>();
        }

        public static T Get<T>() where T : class, new()
        {
            return Store<T>.Items.Count > 0 ? Store<T>.Items.Pop() : new T();
        }

        /// <summary>
        /// The caller's reference is set to null, so the object is not used after it is freed.
        /// </summary>
        public static void Free<T>(ref T obj) where T : class
        {
            Store<T>.Items.Push(obj);
            obj = null;
        }

        public static List<T> GetList<T>()
        {
            return Get<List<T>>();
        }

        /// <summary>
        /// The list goes back empty.
        /// </summary>
        public static void FreeList<T>(ref List<T> list)
        {
            list.Clear();
            Free(ref list);
        }
    }
}
