// Stand-in for the Unity engine: the bridge to Android's Java classes. No Java runs here: each call
// and static field read made through the bridge is recorded for the host, and one that gives an
// object gives a bridge object that stands for that result, named after the call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static readonly List<(AndroidJavaObject target, string member, object[] args)> calls =
            new List<(AndroidJavaObject, string, object[])>();

        // The Java class made, or the call whose result this object stands for, and its arguments.
        public string source { get; }
        public object[] args { get; }

        public AndroidJavaObject(string className, params object[] args)
        {
            source = className;
            this.args = args;
        }

        public void Call(string methodName, params object[] args) { calls.Add((this, methodName, args)); }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName, args) : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }

        public T GetStatic<T>(string fieldName) { return Call<T>(fieldName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
