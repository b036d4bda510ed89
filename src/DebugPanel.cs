/*
 * Shows a debug text panel that, on each Init, lists device, memory, processor, path, battery,
 * graphics, frame-rate, server and table-URL details, and lets other code append lines to the same
 * label. Child nodes are looked up and the close and reset buttons are wired only on the first
 * Init, while the system text is rebuilt every time. SetTextDebugPanel appends only while the
 * panel state is READY, and its type argument recolours the whole label rather than only the new
 * line.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;

public class DebugPanel : TSBasePanel
{
    public UILabel                       lbLogText           = null;

    private string                          strPrevText         = null;
    private string                          strResultText       = null;
    /// <summary>
    /// Child nodes by name, filled on the first Init; its null check is what limits node lookup and
    /// button wiring to a single run.
    /// </summary>
    private Dictionary<string, UnityNode>   nodes               = null;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
        base.Init(panel, data);

        if(null == nodes)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

            strPrevText = string.Empty;
            strResultText = string.Empty;

            SetEvent();
        }
            
        SetSystemInfo();
    }
	/// <summary>
	/// 디버그 패널에 시스템 정보 텍스트 정보 셋팅
	/// </summary>
	private void SetSystemInfo()
	{
		// Cleared first so the appended info replaces old text; the label then starts with the
		// newline that SetTextDebugPanel puts before each entry.
		lbLogText.text = string.Empty;

		string strInfo = string.Empty;

		strInfo += string.Format("operatingSystem: {0}\n", SystemInfo.operatingSystem);
		strInfo += string.Format("deviceModel : {0}, deviceName : {1}\n", SystemInfo.deviceModel, SystemInfo.deviceName);
		strInfo += string.Format("systemMemorySize: {0}, graphicsMemorySize: {1}, ShaderLevel: {2}\n", SystemInfo.systemMemorySize, SystemInfo.graphicsMemorySize, SystemInfo.graphicsShaderLevel);
		strInfo += string.Format("processorCount: {0}, Frequency: {1}MHz, Type: {2}\n", SystemInfo.processorCount, SystemInfo.processorFrequency, SystemInfo.processorType);

		strInfo += string.Format("dataPath: {0}\n", Application.dataPath);
		strInfo += string.Format("temporaryCachePath : {0}\n", Application.temporaryCachePath);

        strInfo += string.Format("batteryLevel: {0}\n", SystemInfo.batteryLevel);
        // Each of these five statuses adds its own line; any other status adds no battery status
        // line.
        switch (SystemInfo.batteryStatus)
        {
            case BatteryStatus.Unknown:
                strInfo += string.Format("batteryStatus: Unknown\n");
                break;
            case BatteryStatus.Charging:
                strInfo += string.Format("batteryStatus: Charging\n");
                break;
            case BatteryStatus.Discharging:
                strInfo += string.Format("batteryStatus: Discharging\n");
                break;
            case BatteryStatus.NotCharging:
                strInfo += string.Format("batteryStatus: NotCharging\n");
                break;
            case BatteryStatus.Full:
                strInfo += string.Format("batteryStatus: Full\n");
                break;
        }

        strInfo += string.Format("supportsVibration: {0}, supportsInstancing: {1}\n", SystemInfo.supportsVibration, SystemInfo.supportsInstancing);

		strInfo += string.Format("graphicsDeviceName: {0}\n", SystemInfo.graphicsDeviceName);

		strInfo += string.Format("targetFrameRate: {0}\n", Application.targetFrameRate);

        strInfo += string.Format("Server URL: {0}\n", Global.Info.URL, Global.Info.Branch);

        strInfo += string.Format("Branch: {0}\n", Global.Info.Branch);
        // Gives {CDN}/{Branch}/tbl/{Language}, and the next line appends
        // version.{TableVersion}.tbl to it; for example, branch b and table version 7 end in
        // /b/tbl/{Language}/version.7.tbl.
        string strURLTable = string.Format("{0}/{1}/tbl/{2}", Global.Info.CDN, Global.Info.Branch, Global.Info.Language);
        string strURLVer = string.Format("{0}/version.{1}.tbl", strURLTable, Global.Info.TableVersion);
        strInfo += string.Format("TBL url: {0}\n", strURLVer);

        // Goes through the same READY check as outside callers, so the info shows only if the
        // panel is already READY at this point.
        SetTextDebugPanel(strInfo);
    }
    /// <summary>
    /// 디버그 패널 숨기기
    /// </summary>
    public void HidePanel()
    {
        // Same two steps as ClosePanel: end the panel through the base, then deactivate its game
        // object.
        this.EndPanel();

        this.transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// 이벤트 셋팅
    /// </summary>
	private void SetEvent()
	{
        // The dictionary indexer throws if the prefab lacks a child with either name.
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClosePanel;
        UIEventListener.Get(nodes["GOResetBtn"].GameObject).onClick = ClearText;
	}
    /// <summary>
    /// 패널 닫기
    /// </summary>
    /// <param name="go"></param>
    private void ClosePanel( GameObject go )
    {
        this.EndPanel();

        this.transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// 디버그 패널 리셋 - 초기화
    /// </summary>
    /// <param name="go"></param>
    private void ClearText( GameObject go )
    {
        // Only the label text is cleared; the colour set by the last SetTextDebugPanel call stays.
        lbLogText.text = string.Empty;
    }
    /// <summary>
    /// 디버그 패널 텍스트 셋팅
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="nType">0 : 일반 텍스트, 1 : 에러 텍스트</param>
    public void SetTextDebugPanel( string strText, int nType = 0 )
    {
        // Text sent while the panel is not READY is dropped, not queued.
        if( panelState != App.Enum.PANEL_STATE.READY )
            return;

        strPrevText = lbLogText.text;
        // Each entry is joined to everything already shown with a newline; from an empty label,
        // "a" then "b" gives a newline, a, a newline, b.
        strResultText = strPrevText + "\n" + strText;

        lbLogText.text = strResultText;


        // The colour applies to the whole label, so one error entry turns all text red until a
        // later call with type 0 sets it back to white.
        if(nType == 1)
        {
            lbLogText.color = new Color32( 255, 0, 0, 255 );

            return;
        }

        lbLogText.color = new Color32( 255, 255, 255, 255 );
    }
}
