/*
 * A single overlay panel with three views: a loading indicator, a self-closing text, and a board
 * with an OK button. Each Show method displays the panel, turns one view on and the others off.
 * OnShut turns all three off. Awake stores the panel in the static Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDialog : UIPanel
{
	protected override void OnCreate()
	{
		base.OnCreate();
	}
	private void Awake()
	{
		UIPanelDialog.Instance = this;
	}
	protected override void OnDisplay()
	{
		base.OnDisplay();
		// Each view starts afresh, so an earlier text's timer can't shut it.
		StopAllCoroutines();
	}
	public override void OnShut()
	{
		base.OnShut();
		this.imageLoad.SetActive(false);
		this.text.gameObject.SetActive(false);
		this.dialogBoard.SetActive(false);
	}
	public void ShowLoading()
	{
		this.Display();
		this.dialogBoard.SetActive(false);
		this.text.gameObject.SetActive(false);
		this.imageLoad.SetActive(true);
	}
	public void ShowText(string text)
	{
		this.Display();
		this.imageLoad.SetActive(false);
		this.dialogBoard.SetActive(false);
		this.text.gameObject.SetActive(true);
		this.text.text = text;
		// Closes after 2 seconds, unless another view is shown first (OnDisplay stops the timer).
		StartCoroutine(HTimer.Timing(2f, delegate
		{
			this.Shut();
		}));
	}
	public void ShowDialog(string title, Action onClick)
	{
		this.Display();
		this.dialogBoard.SetActive(true);
		this.imageLoad.SetActive(false);
		this.text.gameObject.SetActive(false);
		this.title.text = title;
		// Clearing the old listeners first stops repeated calls from stacking earlier callbacks on
		// the button.
		this.btnOk.onClick.RemoveAllListeners();
		this.btnOk.onClick.AddListener(delegate
		{
			// onClick runs before the panel shuts, and it must not be null or the call throws.
			onClick();
			this.Shut();
		});
	}

	public void ShowTextByID()
	{

    }

	public GameObject imageLoad;
	public Text text;
	public GameObject dialogBoard;
	public Button btnOk;
	public Text title;
	public static UIPanelDialog Instance = null;
}
