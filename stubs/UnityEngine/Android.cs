// Stand-in for Unity's engine (UnityEngine.AndroidJavaObject, AndroidJavaClass, WWW.EscapeURL): no Java; calls are recorded and logged.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// Host API: every object made and method called since the last Engine.Reset, e.g. "android.content.Intent.setType(\"text/plain\")".
		public static readonly List<string> Calls = new List<string>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Record("new " + className + "(" + Args(args) + ")");
		}

		internal AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args) { Record(className + "." + methodName + "(" + Args(args) + ")"); }

		// Returns a stand-in object (or the member's name as a string, or the default).
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return Make<ReturnType>(className + "." + methodName + "()");
		}

		public FieldType GetStatic<FieldType>(string fieldName) { return Make<FieldType>(className + "." + fieldName); }

		static T Make<T>(string what)
		{
			if (typeof(T) == typeof(string)) return (T)(object)what;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what);
			return default(T);
		}

		static string Args(object[] args)
		{
			return string.Join(", ", (args ?? new object[0]).Select(a => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject o ? o.className : a == null ? "null" : a.ToString()));
		}

		static void Record(string call)
		{
			Calls.Add(call);
			Engine.Log("android: " + call);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class WWW
	{
		// Form encoding as Unity's: spaces as '+', lower-case hex escapes.
		public static string EscapeURL(string s)
		{
			return Regex.Replace(WebUtility.UrlEncode(s), "%[0-9A-F]{2}", m => m.Value.ToLowerInvariant());
		}
	}
}
