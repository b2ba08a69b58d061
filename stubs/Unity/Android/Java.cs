// Stands in for the Java VM behind AndroidJavaObject: Java class names mapped to C# stand-ins, calls matched by name, callbacks on the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Device
{
    public static class Java
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        /// <summary>
        /// Only these names and ones added by Register resolve; any other Java class throws
        /// ClassNotFoundException here, even a standard Android one.
        /// </summary>
        static Java()
        {
            Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
            Register("android.provider.Settings$Secure", typeof(SettingsSecure));
            Register("com.arrow.helper.channel.UnityChannelHelper", typeof(UnityChannelHelper));
            Register("com.mars.sdk.AdsBridge", typeof(AdsBridge));
            Register("com.mars.sdk.MarsBridge", typeof(MarsBridge));
        }

        public static void Register(string javaClass, Type standIn) { lock (classes) classes[javaClass] = standIn; }

        internal static Type Find(string javaClass)
        {
            lock (classes)
                if (classes.TryGetValue(javaClass, out var t)) return t;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + javaClass);
        }

        internal static object New(Type type, string javaClass, object[] args)
        {
            foreach (var c in type.GetConstructors())
                if (Convert(c.GetParameters(), args, out var conv)) return c.Invoke(conv);
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + javaClass + " for " + args.Length + " args");
        }

        internal static object Invoke(AndroidJavaObject self, object target, string name, object[] args)
        {
            args ??= Array.Empty<object>();
            object[] conv = null;
            var m = self.StandIn == null ? null : Match(self.StandIn, target != null, name, args, out conv);
            if (m == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + (target == null ? "static " : "") + name + " in " + self.ClassName);
            return Run(m, target, conv);
        }

        internal static object GetStatic(AndroidJavaObject self, string name)
        {
            var f = self.StandIn?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return f.GetValue(null);
            var p = self.StandIn?.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
            if (p != null) return p.GetValue(null);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name + " in " + self.ClassName);
        }

        internal static T Return<T>(object value)
        {
            if (value == null) return default;
            if (value is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                string name;
                lock (classes) name = classes.FirstOrDefault(kv => kv.Value == value.GetType()).Key ?? value.GetType().FullName;
                return (T)(object)new AndroidJavaObject(name, value.GetType(), value);
            }
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        internal static MethodInfo Match(Type type, bool instance, string name, object[] args, out object[] converted)
        {
            var flags = BindingFlags.Public | (instance ? BindingFlags.Instance : BindingFlags.Static);
            foreach (var m in type.GetMethods(flags))
                if (m.Name == name && Convert(m.GetParameters(), args, out converted)) return m;
            converted = null;
            return null;
        }

        /// <summary>
        /// Unlike Java overload lookup, IConvertible arguments are converted to primitive or string
        /// parameters, so a string "5" passes an int parameter as 5, and the first method that fits
        /// in reflection order wins.
        /// </summary>
        static bool Convert(ParameterInfo[] ps, object[] args, out object[] conv)
        {
            conv = new object[args.Length];
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var pt = ps[i].ParameterType;
                object a = args[i];
                if (a is AndroidJavaObject jo && !pt.IsInstanceOfType(a)) a = jo.Target;
                if (a == null) { if (pt.IsValueType) return false; }
                else if (!pt.IsInstanceOfType(a))
                {
                    if (!(a is IConvertible) || !(pt.IsPrimitive || pt == typeof(string))) return false;
                    try { a = System.Convert.ChangeType(a, pt, CultureInfo.InvariantCulture); }
                    catch (Exception) { return false; }
                }
                conv[i] = a;
            }
            return true;
        }

        internal static object Run(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // Calls a proxy's Java-side method by name now; what the proxy throws is logged, as Unity does.
        public static void Send(AndroidJavaProxy proxy, string method, params object[] args)
        {
            if (proxy == null) return;
            try { proxy.Invoke(method, args); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static int generation; // bumped by Phone.Reset: steps of an older device are dropped

        internal static void Forget() => generation++;

        // Runs the steps on the loop, each on its own later frame.
        public static void Later(params Action[] steps) => Next(steps, 0, generation);

        /// <summary>
        /// A real SDK calls the proxy on its own Java thread as soon as the event happens; here
        /// each step runs on the main loop, one frame after the step before it.
        /// </summary>
        static void Next(Action[] steps, int i, int gen)
        {
            if (i >= steps.Length || gen != generation) return;
            EngineLoop.Post(() =>
            {
                if (gen != generation) return;
                try { steps[i](); }
                catch (Exception e) { Debug.LogException(e); }
                Action tick = null;
                tick = () => { EngineLoop.Updating -= tick; Next(steps, i + 1, gen); };
                EngineLoop.Updating += tick;
            });
        }
    }
}
