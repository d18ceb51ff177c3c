// Stand-in for UnityEngine (Unity is not here): ScriptableObject, a data asset; Resources.Load of a ScriptableObject type gives one instance per path, named after it.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}
