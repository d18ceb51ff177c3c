/*
 * Names the physics layer numbers used for UI, field items, platforms, monsters and the player,
 * and builds raycast bit masks from them. Each combined mask is computed on its first read and
 * cached in a private field, where zero means not yet built. The single-layer UI and field-item
 * masks are recomputed on every read. The layer numbers are writable static fields, so changing
 * one after a mask has been cached leaves that mask unchanged.
 */
using UnityEngine;

public static class Layer
{
    public static int UI = 5;
    public static int FieldItem = 10;
    public static int Platform = 11;
    public static int MonsterArmor = 12;
    public static int MonsterBody = 13;
    public static int MonsterHead = 14;
    public static int Ragdoll = 15;
    public static int MonsterWeapon = 16;
    public static int Player = 17;

    private static int _monsterMasks = 0;
    public static int MonsterMasks
    {
        get
        {
            if(_monsterMasks == 0)
            {                
                _monsterMasks = Mask(Layer.MonsterBody, Layer.MonsterHead, Layer.MonsterArmor);
            }
            return _monsterMasks;
        }
    }

    private static int _platformMask = 0;
    public static int PlatformMask
    {
        get
        {
            if (_platformMask == 0)
            {
                _platformMask = Mask(Layer.Platform);
            }
            return _platformMask;
        }
    }

    private static int _monsterPlatformMask = 0;
    public static int MonsterPlatformMasks
    {
        get
        {
            if (_monsterPlatformMask == 0)
            {
                _monsterPlatformMask = Mask(Layer.MonsterBody, Layer.MonsterHead, Layer.MonsterArmor, Layer.Platform);
            }
            return _monsterPlatformMask;
        }
    }

    private static int _playerMask = 0;
    public static int PlayerMasks
    {
        get
        {
            if (_playerMask == 0)
            {
                _playerMask = Mask(Layer.Player);
            }
            return _playerMask;
        }
    }

    public static int UIMask
    {
        get
        {
            return 1 << Layer.UI;
        }
    }
    public static int FieldItemMask
    {
        get
        {
            return 1 << Layer.FieldItem;
        }
    }
    /// <summary>
    /// Sets bit n for each layer number n. For example, armor 12, body 13 and head 14 give 4096 +
    /// 8192 + 16384 = 28672 (0x7000).
    /// </summary>
    private static int Mask(params int[] values)
    {
        int mask = 0;
        for (int i = 0; i < values.Length; i++)
        {
            // The error is only logged and the bit is still set below; C# uses only the low five
            // bits of an int shift count.
            if (values[i] > 31)
            {
                Log.Error("Mask's value must be less than 32");
            }
            mask = mask | 1 << values[i];
        }
        return mask;
    }
}
