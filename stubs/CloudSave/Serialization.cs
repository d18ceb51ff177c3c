// Placeholder for the namespace Serialization, which UICloudSaveLoad.cs imports but uses nothing from.
namespace Serialization
{
	public static class Placeholder { }
}
