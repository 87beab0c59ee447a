/*
 * Stores any object as JSON text produced by Unity's JsonUtility, either in a file under a
 * platform-chosen folder or as a PlayerPrefs string, and reads it back the same way. The static
 * dataInfo field is only scratch space shared by Save and Load.
 */
using System.IO;
using UnityEngine;

public class DataSave
{
    private static string dataInfo;

    public static void Save<T>(T _data, string _fileName)
    {
        dataInfo = JsonUtility.ToJson(_data);
        File.WriteAllText(GetFilePath(_fileName), dataInfo);
    }

    public static T Load<T>(string _fileName)
    {
        dataInfo = File.ReadAllText(GetFilePath(_fileName));
        return JsonUtility.FromJson<T>(dataInfo);
    }

    /// <summary>
    /// On iOS and Android the file goes under persistentDataPath and on other platforms under
    /// dataPath, so a file saved on one platform is not looked for in the other's folder.
    /// </summary>
    public static string GetFilePath(string _fileName)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Path.Combine(Application.persistentDataPath, _fileName);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return Application.persistentDataPath + '/' + _fileName;
        }
        else
        {
            return Path.Combine(Application.dataPath, _fileName);
        }
    }

    public static void SaveToPlayerPrefs<T>(T _data, string _key)
    {
        PlayerPrefs.SetString(_key, JsonUtility.ToJson(_data));
        PlayerPrefs.Save();
    }
            
    public static T LoadToPlayerPrefs<T>(string _key)
    {
        return JsonUtility.FromJson<T>(PlayerPrefs.GetString(_key));
    }

}
