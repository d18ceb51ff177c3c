using System.Collections.Generic;
using UnityEngine;

// Pools of game objects: instances of the prefabs in Resources, named as the prefab, and clones of live templates.
// A released object is told (IPoolItem.OnReleasePoolItem), deactivated and put under the pool's root at once; one the game
// deactivated itself, left at the top of the scene, is taken again too.
public static class ObjectPool
{
	static Dictionary<string, Object> _resources = new Dictionary<string, Object>();
	static Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();
	static Dictionary<GameObject, string> _keys = new Dictionary<GameObject, string>();
	static Transform _root;

	static Transform Root
	{
		get
		{
			if (_root == null)
			{
				var root = new GameObject("ObjectPool");
				root.SetActive(false);
				Object.DontDestroyOnLoad(root);
				_root = root.transform;
			}
			return _root;
		}
	}

	public static T GetResource<T>(string name) where T : Object
	{
		Object resource;
		if (!_resources.TryGetValue(typeof(T).Name + name, out resource) || resource == null)
			_resources[typeof(T).Name + name] = resource = Resources.Load<T>(name);
		return (T)resource;
	}

	public static bool Contains(string name)
	{
		return GetResource<GameObject>(name) != null;
	}

	public static void Touch(string name)
	{
		GetResource<GameObject>(name);
	}

	public static GameObject Obtain(string name, Transform parent = null)
	{
		var obj = take(name) ?? idle(name);
		if (obj == null)
		{
			obj = (GameObject)Object.Instantiate(GetResource<GameObject>(name));
			obj.name = name;
			_keys[obj] = name;
		}
		return activate(obj, parent);
	}

	public static T Clone<T>(this T template, Transform parent = null) where T : Component
	{
		string key = "Clone" + template.GetInstanceID();
		var obj = take(key);
		if (obj == null)
		{
			obj = (GameObject)Object.Instantiate(template.gameObject);
			_keys[obj] = key;
		}
		obj.name = template.name;
		return activate(obj, parent).GetComponent<T>();
	}

	static GameObject take(string key)
	{
		Stack<GameObject> pool;
		if (_pools.TryGetValue(key, out pool))
			while (pool.Count > 0)
			{
				var obj = pool.Pop();
				if (obj != null)
					return obj;
			}
		return null;
	}

	// an instance the game put away by deactivating it instead of releasing it (UIMain's stand-by player for the stats)
	static GameObject idle(string key)
	{
		foreach (var pair in _keys)
			if (pair.Value == key && pair.Key != null && !pair.Key.activeSelf && pair.Key.transform.parent == null)
				return pair.Key;
		return null;
	}

	static GameObject activate(GameObject obj, Transform parent)
	{
		obj.transform.SetParent(parent, false);
		obj.SetActive(true);
		foreach (var item in obj.GetComponentsInChildren<IPoolItem>(true))
			item.AwakePoolItem();
		return obj;
	}

	public static void Release(GameObject obj)
	{
		if (obj == null || obj.transform.parent == Root)
			return;
		foreach (var item in obj.GetComponentsInChildren<IPoolItem>(true))
			item.OnReleasePoolItem();
		obj.SetActive(false);
		obj.transform.SetParent(Root, false);

		string key;
		if (!_keys.TryGetValue(obj, out key))
			_keys[obj] = key = obj.name;
		Stack<GameObject> pool;
		if (!_pools.TryGetValue(key, out pool))
			_pools[key] = pool = new Stack<GameObject>();
		pool.Push(obj);
	}

	public static void ReleaseChildren<T>(this List<T> list) where T : Component
	{
		foreach (var item in list)
			if (item != null)
				Release(item.gameObject);
		list.Clear();
	}

	public static void ReleaseChildrenPool(this Transform transform)
	{
		for (int i = transform.childCount - 1; 0 <= i; --i)
			Release(transform.GetChild(i).gameObject);
	}
}
