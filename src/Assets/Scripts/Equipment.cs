/// <summary>
/// Declares an item subtype that adds no members of its own to Item.
/// </summary>
public class Equipment : Item
{
}
