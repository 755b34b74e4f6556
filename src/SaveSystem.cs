/*
 * Reads and writes the single JSON save gamedata.save in the persistent data folder. SaveOptions
 * updates the existing file and keeps any fields it does not rewrite, while ResetGM and
 * LoadOptions first pass the parsed data through MergeFromOldData into a fresh GameData.
 */
using UnityEngine;
using System.IO;

public static class SaveSystem
{
    public static void SaveOptions(CustomInputManager CIM, GameManager GM)
    {
        GameData data = new GameData();

        string path = Application.persistentDataPath + "/gamedata.save";
        if (File.Exists(path))
        {
            // Starting from the saved data keeps the accumulated timers and other modes'
            // snapshots, which the Opt calls add to or leave alone.
            data = JsonUtility.FromJson<GameData>(File.ReadAllText(path));
        }
        else
        {
            Debug.Log("Save file not found in " + path);
        }

        data.OptControlData(CIM);
        data.OptGraphData(GM);
        data.OptAudioData(GM);
        data.OptLanguageData(GM);
        data.GamePlayerPRV(GM);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
    public static void ResetGM(int pN)
    {
        GameData data = new GameData();

        string path = Application.persistentDataPath + "/gamedata.save";
        if (File.Exists(path))
        {
            GameData saveData = JsonUtility.FromJson<GameData>(File.ReadAllText(path));
            GameData newData = new GameData();
            newData.MergeFromOldData(saveData);
            data = newData;
        }
        else
        {
            Debug.Log("Save file not found in " + path);
        }

        // Without a file, the reset runs on defaults and then creates the file.
        data.GameModeReset(pN);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static GameData LoadOptions()
    {
        string path = Application.persistentDataPath + "/gamedata.save";

        if (File.Exists(path))
        {
            GameData SavedData = JsonUtility.FromJson<GameData>(File.ReadAllText(path));
            GameData loadData = new GameData();
            loadData.MergeFromOldData(SavedData);

            return loadData;
        }
        else
        {
            Debug.Log("Save file not found in " + path);
            // Callers must handle null, which means no save exists yet.
            return null;
        }
    }

    public static void DeleteData()
    {
        string path = Application.persistentDataPath + "/gamedata.save";
        // File.Delete does not throw when the file is absent.
        File.Delete(path);
    }
}
