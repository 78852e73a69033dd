/*
 * Holds the static paths and folder names used to find asset bundles, Resources folders and
 * version files. The static constructor runs InitPath before any field is first used. Its later
 * persistent-data assignments replace the StreamingAssets values, so assetLocalPath ends as
 * persistentDataPath + "/AssetData/Android/".
 */
using UnityEngine;

public class AssetPath
{
    public static string assetLocalPath;//Android目录
    public static string assetCachePath;
    public static string assetUpdateURL = "http://203.0.113.10:8080/GameServer/AssetBundle/";
    public static string assetMD5URL = "http://203.0.113.10:8080/GameServer/AssetBundle/version.md5";
    public static string assetLocalMD5;
    public static string mTexturePath = "Texture/";
    public static string mSpritePath = "Sprite/";
    public static string mGameObjectPath = "GameObject/";
    public static string mAudioPath = "Audio/";
    public static string mTextPath = "Text/";
    /// <summary>
    /// This extension is appended to every bundle name and cache key.
    /// </summary>
    public static string mAssetformat = ".asset";
    public static string streamingpath;
    public static string filepath;

    static AssetPath()
    {
        InitPath();
    }

    static private void InitPath()
    {
        filepath = Application.dataPath + "/StreamingAssets/";
        assetLocalPath = filepath;
        streamingpath = Application.streamingAssetsPath + "/";

        filepath = Application.persistentDataPath;

        assetLocalPath = filepath + "/AssetData/Android/";
        assetLocalMD5 = "version.md5";
        assetCachePath = filepath;
    }
}
