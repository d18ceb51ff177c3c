// The serializer of the item collection record.
public class ItemCollectionSerializer : Serializer
{
}
