using UnityEngine;
using System.IO;

#if UNITY_IOS
#endif

public class StorageManager 
{
	public static bool SaveData(string tName, byte[] tData)
	{
		if(string.IsNullOrEmpty(tName) || tData == null)
		{
			return false;
		}
		
		string path = StaticDataURL.dataFolderPath + tName;

		File.WriteAllBytes (path, tData);

		return true;
	}
	
	public static bool SaveText(string tName, string tText)
	{
		if(string.IsNullOrEmpty(tName) || tText == null)
		{
			return false;
		}
		
		string path = StaticDataURL.dataFolderPath + tName;
		
		File.WriteAllText (path, tText);

		return true;
	}
	
	public static byte[] LoadData(string tName)
	{
		if(string.IsNullOrEmpty(tName))
		{
			return null;
		}
		
		string path = StaticDataURL.dataFolderPath + tName;
		
		if (!File.Exists (path)) 
		{
			return null;
		}
		
		return File.ReadAllBytes (path);
	}
	
	public static string LoadText(string tName)
	{
		if(string.IsNullOrEmpty(tName))
		{
			return null;
		}
		
		string path = StaticDataURL.dataFolderPath + tName;
		
		if (!File.Exists (path)) 
		{
			return null;
		}
		
		return File.ReadAllText (path);
	}
	
	public static bool IsExist(string tName)
	{
		if(string.IsNullOrEmpty(tName))
		{
			return false;
		}
		
		string path = StaticDataURL.dataFolderPath + tName;
		return File.Exists (path);
	}

	public static bool Remove(string tName)
	{
		if(string.IsNullOrEmpty(tName))
		{
			return false;
		}
		
		string path = StaticDataURL.dataFolderPath + tName;
		
		if (!File.Exists (path)) 
		{
			return false;
		}
		
		File.Delete (path);
		return true;
	}
}
