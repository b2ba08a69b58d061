/*
 * One plain object of a type, made on first use; Singletons.ResetAll drops them all for a fresh start.
 */
using System;
using System.Collections.Generic;

namespace Singleton
{
    public class CSharpSingleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                    Singletons.resets.Add(() => _instance = null);
                }
                return _instance;
            }
        }
    }

    public static class Singletons
    {
        internal static readonly List<Action> resets = new List<Action>();

        public static void ResetAll()
        {
            foreach (var reset in resets) reset();
            resets.Clear();
        }
    }
}
