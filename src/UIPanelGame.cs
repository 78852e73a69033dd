/*
 * Shows the score and level during play. SetScore flashes a score panel for 0.6 s and counts the
 * score up on screen to the new value. RestData and OnShut stop any timers still running.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGame : UIPanel
{
	protected override void OnCreate()
	{
		base.OnCreate();
	}
	public void SetScore(int score, int level, bool isDouble = false)
	{
        // This cancels an earlier count-up, so the count starts again from whatever value it had
        // reached.
        StopAllCoroutines();
        // textScore must hold an integer; RestData sets it back to "0".
        int currentScore = int.Parse(this.textScore.text);
        int addScore = score - currentScore;
        var scoreTipsPanel = HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel("UIPanelScore");
        scoreTipsPanel.Display();
        // The first Text shows "+level", and the second is shown only when isDouble is true.
        scoreTipsPanel.GetComponentsInChildren<Text>()[0].text = "+" + level;
        scoreTipsPanel.GetComponentsInChildren<Text>()[1].enabled = isDouble;
        
        StartCoroutine(HTimer.Timing(0.6f, delegate ()
        {
           
            scoreTipsPanel.Shut();
        }));
        StartCoroutine(HTimer.Timing(0.2f, delegate
		{
            // The tick interval is 0.5 divided by the points added; for example, going from 10 to
            // 15 adds 5, giving 0.1 s per tick.
            StartCoroutine(HTimer.IntervalTiming(0.6f, 0.5f / addScore, delegate ()
            {
                this.textScore.text = string.Empty + (++currentScore);
            }, delegate
            {
                // 加分完成时修正一次数值
                this.textScore.text = (GameController.Instance.gamemode == GameMode.Mode1) ? DataManager.Instance.score + string.Empty :  DataManager.Instance.score2 + string.Empty;
            }));
        }));
	}

	public void SetLevel(int level)
	{
		this.textLevel.text = string.Empty + level;
	}

	public void RestData()
	{
		StopAllCoroutines();

        this.textLevel.text = "1";
		this.textScore.text = "0";
	}
	public override void OnShut()
	{
		base.OnShut();
		StopAllCoroutines();
	}

	protected override void OnDisplay()
	{
		base.OnDisplay();
	}

	public Text textScore;
	public Text textLevel;
}
