/*
 * Drives the dialog and game panels of a new game scene, advancing game time with EngineLoop. The
 * dialog switches between a loading image, a text that hides itself after a delay, and a confirm
 * box whose OK button runs its callback once. The game panel counts its score up over time, shows
 * a plus tip, and sets or resets level and score.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHelper;

public class PanelTests
{
    [Fact]
    public void TheDialogShowsLoadingATimedTextOrAConfirmWhoseOkRunsOnce()
    {
        GameScene scene = NewGame();
        UIPanelDialog dialog = scene.window.GetChildPanel<UIPanelDialog>();
        dialog.ShowLoading();
        Assert.True(dialog.imageLoad.activeSelf);
        Assert.False(dialog.dialogBoard.activeSelf);

        dialog.ShowText("saved");
        Assert.Equal("saved", dialog.text.text);
        Assert.False(dialog.imageLoad.activeSelf);
        // 1.9 seconds is short of the text's display time and the next 0.2 seconds passes it, so
        // the pair brackets a hide delay of about two seconds.
        EngineLoop.Run(1.9f);
        Assert.True(dialog.gameObject.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.False(dialog.text.gameObject.activeSelf);

        int first = 0, second = 0;
        dialog.ShowDialog("first?", () => first++);
        // The second ShowDialog replaces the first callback, so only second runs. After two clicks
        // second is still 1, so OK runs the callback once and closes the dialog.
        dialog.ShowDialog("sure?", () => second++);
        Assert.Equal("sure?", dialog.title.text);
        scene.dialogOkButton.OnPointerClick(null);
        scene.dialogOkButton.OnPointerClick(null);
        Assert.Equal(0, first);
        Assert.Equal(1, second);
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void TheGamePanelCountsUpToTheModesScoreWithAPlusTip()
    {
        GameScene scene = NewGame();
        Play(scene, "mode1");
        UIPanelGame game = scene.window.GetChildPanel<UIPanelGame>();
        UIPanel tip = scene.window.GetChildPanel("UIPanelScore");
        DataManager.Instance.score = 5;
        // With the true flag the tip shows the added 3 as "+3" and its second text is enabled. The
        // later call without the flag leaves that text disabled.
        game.SetScore(5, 3, true);
        Assert.True(tip.gameObject.activeSelf);
        Text[] texts = tip.GetComponentsInChildren<Text>();
        Assert.Equal("+3", texts[0].text);
        Assert.True(texts[1].enabled);

        // After 0.45 seconds the shown number lies between start and target, so the count is
        // animated over time rather than set at once.
        EngineLoop.Run(0.45f);
        int halfway = int.Parse(game.textScore.text);
        Assert.InRange(halfway, 1, 4);
        EngineLoop.Run(0.5f);
        Assert.Equal("5", game.textScore.text);
        Assert.False(tip.gameObject.activeSelf);

        game.SetScore(6, 3);
        Assert.False(tip.GetComponentsInChildren<Text>()[1].enabled);
        game.SetLevel(4);
        Assert.Equal("4", game.textLevel.text);
        // RestData puts the score text back to "0" and the level text to "1".
        game.RestData();
        Assert.Equal("0", game.textScore.text);
        Assert.Equal("1", game.textLevel.text);
    }
}
