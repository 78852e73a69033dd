/*
 * On display, swaps imgOK to spriteOk when the player has bought no-ads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGameOver : UIPanel
{

	protected override void OnDisplay()
	{
        base.OnDisplay();
        if (DataManager.Instance.playerData.isNoAds)
		{
			this.imgOK.sprite = this.spriteOk;
		}
	}
	public Image imgOK;
	public Sprite spriteOk;
}
