/*
 * Switches the background colors when a game starts or ends, runs the no-ads purchase through an
 * IAP button, and runs the revive flow behind a rewarded video. Start registers the purchase
 * listeners and registers itself as the game controller's listener. It then applies the main
 * colors and hides the ad buttons if no-ads is already saved. A purchase or a restore removes the
 * banner and saves the no-ads flag. GoOnGame keeps the shared dialog's loading view up while the
 * video plays and shuts it whatever the result.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UIController : MonoBehaviour, IGameControllerListener
{
	private void Start()
	{
        Debug.Log("初始化支付时间");

        this.iapbutton.onPurchaseComplete.AddListener(delegate (Product v)
        {
            this.OnPurchaseSucessNoAds();
            this.HideAdsButtons();
        });
        this.iapbutton.onPurchaseFailed.AddListener(delegate (Product v1, PurchaseFailureReason v2)
        {
            this.OnPurchaseFailedNoAds();
        });

        GameController.Instance.SetControllerListener(this);
        this.SetMainColor();
        if (DataManager.Instance.playerData.isNoAds)
		{
			this.HideAdsButtons();
		}
	}

    private void Awake()
    {
        // This is set in Awake, so it is in place before Start runs. A restore calls the same
        // success handler, but only a completed purchase also hides the buttons.
        CodelessIAPStoreListener.Instance.OnRestoring = new Action(this.OnPurchaseSucessNoAds);
    }

    public void Test()
    {

    }

	public void HideAdsButtons()
	{
		this.adsButtons[0].gameObject.SetActive(false);
		this.adsButtons[1].gameObject.SetActive(false);
		// The third button stays visible; only its image changes to spriteOK.
		this.adsButtons[2].GetComponent<Image>().sprite = this.spriteOK;
	}
	public void SetMainColor()
	{
		// Stopping the GameController's coroutines cancels its pending timers before the colors
		// reset.
		GameController.Instance.StopAllCoroutines();
		// colorBgs needs at least as many entries as imgMainBGs. Re-enabling each image undoes
		// SetGameColor's hiding of images 4 and 5.
		for (int i = 0; i < this.imgMainBGs.Length; i++)
		{
			this.imgMainBGs[i].enabled = true;
			this.imgMainBGs[i].color = this.colorBgs[i];
		}
	}

	public void SetGameColor()
	{
		// This needs at least six background images and two gameingColors. Images 0 and 1 keep
		// their main colors.
		this.imgMainBGs[4].enabled = false;
		this.imgMainBGs[5].enabled = false;
		this.imgMainBGs[2].color = this.gameingColors[0];
		this.imgMainBGs[3].color = this.gameingColors[1];
	}
	private void Update()
	{
	}

	public void OnStartGame(GameMode mode)
	{
		this.SetGameColor();
	}

	public void OnGameOver()
	{
		this.SetMainColor();
	}

	public void GoOnGame()
	{
		// A no-ads player skips the video only when rebirthCount is zero; otherwise a revive still
		// requires a finished rewarded video.
		if (DataManager.Instance.playerData.isNoAds && DataManager.Instance.rebirthCount == 0)
		{
			GameController.Instance.GoOnGame();
			return;
		}
		HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelDialog>().ShowLoading();
		SDKManager.Instance.ShowRewardedVideo(delegate(ShowResult result)
		{
			HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelDialog>().Shut();
			if (result == ShowResult.Finished)
			{
				// The game resumes 0.5 s later, after the dialog has shut, but the revive count
				// goes up at once.
				StartCoroutine(HTimer.Timing(0.5f, delegate
				{
					GameController.Instance.GoOnGame();
				}));
				DataManager.Instance.AddReviveCount();
				Debug.Log("Video completed - Offer a reward to the player");
				return;
			}
			// A skipped video gives no reward and no message.
			if (result == ShowResult.Skipped)
			{
				Debug.LogWarning("Video was skipped - Do NOT reward the player");
				return;
			}
			if (result == ShowResult.Failed)
			{
				// ShowText closes the dialog by itself after 2 seconds.
				HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelDialog>().ShowText(ChartManager.Instance.GetTextByID("10011"));
				Debug.LogError("Video failed to show");
			}
		});
	}

    public void OnPurchaseSucessNoAds()
    {
        SDKManager.Instance.RemoveBanner();
        DataManager.Instance.playerData.isNoAds = true;
        // Saving at once lets Start hide the ad buttons on the next launch.
        DataManager.Instance.SaveCache();
        Debug.Log("----------------->支付成功??>>>>");
    }

    public void OnPurchaseFailedNoAds()
    {
        Debug.Log("支付失败");
    }
    public void OnRestoreNoAdsSucess()
    {
    }
    public void OnRestoreNoAdsFaild()
    {
    }

	public IAPButton iapbutton;
	public Button[] adsButtons;
	public Sprite spriteOK;
	public Image[] imgMainBGs;
	public Color[] colorBgs;
	public Color[] gameingColors;
	public Color[] mouColors;
}
