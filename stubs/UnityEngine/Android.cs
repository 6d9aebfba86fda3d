// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass): there is no Java side
// here, so each call prints what it asks of Java; an object that a call returns stands for that call.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string javaName;

        internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Java " + Describe(methodName, args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            string call = Describe(methodName, args);
            Debug.Log("Java " + call);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(call);
            return default(T);
        }

        public void Dispose() { }

        string Describe(string methodName, object[] args)
        {
            return javaName + "." + methodName + "(" + string.Join(", ", args) + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
