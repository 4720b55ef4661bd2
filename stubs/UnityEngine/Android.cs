// Stand-in for the Unity engine's UnityEngine.AndroidJavaObject and AndroidJavaClass (not the real
// engine): there is no Java side, so calls do nothing and never throw; a call that returns a Java
// object gives a new (empty) one, other results are the type's default (null, false, 0). Calls on the
// services plugin go to its stand-in (stubs/ServicesPlugin).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            ServicesPlugin.Call(className, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            ServicesPlugin.Call(className, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(fieldName);
        }

        public void Dispose()
        {
        }

        private T Result<T>(string memberName, object[] args = null)
        {
            object answer = args == null ? null : ServicesPlugin.Call(className, memberName, args);
            if (answer is T)
            {
                return (T)answer;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + memberName);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
