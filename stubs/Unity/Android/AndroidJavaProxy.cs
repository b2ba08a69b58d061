// Stands in for UnityEngine.AndroidJavaProxy: Java-side calls reach the proxy's C# methods by name, as in Unity.
using System;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface, true); }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var method = Device.Java.Match(GetType(), true, methodName, args ?? Array.Empty<object>(), out var converted);
            if (method == null)
                throw new Exception("No such proxy method: " + GetType() + "." + methodName + " (" + javaInterface.ClassName + ")");
            var result = Device.Java.Run(method, this, converted);
            // Other results take their C# type name as class; Unity boxes them as Java objects.
            return result == null ? null : result as AndroidJavaObject ?? new AndroidJavaObject(result.GetType().FullName, result.GetType(), result);
        }
    }
}
