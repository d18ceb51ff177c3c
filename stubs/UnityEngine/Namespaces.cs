// Stand-in for UnityEngine (Unity is not here): placeholders for the namespaces UnityEngine.UI and UnityEngine.SceneManagement, which UISkill.cs and UIItemDetailOld.cs import but use nothing from.
namespace UnityEngine.UI
{
	public static class Placeholder { }
}

namespace UnityEngine.SceneManagement
{
	public static class Placeholder { }
}
