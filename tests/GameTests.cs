/*
 * Plays whole rounds through GameHelper, which deletes the saves unless told to keep them, clears
 * the DataManager singleton, builds the scene and feeds text commands the way the console host
 * does. Each test starts with NewGame, and keepSaves lets a test restart while the saved player
 * file persists. GameTests cover starting either mode, aiming and dashing, scoring and camera
 * follow, the end-of-round dialog, revive with and without a video, the purchase that removes ads,
 * colours, the bonus item and values that survive a restart. GameRuleTests check the guide tip,
 * the middle-third scoring and the progress curve.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static GameHelper;

/// <summary>What a player does, played through the console host's own input.</summary>
public class GameTests
{
    /// <summary>
    /// Read anew on each use because NewGame clears the DataManager instance, so a stored reference
    /// would point at the previous game's data.
    /// </summary>
    private static DataManager Data { get { return DataManager.Instance; } }

    [Fact]
    public void BothModesStartFromTheMenuButtons()
    {
        GameScene scene = NewGame();
        Play(scene, "mode1");
        Assert.Equal(GameMode.Mode1, scene.gameController.gamemode);
        // mode1 places the player at 0, -1.5 with four platforms, the nearest one Normal, and on a
        // first game the guide panel is shown.
        Assert.Equal(new Vector3(0f, -1.5f, 0f), scene.player.transform.position);
        Assert.Equal(4, PlatformManager.Instance.GetPlatformCount());
        Assert.Equal(PlatformType.Normal, PlatformManager.Instance.GetNearPlatform().platformType);
        Assert.True(scene.window.GetChildPanel<UIPanelGUID>().gameObject.activeSelf);

        // After a restart that keeps the saves, mode2 starts on a Boom platform without the guide
        // panel, and no frame errors are expected from either start.
        scene = NewGame(keepSaves: true);
        Play(scene, "mode2");
        Assert.Equal(GameMode.Mode2, scene.gameController.gamemode);
        Assert.Equal(PlatformType.Boom, PlatformManager.Instance.GetNearPlatform().platformType);
        Assert.False(scene.window.GetChildPanel<UIPanelGUID>().gameObject.activeSelf);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void HoldTurnsThePointerAndReleaseDashesAlongIt()
    {
        GameScene scene = NewGame();
        // The first release puts the player on a platform, whose aim is read before and after
        // holding.
        Play(scene, "mode2", "release");
        Platform first = PlatformUnderPlayer(scene);
        Vector3 before = first.GetDirection();

        Play(scene, "hold 0.5");
        Vector3 aim = first.GetDirection();
        // Half a second of holding is expected to turn the aim by 25 to 35 degrees, roughly 60
        // degrees a second.
        Assert.InRange(Vector3.Angle(before, aim), 25f, 35f);

        Vector3 start = scene.player.transform.position;
        // Letting go of the mouse directly, not through a command, still dashes: within 0.1 s the
        // player is detached and has moved along the aim to within half a degree.
        Input.SetMouseButton(0, false);
        EngineLoop.Run(0.1f);
        Assert.Null(scene.player.transform.parent);
        Assert.True(Vector3.Angle(scene.player.transform.position - start, aim) < 0.5f);
    }

    [Fact]
    public void LandingScoresFollowsWithTheCameraAndRaisesTheLevel()
    {
        GameScene scene = NewGame();
        Play(scene, "mode1", "release");
        Platform first = PlatformUnderPlayer(scene);
        // The first release already scores 2; landing on the next platform adds 1.
        Assert.Equal(2, Data.score);
        Platform second = PlatformManager.Instance.GetNextPlatform();

        DashOnTarget(scene);
        Assert.Same(second, PlatformUnderPlayer(scene));
        Assert.Equal(3, Data.score);
        EngineLoop.Run(1f);
        // Within a second the camera settles 2 units above the landed platform, compared at zero
        // decimal places.
        Assert.Equal(second.transform.position.y + 2f, Camera.main.transform.position.y, 0);
        UIPanelGame panel = scene.window.GetChildPanel<UIPanelGame>();
        Assert.Equal("3", panel.textScore.text);
        Assert.Equal("2", panel.textLevel.text);
        // The count stays at four, and the first platform becomes the next to be destroyed.
        Assert.Equal(4, PlatformManager.Instance.GetPlatformCount());
        Assert.Same(first, PlatformManager.Instance.GetNearDestroyPlatform());
    }

    [Fact]
    public void LeavingTheScreenEndsTheRoundWithTheDialogWhoseOkStartsANewRound()
    {
        GameScene scene = NewGame();
        // In mode2 a second release straight away is expected to leave the screen, and a second of
        // waiting brings up the dialog.
        Play(scene, "mode2", "release", "release", "wait 1");
        UIPanelDialog dialog = scene.window.GetChildPanel<UIPanelDialog>();
        Assert.True(dialog.dialogBoard.activeInHierarchy);
        Assert.Equal(ChartManager.Instance.GetTextByID("10017"), dialog.title.text);
        // The round's score of 2 becomes the mode2 best, one death is counted and the leaderboard
        // holds at least 2.
        Assert.Equal("2", Data.GetMateValue("maxScore2"));
        Assert.Equal("1", Data.GetMateValue("deadCount"));
        Assert.True(Social.BestScore("leaderboard_mode2") >= 2);

        // OK starts a new round: score2 back to 0, the player at the start position and four
        // platforms again.
        Play(scene, "ok");
        Assert.False(dialog.dialogBoard.activeInHierarchy);
        Assert.Equal(0, Data.score2);
        Assert.Equal(new Vector3(0f, -1.5f, 0f), scene.player.transform.position);
        Assert.Equal(4, PlatformManager.Instance.GetPlatformCount());
    }

    [Fact]
    public void ReviveAfterTheVideoComesOnceThenTheFinalPanel()
    {
        GameScene scene = NewGame();
        // The status command runs before mode1; the round then ends off target, showing the
        // game-over panel.
        Play(scene, "status revive", "mode1", "release");
        DashOffTarget(scene);
        Assert.True(scene.window.GetChildPanel<UIPanelGameOver>().gameObject.activeSelf);

        // Reviving puts the player back on the nearest platform and records one rebirth and one
        // saved revive.
        Play(scene, "revive");
        Assert.False(scene.window.GetChildPanel<UIPanelGameOver>().gameObject.activeSelf);
        Assert.Same(PlatformManager.Instance.GetNearPlatform(), PlatformUnderPlayer(scene));
        Assert.Equal(1, Data.rebirthCount);
        Assert.Equal("1", Data.GetMateValue("reviveCount"));

        // A second failure shows the final panel instead of game-over and hides the player, so the
        // revive is offered once.
        DashOffTarget(scene);
        Assert.True(scene.window.GetChildPanel<UIPanelOver>().gameObject.activeSelf);
        Assert.False(scene.window.GetChildPanel<UIPanelGameOver>().gameObject.activeSelf);
        Assert.False(scene.player.gameObject.activeSelf);
    }

    [Fact]
    public void AFailedVideoShowsItsTextAndRevivesNobody()
    {
        GameScene scene = NewGame();
        Play(scene, "status revive", "mode1", "release");
        DashOffTarget(scene);
        // Turning off ad support makes the video fail; finally restores the flag so later tests
        // see it on.
        Advertisement.isSupported = false;
        try
        {
            Play(scene, "revive");
        }
        finally
        {
            Advertisement.isSupported = true;
        }
        UIPanelDialog dialog = scene.window.GetChildPanel<UIPanelDialog>();
        Assert.Equal(ChartManager.Instance.GetTextByID("10011"), dialog.text.text);
        Assert.True(dialog.text.gameObject.activeInHierarchy);
        // The player stays detached and no rebirth is counted; two seconds later the dialog has
        // closed itself.
        Assert.Null(scene.player.transform.parent);
        Assert.Equal(0, Data.rebirthCount);
        Play(scene, "wait 2");
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void ANoAdsPlayerRevivesWithoutAVideo()
    {
        GameScene scene = NewGame();
        // The flag is set on the loaded data before the round, skipping the purchase.
        Data.playerData.isNoAds = true;
        Play(scene, "status revive", "mode1", "release");
        DashOffTarget(scene);
        // The revive button is clicked with no event data; no video runs, so reviveCount is never
        // saved and reads as empty.
        scene.reviveButton.OnPointerClick(null);
        Assert.Equal(1, Data.rebirthCount);
        Assert.Equal(string.Empty, Data.GetMateValue("reviveCount"));
    }

    [Fact]
    public void BuyingEndsUnpaidAndOnlyACompletedPurchaseRemovesTheAds()
    {
        GameScene scene = NewGame();
        // The buy command alone leaves the purchase unfinished: ads and the banner remain and the
        // buy button still shows.
        Play(scene, "buy");
        Assert.False(Data.playerData.isNoAds);
        Assert.True(Advertisement.Banner.isShowing);
        Assert.True(scene.buyButton.gameObject.activeSelf);

        // Invoking the IAP button's completion event with this product stands for a finished
        // purchase.
        scene.uiController.iapbutton.onPurchaseComplete.Invoke(new Product("remove_ads"));
        Assert.True(Data.playerData.isNoAds);
        Assert.False(Advertisement.Banner.isShowing);
        Assert.False(scene.uiController.adsButtons[0].gameObject.activeSelf);
        Assert.False(scene.uiController.adsButtons[1].gameObject.activeSelf);
        Assert.Same(scene.uiController.spriteOK, scene.uiController.adsButtons[2].GetComponent<Image>().sprite);
        // A fresh DataManager is expected to see the flag, so the purchase was saved to disk.
        Assert.True(new DataManager().playerData.isNoAds);
    }

    [Fact]
    public void ColoursFollowTheRoundAndTheBackgroundMoves()
    {
        GameScene scene = NewGame();
        UIController ui = scene.uiController;
        GameController gc = scene.gameController;
        // Before a round the main backgrounds carry colorBgs in order, and the background holds 30
        // particle and 2 star copies.
        Assert.Equal(ui.colorBgs, ui.imgMainBGs.Select(i => i.color));
        Transform background = gc.backImages[0].transform.parent;
        Assert.Equal(30, background.GetComponentsInChildren<Image>(true).Count(i => i.name == "particle(Clone)"));
        Assert.Equal(2, background.GetComponentsInChildren<Image>(true).Count(i => i.name == "star(Clone)"));

        Play(scene, "mode1", "release");
        // Starting a round hides background 4, gives background 2 the first in-game colour and
        // picks the top colour from backColorsTop.
        Assert.False(ui.imgMainBGs[4].enabled);
        Assert.Equal(ui.gameingColors[0], ui.imgMainBGs[2].color);
        Assert.Contains(gc.backImages[0].color, gc.backColorsTop);

        Color top = gc.backImages[0].color;
        DashOnTarget(scene);
        Assert.NotEqual(top, gc.backImages[0].color);

        DashOffTarget(scene);
        // Ending the round restores background 4 and background 2's menu colour.
        Assert.True(ui.imgMainBGs[4].enabled);
        Assert.Equal(ui.colorBgs[2], ui.imgMainBGs[2].color);
    }

    [Fact]
    public void TheBonusItemCarriesThePlayerThroughTheNextPlatforms()
    {
        GameScene scene = NewGame();
        Play(scene, "mode1", "release");
        Vector3 from = PlatformUnderPlayer(scene).transform.position;
        Platform next = PlatformManager.Instance.GetNextPlatform();
        // Placed halfway between the current and next platform at a fifth of its size, the item
        // lies on the dash path.
        GameObject item = Object.Instantiate(scene.platformManager.platformPerfab[3]);
        item.transform.position = (from + next.transform.position) / 2f;
        item.transform.localScale = Vector3.one * 0.2f;

        DashOnTarget(scene);
        Assert.Same(next, PlatformManager.Instance.GetNearDestroyPlatform());
        // Picking it up sets two automatic moves, shows maskTop and deactivates the item.
        Assert.Equal(2, scene.player.autoMoveCount);
        Assert.True(scene.player.maskTop.activeSelf);
        Assert.False(item.activeSelf);

        // Two seconds later the automatic moves are used up, jumping is allowed again, and the
        // player stands 3 × offsetY above next, to three decimal places.
        EngineLoop.Run(2f);
        Assert.Equal(0, scene.player.autoMoveCount);
        Assert.False(scene.player.maskTop.activeSelf);
        Assert.True(scene.gameController.isJump);
        Assert.Equal(next.transform.position.y + 3 * scene.platformManager.offsetY, PlatformUnderPlayer(scene).transform.position.y, 3);
    }

    [Fact]
    public void SavedValuesSurviveARestart()
    {
        GameScene scene = NewGame();
        Play(scene, "mode1", "release");
        // The round ends with a best of 2, and the purchase completes before the restart.
        DashOffTarget(scene);
        scene.uiController.iapbutton.onPurchaseComplete.Invoke(new Product("remove_ads"));

        scene = NewGame(keepSaves: true);
        // After the restart the best and the no-ads flag persist, the buy button is hidden and the
        // guide does not return.
        Assert.Equal("2", Data.GetMateValue("maxScore"));
        Assert.True(Data.playerData.isNoAds);
        Assert.False(scene.buyButton.gameObject.activeSelf);
        Play(scene, "mode1");
        Assert.False(scene.window.GetChildPanel<UIPanelGUID>().gameObject.activeSelf);
    }
}

/// <summary>The rules the game rests on.</summary>
public class GameRuleTests
{
    [Fact]
    public void TheGuideTipAsksForTheReleaseOnceAndIsThenDone()
    {
        GameScene scene = NewGame();
        UIPanelGUID guide = scene.window.GetChildPanel<UIPanelGUID>();
        Play(scene, "mode1", "release");
        Platform platform = PlatformUnderPlayer(scene);
        // Waits, as DashOnTarget does, until the next line's alpha reaches 0.2, then one more
        // frame for the tip to appear.
        for (int i = 0; i < 600 && platform.nextLine.startColor.a < 0.2f; i++) EngineLoop.Step();
        EngineLoop.Step();
        Assert.True(guide.textTips.gameObject.activeInHierarchy);

        // The release closes the guide and saves the guid mark; starting the second guide step
        // afterwards does not show the tip.
        Play(scene, "release");
        Assert.False(guide.gameObject.activeSelf);
        Assert.True(DataManager.Instance.HasMateValue("guid"));
        guide.StartGUID2();
        Assert.False(guide.textTips.gameObject.activeSelf);
    }

    [Fact]
    public void AnAimInTheMiddleThirdScoresTwoAndTheBestIsKeptUntilBeaten()
    {
        GameScene scene = NewGame();
        // A saved best of 10 must survive a round that ends lower.
        DataManager.Instance.SaveMateValue("maxScore2", "10");
        Play(scene, "mode2", "release");
        Platform platform = PlatformUnderPlayer(scene);
        Platform next = PlatformManager.Instance.GetNextPlatform();
        // left and right are the x components of unit vectors from the current platform to the
        // next platform's two border points; third is a third of that span.
        float left = Vector3.Dot((next.borderPoints[0].position - platform.transform.position).normalized, Vector3.right);
        float right = Vector3.Dot((next.borderPoints[1].position - platform.transform.position).normalized, Vector3.right);
        float third = (right - left) / 3f;
        Input.SetMouseButton(0, true);
        for (int i = 0; i < 600; i++)
        {
            float dot = Vector3.Dot(platform.GetDirection().normalized, Vector3.right);
            // Stopping 1.2 thirds in from each side keeps the aim inside the middle third, with
            // margin for one frame's turn.
            if (dot > left + third * 1.2f && dot < right - third * 1.2f) break;
            EngineLoop.Step();
        }
        Play(scene, "release");
        // The first release gave 2, so 4 means this landing added 2.
        Assert.Equal(4, DataManager.Instance.score2);

        DashOffTarget(scene);
        Assert.Equal("10", DataManager.Instance.GetMateValue("maxScore2"));
    }

    [Fact]
    public void ProgressRisesEveryThreeCountsThenMoreSlowly()
    {
        PlatformManager manager = new GameObject("pm").AddComponent<PlatformManager>();
        int[] progress = Enumerable.Range(0, 60).Select(manager.CalProgress).ToArray();
        // Progress rises one step every three counts up to 10 at 27, is still 10 at 33, then needs
        // four counts per step: 11 at 34, 12 at 38.
        Assert.Equal(1, progress[2]);
        Assert.Equal(2, progress[3]);
        Assert.Equal(10, progress[27]);
        Assert.Equal(10, progress[33]);
        Assert.Equal(11, progress[34]);
        Assert.Equal(12, progress[38]);
    }
}
