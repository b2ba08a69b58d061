// Stands in for UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJavaException: calls by name on the C# stand-ins of Device.Java.
using System;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly System.Type StandIn; // the stand-in class of the Java class
        internal readonly object Target;       // the Java object (null for a class)
        internal readonly string ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
            StandIn = Device.Java.Find(className);
            Target = Device.Java.New(StandIn, className, args ?? Array.Empty<object>());
        }

        internal AndroidJavaObject(string className, System.Type standIn, object target)
        {
            ClassName = className; StandIn = standIn; Target = target;
        }

        public void Call(string methodName, params object[] args) => Device.Java.Invoke(this, Target, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Device.Java.Return<T>(Device.Java.Invoke(this, Target, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Device.Java.Invoke(this, null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Device.Java.Return<T>(Device.Java.Invoke(this, null, methodName, args));
        public T GetStatic<T>(string fieldName) => Device.Java.Return<T>(Device.Java.GetStatic(this, fieldName));

        // Unity releases the JNI reference here; a C# stand-in holds none.
        public void Dispose() { }

        public override string ToString() => Target?.ToString() ?? ClassName;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, Device.Java.Find(className), null) { }
        internal AndroidJavaClass(string className, bool interfaceOnly) : base(className, null, null) { }
    }
}
