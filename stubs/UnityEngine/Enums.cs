// Stand-in for UnityEngine (Unity is not here): KeyCode (the names the game uses), SendMessageOptions, RuntimePlatform.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11 }
}
