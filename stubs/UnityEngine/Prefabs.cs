// Stand-in for UnityEngine (Unity is not here): prefab assets built from the prefab data (format at the top of Resources.cs),
// and Instantiate's deep copy of a prefab or a live object, with references inside the copy remapped, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Prefabs
	{
		static Dictionary<string, JsonElement> data;
		static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly HashSet<string> building = new HashSet<string>();
		static readonly HashSet<(object, string)> nulls = new HashSet<(object, string)>();

		internal static void Reset() { data = null; assets.Clear(); nulls.Clear(); }

		static Dictionary<string, JsonElement> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, JsonElement>();
				if (!Directory.Exists(Resources.Root)) return data;
				foreach (var f in Directory.GetFiles(Resources.Root, "*.prefab.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					var folder = Path.GetRelativePath(Resources.Root, Path.GetDirectoryName(f)).Replace('\\', '/');
					var root = JsonDocument.Parse(File.ReadAllText(f), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
					foreach (var p in root.ValueKind == JsonValueKind.Array ? root.EnumerateArray().ToArray() : new[] { root })
					{
						var dir = p.TryGetProperty("folder", out var fo) ? fo.GetString() : folder;
						var name = p.GetProperty("name").GetString();
						data[dir == "." || dir == "" ? name : dir + "/" + name] = p;
					}
				}
				return data;
			}
		}

		internal static IEnumerable<string> Paths { get { return Data.Keys.ToArray(); } }

		internal static GameObject Load(string path)
		{
			if (!Data.ContainsKey(path)) path = Data.Keys.FirstOrDefault(k => k.EndsWith("/" + path));
			if (path == null) return null;
			if (assets.TryGetValue(path, out var go)) return go;
			if (!building.Add(path)) { Debug.LogError("Prefab cycle at " + path); return null; }
			Engine.buildingAsset++;
			try
			{
				go = Build(Data[path], null);
				Link(Data[path], go, go);
				Fill(go, 0, new HashSet<Type>());
			}
			finally { Engine.buildingAsset--; building.Remove(path); }
			return assets[path] = go;
		}

		// a prefab of one object carrying the component type of that name, or null
		internal static GameObject Blank(string typeName)
		{
			if (assets.TryGetValue("?" + typeName, out var go)) return go;
			var type = FindType(typeName);
			if (type == null || type.IsAbstract) return null;
			Engine.buildingAsset++;
			try
			{
				go = new GameObject(typeName);
				go.AddComponent(type);
				Fill(go, 0, new HashSet<Type>());
			}
			finally { Engine.buildingAsset--; }
			return assets["?" + typeName] = go;
		}

		// pass 1: objects and components
		static GameObject Build(JsonElement n, Transform parent)
		{
			GameObject go;
			if (n.TryGetProperty("prefab", out var pf))
			{
				var src = Load(pf.GetString());
				go = src == null ? new GameObject(pf.GetString()) : (GameObject)Clone(src, null);
				go.objName = src == null ? go.objName : src.objName;
			}
			else go = new GameObject();
			var t = go.transform;
			if (parent != null) t.SetParent(parent, false);
			if (n.TryGetProperty("name", out var v)) go.objName = v.GetString();
			if (n.TryGetProperty("active", out v)) go.active = v.GetBoolean();
			if (n.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (n.TryGetProperty("position", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), null, null);
			if (n.TryGetProperty("rotation", out v)) t.localEulerAngles = (Vector3)Value(v, typeof(Vector3), null, null);
			if (n.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), null, null);
			if (n.TryGetProperty("components", out v))
				foreach (var c in v.EnumerateObject())
				{
					var type = FindType(c.Name);
					if (type == null) { Debug.LogWarning("Prefab " + go.objName + ": no component type " + c.Name); continue; }
					if (go.GetComponent(type) == null) go.AddComponent(type);
				}
			if (n.TryGetProperty("children", out v))
				foreach (var c in v.EnumerateArray()) Build(c, t);
			return go;
		}

		// pass 2: field values, once every object exists
		static void Link(JsonElement n, GameObject go, GameObject root)
		{
			if (n.TryGetProperty("components", out var v))
				foreach (var c in v.EnumerateObject())
				{
					var type = FindType(c.Name);
					var comp = type == null ? null : go.GetComponent(type);
					if (comp != null) SetFields(comp, c.Value, root);
				}
			if (n.TryGetProperty("children", out v))
			{
				int i = go.transform.childCount - v.GetArrayLength();
				foreach (var c in v.EnumerateArray()) Link(c, go.transform.GetChild(i++).gameObject, root);
			}
		}

		static void SetFields(object target, JsonElement values, GameObject root)
		{
			var type = target.GetType();
			foreach (var p in values.EnumerateObject())
			{
				var f = FieldOf(type, p.Name);
				if (p.Value.ValueKind == JsonValueKind.Null) nulls.Add((target, p.Name));
				if (f != null) { f.SetValue(target, Value(p.Value, f.FieldType, root, target)); continue; }
				var pr = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (pr != null && pr.CanWrite) pr.SetValue(target, Value(p.Value, pr.PropertyType, root, target));
				else Debug.LogWarning("Prefab " + root.objName + ": no field " + type.Name + "." + p.Name);
			}
		}

		static FieldInfo FieldOf(Type type, string name)
		{
			for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		static object Value(JsonElement v, Type type, GameObject root, object owner)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.Load(v.GetString().TrimStart('@'), type);
			if (typeof(Object).IsAssignableFrom(type))
			{
				var s = v.GetString();
				GameObject g = s.StartsWith("@") ? Load(s.Substring(1)) : s == "" || s == "." ? root : root.transform.Find(s)?.gameObject;
				if (g == null) { Debug.LogWarning("Prefab " + root.objName + ": no object " + s); return null; }
				return type == typeof(GameObject) || type == typeof(Object) ? g : g.GetComponent(type);
			}
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion))
			{
				var a = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
				float At(int i, float d) { return i < a.Length ? a[i] : d; }
				if (type == typeof(Vector2)) return new Vector2(At(0, 0f), At(1, 0f));
				if (type == typeof(Vector3)) return new Vector3(At(0, 0f), At(1, 0f), At(2, 0f));
				if (type == typeof(Quaternion)) return Quaternion.Euler(At(0, 0f), At(1, 0f), At(2, 0f));
				return new Color(At(0, 0f), At(1, 0f), At(2, 0f), At(3, 1f));
			}
			if (type.IsArray || IsList(type))
			{
				var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = v.EnumerateArray().Select(e => Value(e, et, root, owner)).ToArray();
				var arr = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
				return type.IsArray ? arr : Activator.CreateInstance(type, arr);
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				var o = Activator.CreateInstance(type, true);
				SetFields(o, v, root);
				return o;
			}
			var op = type.GetMethods(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsPrimitive);
			if (op != null) return op.Invoke(null, new[] { Convert.ChangeType(v.GetDouble(), op.GetParameters()[0].ParameterType) });
			throw new FormatException("Prefab " + root.objName + ": can't read " + v.GetRawText() + " as " + type.Name);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name);
				if (t != null && !typeof(Component).IsAssignableFrom(t)) t = null;
				if (t == null) foreach (var x in SafeTypes(a)) if (x.Name == name && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
				if (t != null) break;
			}
			return types[name] = t;
		}
		static Type[] SafeTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } }

		// Unity's serialization rules: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type
		internal static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && CanSerialize(f.FieldType))
						yield return f;
		}
		static bool CanSerialize(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
			if (IsList(t)) return CanSerialize(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.Namespace == "UnityEngine" && t.IsValueType || IsPlain(t);
		}
		static bool IsPlain(Type t) { return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && t.Namespace != "System"; }

		// Unity's defaults for a new component: empty arrays and lists, instances of [Serializable] classes
		internal static void Defaults(object o, int depth = 0)
		{
			foreach (var f in Serialized(o.GetType()))
			{
				if (f.GetValue(o) != null || f.FieldType.IsValueType) continue;
				if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (IsList(f.FieldType)) f.SetValue(o, Activator.CreateInstance(f.FieldType));
				else if (IsPlain(f.FieldType) && !f.FieldType.IsAbstract && depth < 5)
				{
					var v = Activator.CreateInstance(f.FieldType, true);
					Defaults(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		// placeholders for unset GameObject/Component fields, down the tree
		static void Fill(GameObject go, int depth, HashSet<Type> chain)
		{
			var children = go.transform.children.ToArray();
			foreach (var c in go.comps.ToArray()) Fill(c, depth, chain);
			foreach (var t in children) Fill(t.gameObject, depth, chain);
		}
		static void Fill(Component c, int depth, HashSet<Type> chain)
		{
			if (c is Transform) return;
			chain.Add(c.GetType());
			foreach (var f in Serialized(c.GetType()))
			{
				var ft = f.FieldType;
				if (!typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject) || (Object)f.GetValue(c) != null || nulls.Contains((c, f.Name))) continue;
				if (ft.IsAbstract || chain.Contains(ft) || depth >= 3 || !(ft.GetConstructor(Type.EmptyTypes) != null || ft == typeof(GameObject)) || Above(c.transform, ft)) continue;
				var g = new GameObject(f.Name);
				g.transform.SetParent(c.transform, false);
				if (ft == typeof(GameObject)) { f.SetValue(c, g); continue; }
				f.SetValue(c, ft == typeof(Transform) ? g.transform : g.GetComponent(ft) ?? g.AddComponent(ft));
				Fill(g, depth + 1, chain);
			}
			chain.Remove(c.GetType());
		}

		static bool Above(Transform t, Type type)
		{
			for (; t != null; t = t.parent) if (type != typeof(GameObject) && type != typeof(Transform) && t.gameObject.GetComponent(type) != null) return true;
			return false;
		}

		// Instantiate: a deep copy, references inside the copy remapped
		internal static Object Clone(Object original, Transform parent, string name = null)
		{
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) throw new ArgumentException("Instantiate of " + original);
			var map = new Dictionary<Object, Object>();
			Engine.suspended++;
			GameObject copy;
			try
			{
				copy = Copy(srcGo, map);
				foreach (var kv in map)
					if (kv.Key is Component sc && !(sc is Transform))
						foreach (var f in Serialized(sc.GetType())) f.SetValue(kv.Value, CopyValue(f.GetValue(sc), map));
				copy.objName = name ?? srcGo.objName + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, false);
			}
			finally { Engine.suspended--; }
			if (copy.Runs) Engine.Activate(copy);
			return original is Component oc ? (Object)map[oc] : copy;
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.objName) { active = src.active, layer = src.layer };
			map[src] = g;
			var s = src.transform; var t = g.transform;
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localEulerAngles = s.localEulerAngles; t.localScale = s.localScale;
			map[s] = t;
			foreach (var c in src.comps)
				if (!(c is Transform) && !c.destroyed)
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					g.comps.Add(n);
					if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
					if (n is MonoBehaviour mb && !g.asset) Engine.behaviours.Add(mb);
					map[c] = n;
				}
			foreach (var ch in src.transform.children)
				if (!ch.destroyed) Copy(ch.gameObject, map).transform.SetParent(t, false);
			return g;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			if (v is Array a)
			{
				var n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (IsList(type))
			{
				var n = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) n.Add(CopyValue(x, map));
				return n;
			}
			if (!IsPlain(type)) return v;
			var c = Activator.CreateInstance(type, true);
			foreach (var f in Serialized(type)) f.SetValue(c, CopyValue(f.GetValue(v), map));
			return c;
		}
	}
}
