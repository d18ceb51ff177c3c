using System;

// A float kept hidden in memory (its bits XOR a key of its own), against memory editors.
public struct EncFloat
{
	static int _seed = 0x5d2b41;

	int _key;
	int _hidden;

	public EncFloat(float value)
	{
		_key = _seed = _seed * 1103515245 + 12345;
		_hidden = BitConverter.SingleToInt32Bits(value) ^ _key;
	}

	public static implicit operator float(EncFloat value)
	{
		return BitConverter.Int32BitsToSingle(value._hidden ^ value._key);
	}

	public static implicit operator EncFloat(float value)
	{
		return new EncFloat(value);
	}
}
