// Stand-in for the Unity engine (UnityEngine): the Android bridge (AndroidJavaClass/Object, AndroidJNI,
// AndroidJNIHelper). There is no Java VM here: calls do nothing and return defaults. Applifier's native side
// (an ad service, not rebuilt) is a plain stand-in: init reports applifierLoaded to the object it names,
// getApplifierView gives a view, and each call on the view is logged by its name, its show calls answering
// that they showed.
using System;

namespace UnityEngine
{
    public struct jvalue { }

    public class AndroidJavaObject : IDisposable
    {
        const string ApplifierHelper = "com.applifier.android.discovery.Unity3DHelper";
        const string ApplifierView = "ApplifierView";
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            if (className == ApplifierHelper && methodName == "init")
                GameObject.Find((string)args[0])?.SendMessage("applifierLoaded", null, SendMessageOptions.DontRequireReceiver);
            else if (className == ApplifierHelper && methodName == "getApplifierView")
                return (T)(object)new AndroidJavaObject(ApplifierView);
            else if (className == ApplifierView)
            {
                Debug.Log("Applifier: " + methodName);
                if (methodName.StartsWith("show") && typeof(T) == typeof(bool)) return (T)(object)true;
            }
            return default(T);
        }
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T value) { }
        public void SetStatic<T>(string fieldName, T value) { }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }
        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
    }
}
