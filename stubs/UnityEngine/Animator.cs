// Stand-in for UnityEngine (Unity is not here): Animator, holding the controller's bool parameters.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}
}
