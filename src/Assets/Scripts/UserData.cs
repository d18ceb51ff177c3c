/*
 * Stores values in DB under string keys. IConvertible values are stored directly, and any other
 * object is serialized and stored as a Base64 string. Select reads the Base64 string back for a
 * SaveData and deserializes it through the same serializer. SaveAll has each store save its data,
 * then calls DB.Save last.
 */
using UnityEngine;
using System;
using ProtoBuf;
using ProtoBuf.Meta;



public static class UserData
{

	private static Serializer serializer = new Serializer();
	
	public static void Update(string key , object obj)
	{

        
        // IConvertible covers primitives and strings, which DB takes without serializing.
        if(obj is IConvertible)
        {
            DB.Set(key , obj);
        }
        else
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();

            serializer.Serialize(stream, obj);
        
            DB.Set(key , Convert.ToBase64String(stream.ToArray()));
            stream.Close();
        }
	}



    public static void Update(this SaveData saveData , string key)
    {
        Update(key, saveData);
    }

    
    public static void Select(this SaveData saveData , string key)
    {
        string data = DB.Get<string>(key);

        // A missing or empty value leaves saveData as it was.
        if (string.IsNullOrEmpty(data) == false)
        {
            var stream = new System.IO.MemoryStream(Convert.FromBase64String(data));

            serializer.Deserialize(stream, saveData, saveData.GetType());
            stream.Close();

            
        }
        
    }
    
    public static void Save()
	{
		DB.Save();
	}


	public static void SaveAll()
	{

        // Character.Save stages its data through Update, and DB.Save runs only after all four
        // stores have saved.
        Character.Save();
        Inventory.Save();
        LevelManager.Save();
        ItemCollection.Save();
		Save();
	}
}
