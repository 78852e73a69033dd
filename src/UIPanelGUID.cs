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
	public UIPanelGUID()
	{
	}
	protected override void OnCreate()
	{
		base.OnCreate();
		// The saved "guid" value marks the tutorial as already entered, so it is not shown again.
		if (DataManager.Insatance.HasMateValue("guid"))
		{
			this.enterGuid = true;
		}
	}
	private void Update()
	{
	}
	public void ShowGUID()
	{
	}
	public void StartGUID1()
	{
	}
	public void StartGUID2()
	{
	}
	public void StartGUID3()
	{
	}
	public Text textTips;
}
