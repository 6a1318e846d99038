using System.Collections.Generic;

namespace Ralviza
{
    public static class EventDispatcher
    {
        static readonly List<System.Delegate> listeners = new List<System.Delegate>();

        /// <summary>
        /// Drops the listeners whose object was destroyed, as happens when a scene is left.
        /// </summary>
        public static void RemoveRedundancies()
        {
            listeners.RemoveAll(listener => listener.Target is UnityEngine.Object owner && owner == null);
        }
    }
}
