/*
 * Exercises the same BinaryFormatter-to-Base64 PlayerPrefs round trip with a sample SaveData.
 * Start converts a new instance to bytes and back. The OnGUI buttons create an instance, save it
 * under the "SaveFile" key and reload it.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class SaveData {
	public string TestName;
	public bool boolTest;
	public int intTest;
	public string stringTest = "stringTest";
	public float floatTest = .5f;
}

public class SaveDataTester : MonoBehaviour {
	
	public SaveData saveData;
	
	void Start() {
		byte[] myByteSaveFile = ObjectToByteArray(new SaveData());
		SaveData t = ByteArrayToObject<SaveData>(myByteSaveFile);
	}
	
	void OnGUI() {	
		if(GUILayout.Button("Init")) {
			saveData = new SaveData();
		}
		
		// Button is evaluated first, so it is drawn every frame even when there is nothing to
		// save.
		if(GUILayout.Button("Save") && saveData != null) {
			saveData.TestName = "Test Player";
			
			byte[] myByteSaveFile = ObjectToByteArray(saveData);

			PlayerPrefs.SetString("SaveFile", Convert.ToBase64String(myByteSaveFile));
			PlayerPrefs.Save();
			
			// Clearing the reference makes a following Load visibly restore the stored copy.
			saveData = null;
		}
		
		if(GUILayout.Button("Load")) {
			if(PlayerPrefs.HasKey("SaveFile")) {
				byte[] myByteSaveFile = Convert.FromBase64String(PlayerPrefs.GetString("SaveFile"));
				
				saveData = ByteArrayToObject<SaveData>(myByteSaveFile);
			}
		}
		
	}
	
	private byte[] ObjectToByteArray(object obj) {
		if(obj == null) {
			return null;
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		
		bf.Serialize(ms, obj);
		
		return ms.ToArray();
	}
	
	private T ByteArrayToObject<T>(byte[] arrBytes) {
		MemoryStream mem = new MemoryStream();

		BinaryFormatter bf = new BinaryFormatter();

		mem.Write(arrBytes, 0, arrBytes.Length);
		// Rewinding is required because Write leaves the position at the end, where Deserialize
		// would find no data.
		mem.Seek(0,0);	
		return (T)bf.Deserialize(mem);
	}
}
