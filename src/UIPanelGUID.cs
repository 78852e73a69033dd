/*
 * Shows a one-time tip the first time StartGUID1 or StartGUID2 is called. The "guid" value is
 * saved when the tip is dismissed, so later sessions skip it. ShowGUID turns on the click check,
 * and Update waits for the left mouse release.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGUID : UIPanel
{
	public bool enterGuid;
	private bool enterGuid1;
	private bool enterGuid2;
	private bool enterGuid3;
	private bool checkclick;
	private int count;
	protected override void OnCreate()
	{
		base.OnCreate();
		if (DataManager.Instance.HasMateValue("guid"))
		{
			this.enterGuid = true;
		}
	}
	private void Update()
	{
		// The tip stays up until the release it asks for; then the guide is done for good.
		if (this.checkclick && Input.GetMouseButtonUp(0))
		{
			this.checkclick = false;
			this.enterGuid = true;
			this.textTips.gameObject.SetActive(false);
			DataManager.Instance.SaveMateValue("guid", "ye");
			Shut();
		}
	}
	public void ShowGUID()
	{
		this.checkclick = true;
		this.textTips.gameObject.SetActive(true);
	}
	public void StartGUID1()
	{
		// enterGuid blocks every step once the guide is finished; enterGuid1 keeps this step from
		// showing twice in one session.
		if (this.enterGuid || this.enterGuid1)
		{
			return;
		}
		this.enterGuid1 = true;
		this.ShowGUID();
	}
	public void StartGUID2()
	{
		if (this.enterGuid || this.enterGuid2)
		{
			return;
		}
		this.enterGuid2 = true;
		this.ShowGUID();
	}
	public void StartGUID3()
	{
	}
	public Text textTips;
}
