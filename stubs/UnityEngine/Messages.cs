// Stand-in for UnityEngine (Unity is not here): finds messages (Awake, Update, SendMessage targets) by name by reflection, private ones and base classes' too, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// the overloads of the most derived class that declares the name
		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				var l = new List<MethodInfo>();
				foreach (var m in t.GetMethods(Flags)) if (m.Name == name && m.GetParameters().Length <= 1) l.Add(m);
				if (l.Count > 0) found = l.ToArray();
			}
			return cache[(type, name)] = found;
		}


		// runs a message without argument; returns its result
		public static object Invoke(MonoBehaviour mb, string name)
		{
			var ms = Find(mb.GetType(), name);
			if (ms == null) return null;
			foreach (var m in ms) if (m.GetParameters().Length == 0) return Call(mb, m, null);
			return null;
		}

		// SendMessage: one argument when an overload takes it, else none
		public static bool Send(MonoBehaviour mb, string name, object arg)
		{
			var ms = Find(mb.GetType(), name);
			if (ms == null) return false;
			MethodInfo pick = null;
			foreach (var m in ms)
			{
				var ps = m.GetParameters();
				if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
				if (ps.Length == 0 && pick == null) pick = m;
			}
			if (pick == null) return false;
			Call(mb, pick, pick.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
	}
}
