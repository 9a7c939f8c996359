// Stand-in for the engine's Android Java bridge: an Intent, the Intent constants and the player activity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject
    {
        const string Intent = "android.content.Intent";
        internal static readonly AndroidJavaObject activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
        readonly string cls;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public List<AndroidJavaObject> StartedIntents = new List<AndroidJavaObject>();

        public AndroidJavaObject(string className, params object[] args)
        {
            cls = className;
        }

        object Invoke(string method, object[] args)
        {
            if (cls == Intent && !(this is AndroidJavaClass))
            {
                switch (method)
                {
                    case "setAction":
                    case "setType":
                        values[method.Substring(3)] = args[0];
                        return this;
                    case "putExtra":
                        values["extra:" + args[0]] = args[1];
                        return this;
                    case "getAction":
                    case "getType":
                        return values.GetValueOrDefault(method.Substring(3));
                    case "getStringExtra":
                        return values.GetValueOrDefault("extra:" + args[0]);
                }
            }
            if (this == activity && method == "startActivity")
            {
                StartedIntents.Add((AndroidJavaObject)args[0]);
                return null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + cls + "." + method);
        }

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            object v = (cls, fieldName) switch
            {
                ("com.unity3d.player.UnityPlayer", "currentActivity") => activity,
                (Intent, "ACTION_SEND") => "android.intent.action.SEND",
                (Intent, "ACTION_VIEW") => "android.intent.action.VIEW",
                (Intent, "EXTRA_SUBJECT") => "android.intent.extra.SUBJECT",
                (Intent, "EXTRA_TEXT") => "android.intent.extra.TEXT",
                _ => throw new AndroidJavaException("java.lang.NoSuchFieldError: " + cls + "." + fieldName)
            };
            return (T)v;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + cls + " (no Play services here)");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
