/*
 * Shows a message with a scale tween on its text panel, then reveals the point icon and tweens it
 * once that tween finishes.
 */
using System;

public class AlertPanel : BasePanel
{
	public UILabel label;

	public UnityEngine.GameObject textPanel;

	public UnityEngine.GameObject pointIcon;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		this.ShowPanel((string)data[0]);
	}

	private void ShowPanel(string msg)
	{
		this.label.text = msg;
		// The icon is hidden first so that it only appears when the text tween's onFinished calls
		// ShowPoint by name.
		this.pointIcon.SetActive(false);
		this.textPanel.SetActive(true);
		this.textPanel.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(this, "ShowPoint"));
		this.textPanel.GetComponent<TweenScale>().Play(true);
	}

	private void ShowPoint()
	{
		this.pointIcon.SetActive(true);
		this.pointIcon.GetComponent<TweenScale>().Play(true);
	}
}
