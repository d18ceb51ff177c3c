// Stand-in for UnityEngine (Unity is not here): Resources, reading the Resources folder beside the running assembly (src/Assets/Resources, copied by Game.csproj).
//
// Text assets: any file there except *.prefab.json; Load<TextAsset>("Jsons/Item") reads Resources/Jsons/Item.json (the extension is dropped).
//
// Prefab data: every file named *.prefab.json holds one prefab (a JSON object) or several (a JSON array).
// A prefab's path is "<folder of the file>/<name>" (or "<folder>/<name>" when it sets "folder"); Load also finds a prefab by its bare name.
// A prefab (and each child) is:
//   { "name": "Arrow",                 required
//     "folder": "Effects",             optional, top level only: overrides the folder of the file
//     "prefab": "Windows/UIMain",      optional: this node is a copy of that prefab (its own keys then override name/active/layer/transform)
//     "active": true, "layer": 0,      defaults true, 0
//     "position": [x,y,z], "rotation": [x,y,z] (euler degrees), "scale": [x,y,z]   local; defaults 0, 0, 1
//     "components": { "TypeName": { "field": value, ... }, ... }   types found by name across loaded assemblies; unknown types are skipped
//     "children": [ node, ... ] }
// Field values (serialized fields: public or [SerializeField], [HideInInspector] ones too; a writable property of a stand-in works as well):
//   numbers and bools; strings; enums by name ("A, B" for flags) or number; vectors/colors as [x,y(,z(,w))] (Quaternion: euler [x,y,z]);
//   arrays and lists as JSON arrays; a [Serializable] class as a JSON object of its fields;
//   a GameObject or Component reference as a path from the prefab's root ("" = the root, "Body/Head" = a child)
//   or "@Name" / "@Folder/Name" = another prefab (its root, or the component of the field's type on it); null = leave it null;
//   a ScriptableObject field (e.g. a SkeletonDataAsset) takes the name Resources.Load gives it by.
// A serialized GameObject/Component field the data leaves unset gets a blank child placeholder named after the field, carrying a component
// of the field's type (none when the object or one above it already carries that type, when that type is already in the chain of
// placeholders, or deeper than 3; write "field": "" to link the root instead); unset arrays/lists are empty and unset [Serializable]
// class fields get an instance, as Unity does.
//
// README row: | stubs/UnityEngine | Unity's engine: objects, components, transforms, the MonoBehaviour lifecycle and coroutines, Time, math, PlayerPrefs, Application, Resources and the prefab data; plus Engine, the frame loop the start program drives |
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, string> texts;
		static readonly Dictionary<string, TextAsset> loadedTexts = new Dictionary<string, TextAsset>();
		static readonly Dictionary<(string, Type), Object> loadedData = new Dictionary<(string, Type), Object>();

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static Dictionary<string, string> Texts
		{
			get
			{
				if (texts != null) return texts;
				texts = new Dictionary<string, string>();
				if (Directory.Exists(Root))
					foreach (var f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
						if (!f.EndsWith(".prefab.json") && !f.EndsWith(".cs"))
						{
							var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
							texts[rel.Substring(0, rel.Length - Path.GetExtension(rel).Length)] = f;
						}
				return texts;
			}
		}

		static TextAsset Text(string path)
		{
			if (loadedTexts.TryGetValue(path, out var t)) return t;
			if (!Texts.TryGetValue(path, out var file)) return null;
			return loadedTexts[path] = new TextAsset { objName = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		static Object Data(string path, Type type)
		{
			if (!loadedData.TryGetValue((path, type), out var o))
			{
				o = loadedData[(path, type)] = (Object)Activator.CreateInstance(type, true);
				o.objName = Path.GetFileName(path);
			}
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(TextAsset)) return Text(path);
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return Data(path, systemTypeInstance);
			var go = Prefabs.Load(path);
			if (go == null || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)) return go;
			return go.GetComponent(systemTypeInstance);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.Trim('/') + "/";
			var l = new List<T>();
			foreach (var p in Prefabs.Paths)
				if (p.StartsWith(prefix) || prefix == "/")
				{
					var go = Prefabs.Load(p);
					if (go is T t) l.Add(t);
					else if (go.GetComponent(typeof(T)) is T c) l.Add(c);
				}
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
				foreach (var p in Texts.Keys.ToArray())
					if (p.StartsWith(prefix) || prefix == "/") l.Add((T)(Object)Text(p));
			return l.ToArray();
		}

		internal static void Reset() { texts = null; loadedTexts.Clear(); loadedData.Clear(); Prefabs.Reset(); }
	}
}
