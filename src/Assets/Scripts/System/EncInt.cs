// An int kept hidden in memory (XOR with a key of its own), against memory editors.
public struct EncInt
{
	static int _seed = 0x3a5f17;

	int _key;
	int _hidden;

	public EncInt(int value)
	{
		_key = _seed = _seed * 1103515245 + 12345;
		_hidden = value ^ _key;
	}

	public int Value { get { return _hidden ^ _key; } }

	public static implicit operator int(EncInt value)
	{
		return value.Value;
	}

	public static implicit operator EncInt(int value)
	{
		return new EncInt(value);
	}

	public static EncInt operator --(EncInt value)
	{
		return value.Value - 1;
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
