using UnityEngine;
using SimpleJson;

/// <summary>
/// Empty MonoBehaviour with no fields or methods, so it adds no behaviour.
/// </summary>
public class TestPlayer : MonoBehaviour {

	#region Member Variables



	#endregion
	
	#region SELF

	#endregion
}
