// The namespaces Define and Define.Units, which the data code imports; nothing in them is used.
namespace Define.Units
{
	static class Placeholder
	{
	}
}
