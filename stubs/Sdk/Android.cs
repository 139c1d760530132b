// Stand-in for the engine's bridge to the Android device (UnityEngine.AndroidJavaClass and
// AndroidJavaObject). The device is not rebuilt: it answers with the installed packages the host
// lists (none by default), keeps what an intent is given, and reports the share sheet that
// startActivity opens.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>The packages the device reports as installed; empty unless a test adds one.</summary>
        public static List<string> InstalledPackages = new List<string>();

        protected readonly string m_className;
        readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();
        readonly List<object> m_items = new List<object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public T Get<T>(string field) { return (T)m_fields[field]; }

        public void Call(string method, params object[] args) { Call<object>(method, args); }

        public T Call<T>(string method, params object[] args)
        {
            switch (method)
            {
                case "getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "getInstalledPackages":
                    AndroidJavaObject list = new AndroidJavaObject("java.util.List");
                    foreach (string package in InstalledPackages)
                    {
                        AndroidJavaObject info = new AndroidJavaObject("android.content.pm.PackageInfo");
                        info.m_fields["packageName"] = package;
                        list.m_items.Add(info);
                    }
                    return (T)(object)list;
                case "size":
                    return (T)(object)m_items.Count;
                case "get":
                    return (T)m_items[(int)args[0]];
                case "startActivity":
                    AndroidJavaObject chooser = (AndroidJavaObject)args[0];
                    AndroidJavaObject intent = (AndroidJavaObject)chooser.m_fields["intent"];
                    Player.Report("share sheet: " + chooser.m_fields["title"] + " | " + string.Join(" | ", intent.m_fields.Select(p => p.Key + "=" + p.Value)));
                    return default(T);
                default:
                    // setAction, setType and putExtra keep what they are given and return the intent.
                    m_fields[args.Length > 1 ? args[0].ToString() : method] = args[args.Length - 1];
                    return (T)(object)this;
            }
        }

        public override string ToString() { return m_fields.ContainsKey("uri") ? m_fields["uri"].ToString() : m_className; }

        internal static AndroidJavaObject With(string className, string field, object value)
        {
            AndroidJavaObject o = new AndroidJavaObject(className);
            o.m_fields[field] = value;
            return o;
        }

        internal void Set(string field, object value) { m_fields[field] = value; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            // Intent constants: ACTION_SEND becomes android.intent.action.SEND, EXTRA_TEXT android.intent.extra.TEXT.
            string[] parts = field.Split(new[] { '_' }, 2);
            return (T)(object)("android.intent." + parts[0].ToLowerInvariant() + "." + parts[1]);
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            if (method == "parse") return (T)(object)With("android.net.Uri", "uri", args[0]);
            AndroidJavaObject chooser = With("android.content.Intent", "intent", args[0]);
            chooser.Set("title", args[1]);
            return (T)(object)chooser;
        }
    }
}
