/*
 * Per-character caches for derived combat values: summed item options, skill values with cooldown
 * tracking, and active buffs with their summed options. Item options and skill data are computed
 * on first request and kept until cleared (clear, ClearCache or loadSkillData), so callers clear
 * them after equipment or skills change. CachedItemOption and CachedSkill read from a
 * CharacterData that must be set first, and CachedBuff needs its owner set before buffs are added.
 */
using System.Collections.Generic;
using UnityEngine;

using Define.Units;
using Define;

public class CachedItemOption
{
    private CharacterData data;
    Dictionary<int, float> _cachedOptions = new Dictionary<int, float>();
    /// <summary>
    /// On the first read of an option, sums it over every equipped item at that item's level,
    /// skipping the item whose UniqueID matches the second-weapon slot, then caches the total.
    /// </summary>
    public float this[Option option]
    {
        get
        {
            int key = (int)option;
            if (_cachedOptions.ContainsKey(key))
            {
                return _cachedOptions[key];
            }

            var slotList = data.getAllEquippedItem();
            var secondWeapon = data.getSlot((int)Item.Slot.SecondWeapon);
            if (!_cachedOptions.ContainsKey(key))
            {
                _cachedOptions.Add(key, 0);
            }
            for (int i = 0; i < slotList.Count; ++i)
            {
                if(slotList[i].UniqueID == secondWeapon.UniqueID)
                    continue;

                Item.Code itemCode = (Item.Code)slotList[i].Code;
                float itemValue = ItemExtension.GetData(itemCode)[slotList[i].Level, option];
                _cachedOptions[key] += itemValue;
            }
            return _cachedOptions[key];
        }
    }
    /// <summary>
    /// The cache is not cleared here, so sums from the previous data remain until clear is called.
    /// </summary>
    public void setData(CharacterData data)
    {
        this.data = data;
    }
    public void clear()
    {
        _cachedOptions.Clear();
    }
}

public class CachedSkill
{
    /// <summary>
    /// One skill's resolved values for the current character; CachedSkill's indexer fills the
    /// fields, and they stay 0 when the skill has no data.
    /// </summary>
    public class Data
    {
        public int Level;
        public float Value;
        public int MaxLevel;
        public int AdditionalLevel;
        public float AdditionalValue;
        private Skill.Info skillInfo;

        public Data(Skill.Info pInfo)
        {
            skillInfo = pInfo;
        }

        public float TotalValue
        {
            get { return Value + AdditionalValue; }
        }

        /// <summary>
        /// Counts level 1 as the base: baseValue 10 and valuePerLevel 2 give 14 at Level 3. Returns
        /// 0 when the skill lacks the option.
        /// </summary>
        public float this[Option option]
        {
            get
            {
                Skill.Option info = skillInfo[option];
                if (info != null)
                {
                    return info.baseValue + info.valuePerLevel * (Level - 1);
                }
                return 0;
            }
        }
    }

    private CharacterData data;
    Dictionary<int, Data> _cacheSkill = new Dictionary<int, Data>();
    /// <summary>
    /// Builds and caches a Data on first request; a skill with no info for this class and species
    /// is cached too, with zeroed fields.
    /// </summary>
    public Data this[Skill.Code code]
    {
        get
        {
            Data ret;
            int key = (int)code;
            if (_cacheSkill.TryGetValue(key, out ret)) {
                return ret;
            }
            var info = Skill.GetData(
                (Unit.Class)data.Class,
                (Unit.Species)data.Species,
                code);
            var newData = new Data(info);
            if (info != null)
            {
                newData.Level = data.getSkillLevel((int)code);
                newData.AdditionalLevel = data.GetItemSkillLevel(code);
                // With baseValue 10, valuePerLevel 2, Level 3 and AdditionalLevel 2, Value is 16,
                // AdditionalValue is 4 and TotalValue is 20.
                newData.Value = info.baseValue + info.valuePerLevel * newData.Level;
                newData.AdditionalValue = newData.AdditionalLevel * info.valuePerLevel;
                newData.MaxLevel = info.maxLevel;
               
            }
            _cacheSkill.Add(key, newData);

            return newData;
        }
    }
    public void ClearCache()
    {
        _cacheSkill.Clear();
    }

    public bool Has(Skill.Code code)
    {
        return Skill.Has(
            (Unit.Class)data.Class,
            (Unit.Species)data.Species,
            code);
    }

    /// <summary>
    /// Rebinds to a character and drops cached skills; with resetValues false, existing cooldown
    /// progress is kept.
    /// </summary>
    public void loadSkillData(CharacterData data, bool resetValues = true)
    {
        this.data = data;
        _cacheSkill.Clear();
        if (resetValues)
        {
            activeSkillCoolDown.Clear();
        }
        // Removing before adding keeps one subscription for this instance however often this runs.
        UIActiveSkillTree.OnCompleteRefresh -= loadEquippedSkillCoolDown;
        UIActiveSkillTree.OnCompleteRefresh += loadEquippedSkillCoolDown;
        loadEquippedSkillCoolDown();
    }

    public class CoolDown
    {
        public Skill.Code code;
        public EncFloat coolDown;
        public EncFloat leftCoolDown;
    }
    List<CoolDown> activeSkillCoolDown = new List<CoolDown>();

    public float getLeftCoolDown(Skill.Code code)
    {
        for (int i = 0; i < activeSkillCoolDown.Count; ++i)
        {
            if (activeSkillCoolDown[i].code == code)
            {
                return activeSkillCoolDown[i].leftCoolDown;
            }
        }

        return 0f;
    }

    public float getCoolDown(Skill.Code code)
    {
        for (int i = 0; i < activeSkillCoolDown.Count; ++i)
        {
            if (activeSkillCoolDown[i].code == code)
            {
                return activeSkillCoolDown[i].coolDown;
            }
        }

        return 0f;
    }

    public void resetCoolDown(Skill.Code code)
    {
        CoolDown foundSkill = null;
        for (int i = 0; i < activeSkillCoolDown.Count; ++i)
        {
            if (activeSkillCoolDown[i].code == code)
            {
                foundSkill = activeSkillCoolDown[i];
            }
        }
        if (foundSkill == null)
        {
            foundSkill = new CoolDown();
            foundSkill.code = code;
            activeSkillCoolDown.Add(foundSkill);
        }

        // The cooldown is the skill's CoolDown option divided by 1 plus the ReduceCoolDown total,
        // so 10 with 0.25 gives 8. A leftCoolDown of 0 makes the skill usable at once.
        foundSkill.coolDown = (this[code][Option.CoolDown] / (1 + this[Skill.Code.ReduceCoolDown].TotalValue));
        foundSkill.leftCoolDown = 0f;
    }

    public void fillLeftCoolDown(Skill.Code code)
    {
        CoolDown foundSkill = activeSkillCoolDown.Find(x => x.code == code);
        if (foundSkill == null)
        {
            foundSkill = new CoolDown();
            foundSkill.code = code;
            activeSkillCoolDown.Add(foundSkill);
        }

        foundSkill.coolDown = (this[code][Option.CoolDown] / (1 + this[Skill.Code.ReduceCoolDown].TotalValue));
        // Same duration as resetCoolDown, but the remaining time starts full.
        foundSkill.leftCoolDown = foundSkill.coolDown;
    }
    public void resetAllCoolDown()
    {
        for (int i = 0; i < activeSkillCoolDown.Count; ++i)
        {
            resetCoolDown(activeSkillCoolDown[i].code);
        }
    }
    /// <summary>
    /// Remaining times drop by the elapsed time and never go below 0; with onlyEquippedSkill and a
    /// current character, skills outside that character's slots are left alone.
    /// </summary>
    public void reduceCoolDown(float time, bool onlyEquippedSkill = true)
    {
        for (int i = 0; i < activeSkillCoolDown.Count; ++i)
        {
            if (onlyEquippedSkill && Character.Current != null)
            {
                if (Character.Current.findSkillSlot((int)activeSkillCoolDown[i].code) == -1)
                {
                    continue;
                }
            }
            activeSkillCoolDown[i].leftCoolDown = Mathf.Max(activeSkillCoolDown[i].leftCoolDown - time, 0f);
        }
    }

    /// <summary>
    /// Scans slots 0 to 9, skipping codes of 0 or less, and starts a full cooldown for each
    /// equipped skill not yet tracked; tracked skills keep their remaining time.
    /// </summary>
    private void loadEquippedSkillCoolDown()
    {
        for (int i = 0; i < 10; ++i)
        {
            int code = data.getSkillSlotSkill(i);
            if (code <= 0)
                continue;

            var skillCode = (Skill.Code)code;  

            var item = activeSkillCoolDown.Find(x => x.code == skillCode);
            if (item != null)
                continue;
            else
                fillLeftCoolDown(skillCode);
        }
    }
}
public class CachedBuff
{
    public Unit owner;

    private List<BuffBase> _buffList = new List<BuffBase>();
    /// <summary>
    /// Sums the option over all active buffs, giving 0 when there are none.
    /// </summary>
    public float this[Option option]
    {
        get
        {
            float ret = 0;
            for (int i = 0; i < _buffList.Count; ++i)
            {
                ret += _buffList[i][option];
            }
            return ret;
        }
    }

    public BuffBase add(Buff buff, float time)
    {
        return add(buff, 0, time);
    }
    /// <summary>
    /// A buff with the same code is released first, so each code has at most one instance. A pool
    /// named Buff plus the buff name is used when it exists, else the generic Buff pool.
    /// </summary>
    public BuffBase add(Buff buff, float value, float time)
    {
        remove(buff);
        BuffBase buffComp = null;
        string poolName = "Buff" + buff.ToString();
        if (ObjectPool.Contains(poolName))
        {
            buffComp = ObjectPool.Obtain(poolName, owner.transform).GetComponent<BuffBase>();
        }
        else
        {
            buffComp = ObjectPool.Obtain("Buff", owner.transform).GetComponent<BuffBase>();
        }
        buffComp.set(owner, buff, value, time);
        _buffList.Add(buffComp);
        owner.OnAttachBuff(buff);
        return buffComp;
    }
    public void remove(Buff buff)
    {
        BuffBase find = findBuff(buff);
        if (find != null)
        {
            ObjectPool.Release(find.gameObject);
            _buffList.Remove(find);
        }
    }
    public bool has(Buff buff)
    {
        for (int i = 0; i < _buffList.Count; ++i)
        {
            if (_buffList[i].Code == buff)
            {
                return true;
            }
        }
        return false;
    }
    public BuffBase get(Buff buff)
    {
        return findBuff(buff);
    }
    private BuffBase findBuff(Buff buff)
    {
        return _buffList.Find(x => x.Code == buff);
    }
    public void removeAll()
    {
        for (int i = 0; i < _buffList.Count; ++i)
        {
            ObjectPool.Release(_buffList[i].gameObject);
        }
        _buffList.Clear();
    }
}
