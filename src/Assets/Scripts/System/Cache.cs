/*
 * Process-wide object store reached through the static Data instance, with a string indexer and a
 * CacheKey indexer over the same dictionary. Reading a missing key returns null instead of
 * throwing, and writing adds a new entry or overwrites the old one.
 */
using System.Collections.Generic;

public class Cache
{
    public static Cache Data = new Cache();
    private Dictionary<string, object> cacheData = new Dictionary<string, object>();

    public object this[string key]
    {
        get
        {
            if (this.cacheData.ContainsKey(key))
            {
                return this.cacheData[key];
            }
            else
            {
                return null;
            }
        }
        set
        {
            if (!this.cacheData.ContainsKey(key))
            {
                this.cacheData.Add(key, value);
            }

            this.cacheData[key] = value;
        }
    }
    public object this[CacheKey key]
    {
        get { return this[key.ToString()]; }
        set
        {
            // The enum name is the key, so CacheKey.isLogin and the string "isLogin" share one
            // entry.
            string k = key.ToString();
            if (!this.cacheData.ContainsKey(k))
            {
                this.cacheData.Add(k, value);
            }
            this.cacheData[k] = value;
        }
    }
}

public enum CacheKey
{
    findCharater,
    isLogin,
    isSubmiting,
    findTarget,
    followTarget,
    lastUserCharacterMission,
}
