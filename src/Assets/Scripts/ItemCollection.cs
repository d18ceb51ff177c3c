/*
 * Keeps a record of which item codes the player has collected and persists it as one Base64 string
 * in DB under a fixed key. Save serializes the shared _data dictionary and stores it; Load reads
 * it back into _data, or starts empty when nothing is stored. Load has to run before Collect,
 * because Collect writes straight into _data.
 */
using System;
using System.IO;
using UnityEngine;

public static class ItemCollection
{
  const string DBKey = "ItemCollection";

  private static ItemCollectionData _data;

  public static void Save() {
    MemoryStream stream = new MemoryStream();
    serializer.Serialize(stream, _data);
    DB.Set(DBKey, Convert.ToBase64String(stream.ToArray()));
    stream.Close();
  }

  public static void Load() {
    string data = DB.Get<string>(DBKey);

    // With no stored string, a fresh empty record replaces whatever was in memory.
    if(!String.IsNullOrEmpty(data)) {
      if(_data == null)
        _data = new ItemCollectionData();

      MemoryStream stream = new MemoryStream(Convert.FromBase64String(data));
      // Deserializes into the existing instance rather than replacing it.
      serializer.Deserialize(stream, _data, _data.GetType());
      stream.Close();
    }
    else {
      _data = new ItemCollectionData();
    }
  }

  private static ItemCollectionSerializer serializer = new ItemCollectionSerializer();

  public static void Collect(Item.Code code) {
    Collect((int) code);
  }

  public static void Collect(int code) {
    // Collecting the same code twice leaves a single entry set to true.
    if(!_data.data.ContainsKey(code))
      _data.data.Add(code, true);
    _data.data[code] = true;
  }
}
