/*
 * Persists serializable objects in Unity PlayerPrefs. saveData turns an object into
 * BinaryFormatter bytes, stores them as a Base64 string under the given key and flushes to disk,
 * and loadData reverses those steps for the same key. The two data classes are record shapes
 * stored this way. GetPath, getBytes and fromBytes are separate helpers: GetPath builds a file
 * path, and the other two copy blittable values to and from raw bytes through unmanaged memory.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

using Prime31;

[Serializable]
public class DataToBeSaved {
	public int level;
	public float xp;
	public float coins;
	
	public string InventoryHead;
	public string InventoryChest;
	public string InventoryArms;
	public string InventoryHands;
	public string InventoryBelt;
	public string InventoryLegs;
	public string InventoryFeet;
	
	public int StatsHealth;
	public int StatsStamina;
	public int StatsAttack;
	public int StatsSlam;
	public int StatsPoints;
	
	public string itemExperience;
}

[Serializable]
public class EquippedInventoryData {
	public string weapon;
	public string chest;
	public string shoes;
	public string pants;
	public string hands;
	public string leg_accessory;
	public string head_accessory;
	public string face_accessory;
	public string consumable;
	
	/// <summary>
	/// Lists only weapon, chest, shoes, pants and hands; the accessory and consumable fields are
	/// left out of the text.
	/// </summary>
	public override string ToString () {
		return string.Format(@"[EquippedInventoryData]: " + weapon + ", " + chest + ", " + 
							shoes + ", " + pants + ", " + hands);
	}
}

public class Prop_SaveSystem {
	
	/// <summary>
	/// Always returns true; a serialization failure surfaces as an exception rather than as false.
	/// PlayerPrefs.Save writes preferences to disk immediately instead of waiting for application
	/// quit.
	/// </summary>
	public static bool saveData<T>(T data, string fileName) {
		bool success = false;
		
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ss = new MemoryStream();
		bf.Serialize(ss, data);
		byte[] bArray = ss.ToArray();
		PlayerPrefs.SetString(fileName, Convert.ToBase64String(bArray));
		PlayerPrefs.Save();
		success = true;
		return success;
	}
	
	public static bool loadData<T>(out T data, string fileName) where T : new() {
		// Reference types start as a fresh new T() and value types as default. On a missing key
		// the caller still gets a usable object with zeroed fields, along with a false result.
		data = default(T) == null ? new T() : default(T);
		
		if(PlayerPrefs.HasKey(fileName)) {
			byte[] bArray = Convert.FromBase64String(PlayerPrefs.GetString(fileName));
			MemoryStream ss = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			ss.Write(bArray, 0, bArray.Length);
			// Rewinds to the start after writing; without this, Deserialize would read from the
			// end of the stream.
			ss.Seek(0, 0);	
			data = (T)bf.Deserialize(ss);
			
			return true;
		}
		
		return false;
	}
	
	public static bool deleteData(string fileName) {
		PlayerPrefs.DeleteKey(fileName);
		return true;
	}
	
	public static void deleteAllData() {
		// Clears every PlayerPrefs key in the application, not only keys written through saveData.
		PlayerPrefs.DeleteAll();
	}
	
	static String GetPath(String fileName) {
		string filePath = string.Empty;

		filePath += Application.persistentDataPath + "/" + fileName + ".bin";
		return filePath;
	}
	
    static byte[] getBytes<T>(T dat) {
        // Marshal.SizeOf measures the unmanaged layout, which can differ from the managed size;
        // the buffer is freed after the copy.
        var size = Marshal.SizeOf(dat);
        var a = new byte[size];
        var ptr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(dat, ptr, false);
        Marshal.Copy(ptr, a, 0, size);
        Marshal.FreeHGlobal(ptr);
        return a;
    }

    static T fromBytes<T>(byte[] arr) where T : struct {
        var dat = new T();
        var size = Marshal.SizeOf(dat);
        var ptr = Marshal.AllocHGlobal(size);
        // Reads exactly SizeOf(T) bytes from arr, so arr must be at least that long.
        Marshal.Copy(arr, 0, ptr, size);
        dat = (T)Marshal.PtrToStructure(ptr, dat.GetType());
        Marshal.FreeHGlobal(ptr);
        return dat;
    }
}
