using System.Text;

// One shared StringBuilder for building labels.
public static class StringBuild
{
	static StringBuilder _builder = new StringBuilder();

	public static void Clear()
	{
		_builder.Length = 0;
	}

	public static void Append(object value)
	{
		_builder.Append(value);
	}

	public static new string ToString()
	{
		return _builder.ToString();
	}
}
