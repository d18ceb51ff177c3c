using System;

// A set of bits. An enum value's bit is 1 << (its index among the enum's values), as UnitInfo.GetMask gives it.
public struct MaskBit
{
	int _bits;

	static int bit(Enum value)
	{
		return 1 << Array.IndexOf(Enum.GetValues(value.GetType()), value);
	}

	public static MaskBit operator +(MaskBit mask, int bits)
	{
		mask._bits |= bits;
		return mask;
	}

	public static MaskBit operator +(MaskBit mask, Enum value)
	{
		return mask + bit(value);
	}

	public static MaskBit operator -(MaskBit mask, Enum value)
	{
		mask._bits &= ~bit(value);
		return mask;
	}

	// true when all the bits are set
	public bool this[int bits] { get { return (_bits & bits) == bits; } }

	public bool this[Enum value] { get { return this[bit(value)]; } }

	public void fill<T>()
	{
		foreach (Enum value in Enum.GetValues(typeof(T)))
			this += value;
	}
}
