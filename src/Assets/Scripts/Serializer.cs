using System;
using System.IO;
using ProtoBuf.Meta;

// The protobuf-net model that writes and reads the save records.
public class Serializer
{
	protected TypeModel model = RuntimeTypeModel.Create();

	public void Serialize(Stream stream, object value)
	{
		model.Serialize(stream, value);
	}

	public object Deserialize(Stream stream, object value, Type type)
	{
		return model.Deserialize(stream, value, type);
	}
}
