// Stand-in for UnityEngine's Android Java bridge (no Java here): AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy.
// The Java side answers as a phone without the PhoneStatus plugin's data: Call("getAccount") → "" (no account),
// "isRooting" → "false", "getInternalPath" → the data folder; each answer goes to onResult(string) of the listener
// proxies the object was made with, as the Java plugin reports back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static readonly Dictionary<string, System.Func<string>> answers = new Dictionary<string, System.Func<string>> {
			{ "getAccount", () => "" },
			{ "isRooting", () => "false" },
			{ "getInternalPath", () => Application.persistentDataPath },
		};

		readonly object[] args;

		public AndroidJavaObject(string className, params object[] args) { this.args = args; }

		public void Call(string methodName, params object[] args)
		{
			var answer = answers[methodName]();
			foreach (var listener in this.args.OfType<AndroidJavaProxy>())
				listener.Invoke("onResult", new object[] { answer });
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			GetType().GetMethod(methodName).Invoke(this, args);
			return null;
		}
	}
}
