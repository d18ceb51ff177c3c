/*
 * Loads saved character data once; later Init calls return immediately.
 */
using UnityEngine;



public static class CharacterInfo
{


	private static bool _inited;

	public static void Init()
	{
		if(_inited)
			return;
		_inited = true;
		
		Character.Load();
	}
}
