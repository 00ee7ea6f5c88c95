using System;
using System.Collections.Generic;

namespace Telveren.Tools
{
    /// <summary>
    /// Leak test, switched on by Globals.TestMemory: remembers objects weakly and logs how many of
    /// them are still alive.
    /// </summary>
    public static class MemoryTools
    {
        private static readonly List<KeyValuePair<WeakReference, object>> LeakTest = new List<KeyValuePair<WeakReference, object>>();

        public static void AddObjectToLeakTest(object obj)
        {
            AddObjectToLeakTest(obj, null);
        }

        public static void AddObjectToLeakTest(object obj, object info)
        {
            if (!Globals.TestMemory || obj == null)
                return;
            lock (LeakTest)
            {
                LeakTest.RemoveAll(e => !e.Key.IsAlive);
                LeakTest.Add(new KeyValuePair<WeakReference, object>(new WeakReference(obj), info));
                Globals.Logger.Debug("LeakTest: " + LeakTest.Count + " objects alive, added " + obj.GetType().Name + (info == null ? "" : " (" + info + ")"));
            }
        }
    }
}
