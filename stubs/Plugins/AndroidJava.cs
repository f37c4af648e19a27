// Device stand-in for Android's Java bridge (AndroidJavaClass, AndroidJavaObject) as ShareManager
// calls it: it builds the intent from those calls and prints what startActivity shares.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// The constructor ignores its arguments and creates no Java object, unlike Unity, where it
        /// constructs one on the Java side.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string method, params object[] args)
        {
            if (method == "setAction") values["action"] = args[0];
            else if (method == "setType") values["type"] = args[0];
            else if (method == "putExtra") values[(string)args[0]] = args[1];
            return (T)(object)this;
        }

        public void Call(string method, params object[] args)
        {
            // Only startActivity does anything here: it prints the chooser's intent instead of
            // starting an activity, unlike Unity, which calls the Java method.
            if (method != "startActivity") return;
            var chooser = (AndroidJavaObject)args[0];
            var intent = (AndroidJavaObject)chooser.values["intent"];
            Console.WriteLine("share: " + chooser.values["title"] + " action=" + intent.Get("action") + " type=" + intent.Get("type")
                + " subject=" + intent.Get("android.intent.extra.SUBJECT") + " stream=" + intent.Get("android.intent.extra.STREAM")
                + " text=" + intent.Get("android.intent.extra.TEXT")?.ToString().Replace("\n", "\\n"));
        }

        object Get(string key) => values.TryGetValue(key, out object v) ? v : null;

        public override string ToString() => Get("uri")?.ToString() ?? className;

        internal static AndroidJavaObject With(string className, string key, object value)
        {
            var o = new AndroidJavaObject(className);
            o.values[key] = value;
            return o;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            if (field == "ACTION_SEND") return (T)(object)"android.intent.action.SEND";
            return (T)(object)("android.intent.extra." + field.Substring("EXTRA_".Length));
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            if (method == "parse") return (T)(object)With("android.net.Uri", "uri", args[0]);
            var chooser = With("android.content.Intent", "intent", args[0]);
            chooser.values["title"] = args[1];
            return (T)(object)chooser;
        }
    }
}
