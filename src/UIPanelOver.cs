using UnityEngine.UI;

/// <summary>
/// The last panel of a round whose revive was used: it shows the round's final score.
/// </summary>
public class UIPanelOver : UIPanel
{
    protected override void OnDisplay()
    {
        base.OnDisplay();
        this.textScore.text = string.Empty + (GameController.Instance.gamemode == GameMode.Mode1 ? DataManager.Instance.score : DataManager.Instance.score2);
    }

    public Text textScore;
}
