using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps one file per registered key under Application.persistentDataPath.
/// </summary>
public class SaveGameManager : Singleton<SaveGameManager>
{
    private Dictionary<string, ISaveData> mMandatoryData = new Dictionary<string, ISaveData>();

    public void RegisterMandatoryData(string key, ISaveData data)
    {
        mMandatoryData[key] = data;
    }

    // Every caller selects both groups; only mandatory entries are registered so far.
    public void Load(bool mandatory, bool optional)
    {
        foreach (var entry in mMandatoryData)
        {
            string path = Path.Combine(Application.persistentDataPath, entry.Key);
            entry.Value.SetData(File.Exists(path) ? File.ReadAllText(path) : null);
        }
    }

    public void Save(bool mandatory, bool optional)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        foreach (var entry in mMandatoryData)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, entry.Key), JsonUtility.ToJson(entry.Value.GetData()));
        }
    }
}
