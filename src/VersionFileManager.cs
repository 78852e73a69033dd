/*
 * Keeps a lazily loaded version history, decoded with MessageData from one file, where the last
 * entry counts as the current version. The singleton accessor creates the manager and loads once.
 * Loading prefers the file directly under AssetPath.filepath and otherwise asks FileIO for the
 * same name. Updates append, then rewrite that file in full. Other methods decode separate
 * payloads or export the list elsewhere.
 */
using System.Collections.Generic;
using System.IO;

public class VersionFileManager
{
    /// <summary>
    /// Stays null until a load finds a file or an update creates it; appended entries go to the
    /// end.
    /// </summary>
    private List<VersionInfo> versionInfo;
    private static VersionFileManager instance;

    private FileIO fi;
    public VersionFileManager()
    {
        fi = new FileIO(AssetPath.filepath);

    }

    public static VersionFileManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VersionFileManager();
                // If neither file exists, versionInfo stays null, so GetVersionInfo can return
                // null.
                instance.LoadVersionInfo();
            }
            return instance;
        }
    }

    public List<VersionInfo> GetVersionInfo()
    {
        return versionInfo;
    }

    public VersionInfo GetCurrentVersionInfo()
    {
        VersionInfo vInfo = null;
        if (versionInfo == null)
        {
            // Loading is retried on every call while the list is still null, so a file written
            // later is picked up.
            LoadVersionInfo();
        }
        if (versionInfo != null && versionInfo.Count > 0)
        {
            // Returns null for a missing or empty list.
            vInfo = versionInfo[versionInfo.Count - 1];
        }
        return vInfo;
    }

    private void LoadVersionInfo()
    {
        if (System.IO.File.Exists(AssetPath.filepath + AssetPath.assetLocalMD5))
        {
            FileStream fileStream = new FileStream(AssetPath.filepath + AssetPath.assetLocalMD5, FileMode.Open);
            StreamReader sr = new StreamReader(fileStream);
            // The buffer is sized from the stream length, so the whole file is read at once.
            byte[] data = new byte[fileStream.Length];
            fileStream.Read(data, 0, data.Length);
            UnityEngine.Debug.Log("正在加载"+data.Length);
            sr.Dispose();
            sr.Close();
            fileStream.Dispose();
            fileStream.Close();
            if (versionInfo == null)
            {
                versionInfo = new List<VersionInfo>();
            }
            MessageData message = new MessageData(data);
            message.Packet2Object(versionInfo);
        }
        else
        {
            if (fi.FileExists(AssetPath.assetLocalMD5))
            {
                byte[] data = fi.ReadFileBytes(AssetPath.assetLocalMD5);
                if (versionInfo == null)
                {
                    versionInfo = new List<VersionInfo>();
                }
                MessageData message = new MessageData(data);
                message.Packet2Object(versionInfo);
            }

        }


    }

    /// <summary>
    /// Appends to the in-memory list and then rewrites the whole history to the file under
    /// filepath, replacing what the file held.
    /// </summary>
    public void UpdateVersionInfo(VersionInfo vinfo)
    {

        if (versionInfo == null)
        {
            versionInfo = new List<VersionInfo>();
        }

        if (versionInfo != null)
        {
            versionInfo.Add(vinfo);

            // FileMode.Create truncates any existing file, so the full list is written, not just
            // vinfo.
            FileStream fileStream = new FileStream(AssetPath.filepath + AssetPath.assetLocalMD5, FileMode.Create, FileAccess.ReadWrite);
            MessageData message = new MessageData();
            message.AddObject(versionInfo);
            byte[] data = message.ToDataBytes();
            fileStream.Write(data, 0, data.Length);


            fileStream.Dispose();
            fileStream.Close();
        }
    }

    public List<VersionInfo> ConvertVersionInfo(byte[] data)
    {
        List<VersionInfo> vInfoList = new List<VersionInfo>();
        // Fills a fresh list, leaving the stored history untouched.
        MessageData messageData = MessageData.CreateMessage(data);
        messageData.Packet2Object(vInfoList);
        return vInfoList;
    }

    public void SaveVersionInfo2Path(string url)
    {
        // Writes nothing while no history exists; otherwise overwrites the file at url.
        if (versionInfo != null)
        {

            FileStream fileStream = new FileStream(url, FileMode.Create, FileAccess.ReadWrite);
            MessageData message = new MessageData();
            message.AddObject(versionInfo);
            byte[] data = message.ToDataBytes();
            fileStream.Write(data, 0, data.Length);


            fileStream.Dispose();
            fileStream.Close();
        }
    }

}



public class VersionInfo
{
    public string versionUUID;
    public string versionCode;
    public string versionName;
    public string versionDesc;
}
