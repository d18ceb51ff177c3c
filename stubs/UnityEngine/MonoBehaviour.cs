// Stand-in for UnityEngine (Unity is not here): MonoBehaviour (coroutines, print); its messages are run by Engine.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			var e = Messages.Invoke(this, methodName) as IEnumerator;
			return e == null ? null : Coroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.byName == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

	}
}
