using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Starts the game's scene the way the host does, and plays it.</summary>
static class GameHelper
{
    /// <summary>A new start of the game; unless it keeps the saves, it is the player's very first.</summary>
    public static GameScene NewGame(bool keepSaves = false)
    {
        if (!keepSaves) File.Delete(Application.persistentDataPath + "/PlayerData.bytes");
        typeof(DataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        BerryObjectPool.DestroyAllObjectPool();
        GameScene scene = GameScene.Build(7);
        EngineLoop.Run(0.1f);
        return scene;
    }

    public static void Play(GameScene scene, params string[] commands)
    {
        foreach (string command in commands) Program.Play(scene, command.Split(' '));
    }

    /// <summary>Waits (Mode1) or holds (Mode2) until the next line brightens, then releases.</summary>
    public static void DashOnTarget(GameScene scene)
    {
        Platform platform = PlatformManager.Instance.GetNearPlatform();
        for (int i = 0; i < 600 && platform.nextLine.startColor.a < 0.2f; i++)
        {
            if (scene.gameController.gamemode == GameMode.Mode2) Input.SetMouseButton(0, true);
            EngineLoop.Step();
        }
        Play(scene, "release");
    }

    /// <summary>Turns the pointer well away from the next platform, then releases: the player leaves the screen.</summary>
    public static void DashOffTarget(GameScene scene)
    {
        Platform platform = PlatformManager.Instance.GetNearPlatform();
        Vector3 target = PlatformManager.Instance.GetNextPlatform().transform.position - platform.transform.position;
        for (int i = 0; i < 600 && Vector3.Angle(platform.GetDirection(), target) < 30f; i++)
        {
            if (scene.gameController.gamemode == GameMode.Mode2) Input.SetMouseButton(0, true);
            EngineLoop.Step();
        }
        Play(scene, "release", "wait 1");
    }

    public static Platform PlatformUnderPlayer(GameScene scene)
    {
        Transform parent = scene.player.transform.parent;
        return parent == null ? null : parent.GetComponentInParent<Platform>();
    }
}
