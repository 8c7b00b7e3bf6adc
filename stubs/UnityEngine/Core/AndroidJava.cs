// Stand-in for the Unity engine (AndroidJavaObject, AndroidJavaClass): off Android the Java bridge is absent, so making one throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject: the Java bridge exists only on Android (" + className + ")"); }
        protected AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public T Call<T>(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public void CallStatic(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public T CallStatic<T>(string methodName, params object[] args) => throw new InvalidOperationException("no Java bridge");
        public T Get<T>(string fieldName) => throw new InvalidOperationException("no Java bridge");
        public void Set<T>(string fieldName, T val) => throw new InvalidOperationException("no Java bridge");
        public T GetStatic<T>(string fieldName) => throw new InvalidOperationException("no Java bridge");
        public void SetStatic<T>(string fieldName, T val) => throw new InvalidOperationException("no Java bridge");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new Exception("AndroidJavaClass: the Java bridge exists only on Android (" + className + ")"); }
    }
}
