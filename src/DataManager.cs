using System.IO;
using UnityEngine;

/// <summary>
/// Holds the round's counters and the saved player data. PlayerData is read from
/// persistentDataPath on first use and written back by SaveCache, so the no-ads flag and the
/// mate values (best scores, guide flags, dead and revive counts) survive a restart.
/// </summary>
public class DataManager
{
    private static DataManager instance;

    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DataManager();
            }
            return instance;
        }
    }

    public PlayerData playerData = new PlayerData();
    /// <summary>Mode1's score.</summary>
    public int score;
    /// <summary>Mode2's score.</summary>
    public int score2;
    public int level = 1;
    public int rebirthCount;
    public int delayCount;

    private string cachePath;

    public DataManager()
    {
        cachePath = Application.persistentDataPath + "/PlayerData.bytes";
        if (File.Exists(cachePath))
        {
            new MessageData(File.ReadAllBytes(cachePath)).Packet2Bean(playerData);
        }
    }

    public bool HasMateValue(string key)
    {
        return playerData.mateValues.Exists(v => v.key == key);
    }

    /// <summary>
    /// string.Empty when the key was never saved.
    /// </summary>
    public string GetMateValue(string key)
    {
        MateValue mate = playerData.mateValues.Find(v => v.key == key);
        return mate == null ? string.Empty : mate.value;
    }

    public void SaveMateValue(string key, string value)
    {
        MateValue mate = playerData.mateValues.Find(v => v.key == key);
        if (mate == null)
        {
            playerData.mateValues.Add(new MateValue(key, value));
        }
        else
        {
            mate.value = value;
        }
        SaveCache();
    }

    public void SaveCache()
    {
        MessageData message = new MessageData();
        message.AddBean(playerData);
        File.WriteAllBytes(cachePath, message.ToDataBytes());
    }

    /// <summary>
    /// Adds to the current mode's score; 2 points is a double, shown on the game panel's tip.
    /// </summary>
    public void AddScore(int add)
    {
        if (GameController.Instance.gamemode == GameMode.Mode1)
        {
            score += add;
        }
        else
        {
            score2 += add;
        }
        GamePanel().SetScore(GameController.Instance.gamemode == GameMode.Mode1 ? score : score2, level, add > 1);
    }

    /// <summary>
    /// A rising level also turns the background toward new colours.
    /// </summary>
    public void SetLevel(int level)
    {
        bool rise = level > this.level;
        this.level = level;
        GamePanel().SetLevel(level);
        if (rise)
        {
            GameController.Instance.ChangeBackground(2);
        }
    }

    /// <summary>
    /// Clears the round: scores, level and the platform counters. Runs after DestroyAllPlatforms.
    /// </summary>
    public void ResetData()
    {
        score = 0;
        score2 = 0;
        level = 1;
        delayCount = 0;
        PlatformManager.Instance.ResetData();
        GamePanel().RestData();
    }

    public void AddDeadCount()
    {
        AddCount("deadCount");
    }

    public void AddReviveCount()
    {
        AddCount("reviveCount");
    }

    private void AddCount(string key)
    {
        int count;
        int.TryParse(GetMateValue(key), out count);
        SaveMateValue(key, string.Empty + (count + 1));
    }

    private UIPanelGame GamePanel()
    {
        return HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGame>();
    }
}
