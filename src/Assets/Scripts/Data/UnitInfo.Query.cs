/*
 * Read-side lookups over the tables that UnitInfo.Init fills, plus lazily built bit masks for
 * species and classes. Stat lookups log an error and return null when a key is missing, so callers
 * must handle null.
 */
using System.Collections.Generic;
using UnityEngine;

using Define.Units;
using Define;


public static partial class UnitInfo {
	/// <summary>
	/// Keyed by the Unit.Code name, so Get(string) and Get(Unit.Code) reach the same entries.
	/// </summary>
	public static Dictionary<string, Unit.Stat> MonsterInfo = new Dictionary<string, Unit.Stat>();
    /// <summary>
    /// Keyed by the int value of the enum, matching how Init stores entries and how GetData casts
    /// its argument.
    /// </summary>
    private static Dictionary<int, Unit.SpeciesStat> _SpeciesInfo = new Dictionary<int, Unit.SpeciesStat>();
    private static Dictionary<int, Unit.ClassStat>   _ClassInfo   = new Dictionary<int, Unit.ClassStat>();
    private static Dictionary<Unit.Class, int>       _ClassMask   = new Dictionary<Unit.Class, int>();
    private static Dictionary<Unit.Species, int>     _SpeciesMask = new Dictionary<Unit.Species, int>();
	// queries
	public static Unit.Stat Get(string name) {
		if (MonsterInfo.ContainsKey(name)) {
			return MonsterInfo[name];
		}
        Log.Error("Could not find " + name);
		return null;
	}

	public static Unit.Stat Get(Unit.Code code) {
		return Get(code.ToString());
	}

	public static Unit.Stat GetInfo(this Unit.Code code) {
		return Get(code);
	}
    private static Unit.SpeciesStat GetSpeciesStat(int species)
    {
        Unit.SpeciesStat stat;
        if (_SpeciesInfo.TryGetValue(species, out stat))
        {
            return stat;
        }
        Log.Error("Could not find Species " + species);
        return null;
    }
    public static Unit.SpeciesStat GetData(this Unit.Species code)
    {
        return GetSpeciesStat((int)code);
    }

    private static Unit.ClassStat GetClassStat(int Class)
    {
        Unit.ClassStat stat;
        if (_ClassInfo.TryGetValue(Class, out stat))
        {
            return stat;
        }
        Log.Error("Could not find Class " + Class);
        return null;
    }
    public static Unit.ClassStat GetData(this Unit.Class code)
    {
        return GetClassStat((int)code);
    }

    public static int GetMask(Unit.Species species)
    {
        // Built on the first call: each Unit.Species value, in Enum.GetValues order (ascending
        // underlying value), gets the next single bit, so the first is 1, the second 2, the third
        // 4, and masks can be OR-ed to form sets.
        if (_SpeciesMask.Count == 0)
        {
            int maskBit = 0x0001;
            int bitOffset = -1;
            foreach (Unit.Species value in System.Enum.GetValues(typeof(Unit.Species)))
            {
                if (32 <= maskBit)
                {
                    Log.Error("Overflow mask bit : " + value);
                    continue;
                }
                _SpeciesMask.Add(value, maskBit << ++bitOffset);
            }
        }
        // A value missing from the built table makes the indexer throw KeyNotFoundException.
        return _SpeciesMask[species];
    }
    public static int GetMask(Unit.Class Class)
    {
        // Class masks are built the same way, one bit per Unit.Class value in enum order.
        if (_ClassMask.Count == 0)
        {
            int maskBit = 0x0001;
            int bitOffset = -1;
            foreach (Unit.Class value in System.Enum.GetValues(typeof(Unit.Class)))
            {
                if (32 <= maskBit)
                {
                    Log.Error("Overflow mask bit : " + value);
                    continue;
                }
                _ClassMask.Add(value, maskBit << ++bitOffset);

            }
        }
        return _ClassMask[Class];
    }
}
