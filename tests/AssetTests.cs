/*
 * Exercises the version-history store and the bundle-based asset loader against real files on
 * disk. VersionFileTests deletes the local history file, records two versions, then reads them
 * back through a second manager to stand for a restart, and finally writes and decodes a copy.
 * AssetManagerTests first writes zip bundles into the local asset folder, one per loader, plus a
 * manifest bundle that lists a dependency, and reads each asset type. The second asset test asks
 * for names that have no bundle file and expects the lookup to fall back to Resources. Both asset
 * tests share the AssetManager singleton.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class VersionFileTests
{
    /// <summary>
    /// Code and name are both the given text, so later assertions can compare either field against
    /// one string; the UUID and description add fixed prefixes to it.
    /// </summary>
    private static VersionInfo Version(string name)
    {
        return new VersionInfo { versionUUID = "id-" + name, versionCode = name, versionName = name, versionDesc = "update " + name };
    }

    [Fact]
    public void HistoryIsUpdatedLoadedAfterARestartConvertedAndSaved()
    {
        // Starting without a history file lets the first manager begin empty, so the current
        // version is expected to be null.
        File.Delete(AssetPath.filepath + AssetPath.assetLocalMD5);
        VersionFileManager manager = new VersionFileManager();
        Assert.Null(manager.GetCurrentVersionInfo());
        string copy = Path.Combine(Application.persistentDataPath, "copy.md5");
        // With no history recorded, saving is expected to write nothing at all, so the copy must
        // not exist afterwards.
        manager.SaveVersionInfo2Path(copy);
        Assert.False(File.Exists(copy));

        manager.UpdateVersionInfo(Version("1.0"));
        manager.UpdateVersionInfo(Version("1.1"));

        // A second manager reading the same file stands for a restart: it must see both updates in
        // insertion order, with 1.1 as the current one.
        VersionFileManager restarted = new VersionFileManager();
        Assert.Equal("1.1", restarted.GetCurrentVersionInfo().versionName);
        Assert.Equal(new[] { "1.0", "1.1" }, restarted.GetVersionInfo().ConvertAll(v => v.versionCode));

        // Filling the copy with 1000 bytes first means the later length check only passes if the
        // save replaces the file instead of writing over its start.
        File.WriteAllBytes(copy, new byte[1000]);
        restarted.SaveVersionInfo2Path(copy);
        // The first manager decodes bytes written by the second, so ConvertVersionInfo does not
        // depend on the instance that saved them.
        Assert.Equal("update 1.0", manager.ConvertVersionInfo(File.ReadAllBytes(copy))[0].versionDesc);
        Assert.True(new FileInfo(copy).Length < 1000);
        File.Delete(AssetPath.filepath + AssetPath.assetLocalMD5);
    }
}

public class AssetManagerTests
{
    /// <summary>Writes a bundle file where AssetManager looks for them.</summary>
    private static void Bundle(string file, params string[] entryAndText)
    {
        Directory.CreateDirectory(AssetPath.assetLocalPath);
        string path = AssetPath.assetLocalPath + file;
        // ZipArchiveMode.Create fails on an existing file, so any earlier bundle is removed first.
        File.Delete(path);
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            // entryAndText holds pairs: each even index is an entry name and the next one its
            // UTF-8 text, so the count must be even.
            for (int i = 0; i < entryAndText.Length; i += 2)
            {
                using (Stream s = zip.CreateEntry(entryAndText[i]).Open())
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(entryAndText[i + 1]);
                    s.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }

    [Fact]
    public void EachLoaderReadsItsBundleFile()
    {
        // The manifest text lists common.asset as the dependency of hero.asset, so loading hero
        // must also pull in common, which holds the sprite hero_skin.
        Bundle("Android", "AssetBundleManifest", "hero.asset: common.asset\n");
        Bundle("common.asset", "hero_skin.png", "", "common.png", "", "common_0.png", "");
        // The prefab's text names the sprite that the loaded hero's SpriteRenderer is expected to
        // carry.
        Bundle("hero.asset", "hero.prefab", "hero_skin");
        Bundle("icon.asset", "icon.png", "");
        Bundle("sheet.asset", "sheet_0.png", "", "sheet_1.png", "");
        Bundle("sky.asset", "sky.png", "");
        Bundle("boom.asset", "boom.wav", "");
        Bundle("notes.asset", "notes.txt", "read me");
        AssetManager assets = AssetManager.Instance;

        Assert.Equal("icon", assets.LoadSprite("icon").name);
        Assert.Equal("sheet_1", assets.LoadMultiplySprite("sheet_1").name);
        GameObject hero = assets.LoadGameObject("hero");
        Assert.Equal("hero_skin", hero.GetComponent<SpriteRenderer>().sprite.name);
        // After hero's load, common.asset must also answer direct sprite and frame requests.
        Assert.Equal("common", assets.LoadSprite("common").name);
        Assert.Equal("common_0", assets.LoadMultiplySprite("common_0").name);
        // A second load of hero must still resolve its sprite.
        Assert.NotNull(assets.LoadGameObject("hero").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("sky", assets.LoadTexture("sky").name);
        Assert.Equal("sky", assets.LoadTexture("sky").name);
        Assert.Equal("boom", assets.LoadAudioClip("boom").name);
        Assert.Equal("read me", assets.LoadText("notes"));
        assets.UnLoadAssetBundle();
    }

    [Fact]
    public void WithoutABundleFileTheResourcesAreRead()
    {
        AssetManager assets = AssetManager.Instance;
        GameObject coin = new GameObject("coin");
        // Only coin is registered; the other names have no registration and are still expected to
        // resolve under their own names.
        Resources.Register("coin", coin);

        Assert.Equal("ghost", assets.LoadSprite("ghost").name);
        Assert.Equal("strip_1", assets.LoadMultiplySprite("strip_1").name);
        // strip_9 is expected to be missing, giving null rather than an exception.
        Assert.Null(assets.LoadMultiplySprite("strip_9"));
        Assert.Same(coin, assets.LoadGameObject("coin"));
        Assert.Equal("sound_fail", assets.LoadAudioClip("sound_fail").name);
        Assert.Equal("hello", assets.LoadText("greeting"));
        // A missing text asset yields an empty string, not null.
        Assert.Equal(string.Empty, assets.LoadText("nothing"));
    }
}
