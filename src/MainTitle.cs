/// <summary>
/// Drives the title loading screen. Awake caches child nodes and activates the one title logo that
/// matches Global.Info.Language, falling back to English. Each frame until EndLoading, it animates
/// a "Loading" label and resizes the background texture. The resize uses the parent UIPanel's
/// visible height in this object's local space plus 5 as the texture height, and derives the width
/// from the texture's aspect ratio, so the image fills the screen vertically. SetProcess shows
/// progress as "now / max".
/// </summary>
public class MainTitle : UnityEngine.MonoBehaviour
{
	private UIPanel panel                           ; //NGUI.Panel.
	private System.Collections.Generic.Dictionary<string, App.UI.UnityNode>    nodes;
	private float time	= 0                         ; //Time.
	private int dot		= 1                         ; //Dot Counter.
	private string loadStr	= "Loading"             ; //String.
	private bool isEnd                              ; //End.
	private UnityEngine.Vector3[] corners	        ;
	private int _x                                  ;
	private int _y                                  ;
	
	public UnityEngine.GameObject	_BG             ; //Background.
	private UITexture __Bg                          ; //Background Texture.
	public UnityEngine.GameObject	_Title_KO       ; //Korean.
	public UnityEngine.GameObject	_Title_EN       ; //English.
	public UnityEngine.GameObject	_Title_JP       ; //Japan.
	public UnityEngine.GameObject	_Title_CT		; //Chinanese(TC).
	public UnityEngine.GameObject	_Title_CS		; //Chinanese(CS).
	public	UnityEngine.GameObject	_LBLoading		; //Load GameObject.
	public	UnityEngine.GameObject	_LBProcess		; //Process.
	
	/// <summary>
	/// UIPanel.
	/// </summary> 
	private UIPanel mPanel{
		get{
			if(panel == null)
			{
				// Searches the parents only while nothing is cached; a null result is searched for
				// again on every access.
				panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
			}
			return panel;
		}
	}
	
	/// <summary>
	/// Initialize.
	/// </summary> 
	public void Awake()
	{
		nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		
		SetTitleLog();
	}
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary> 
	public void Update()
	{			
		// After EndLoading, both the dot animation and the background resize stop.
		if (isEnd) {
			return;
		}
		
		time += UnityEngine.Time.deltaTime;
		// time is reset to 0 rather than reduced by 0.3, so a long frame advances the animation by
		// one step only.
		if (time > 0.3f) {
			SetLoadingText();
			time = 0f;
		}
		ConvertBg ();
	}
	
	/// <summary>
	/// Sets the loading text.
	/// </summary> 
	private void SetLoadingText()
	{
		// Starting from 1, dot cycles 2, 3, 0, 1, so the label shows two dots, then three, none
		// and one.
		dot++;
		dot = dot % 4;
		
		loadStr  = "Loading";
		
		for (int i=0; i<dot; i++) {
			loadStr += ".";
		}		
		
		nodes["LBLoading"].Label.text = loadStr;
	}
	
	/// <summary>
	/// Ends the loading.
	/// </summary> 
	public void EndLoading()
	{
		isEnd = true;
		nodes["LBLoading"].Label.text = string.Empty;
	}
	
	/// <summary>
	/// Sets the process.
	/// </summary> 
	public void SetProcess(int now, int max)
	{
		nodes["LBProcess"].Label.text = now + " / " + max;
	}
	
	/// <summary>
	/// Sets the title log.
	/// </summary> 
	public void SetTitleLog()
	{
		//Korean.
		if(_Title_KO != null)
		{
			_Title_KO.SetActive(false);
		}
		
		//English.
		if(_Title_EN != null)
		{
			_Title_EN.SetActive(false);
		}
		
		//Japanese.
		if(_Title_JP != null)
		{
			_Title_JP.SetActive(false);
		}
		
		//Chinanese(TC).
		if(_Title_CT != null)
		{
			_Title_CT.SetActive(false);
		}
		
		//Chinanese(CS).
		if(_Title_CS != null)
		{
			_Title_CS.SetActive(false);
		}
		
		switch(Global.Info.Language)
		{
		case "JP":
			SetJapaneseTitleLogo();
			break;
		case "CT":
			SetCTTitleLogo();
			break;
		case "KO":
			SetKoreanTitleLogo();
			break;
		case "EN":
			SetEnglishTitleLogo();
			break;
		case "CS":
			SetCSTitleLogo();
			break;
		default:
			SetEnglishTitleLogo();
			break;
		}
		// Sets the native size once here; ConvertBg overrides the dimensions on the next Update.
		if (_BG != null) {
			UITexture tex = _BG.GetComponent<UITexture>();
			if(tex != null)
			{
				tex.MakePixelPerfect();
			}
		}		
	}
	
	/// <summary>
	/// Sets the korean log.
	/// </summary> 
	private void SetKoreanTitleLogo()
	{
		_Title_KO.SetActive(true);
	}

	/// <summary>
	/// Sets the English log.
	/// </summary> 
	private void SetEnglishTitleLogo()
	{		
		_Title_EN.SetActive(true);
	}
	
	/// <summary>
	/// Sets the Japanese log.
	/// </summary> 
	private void SetJapaneseTitleLogo()
	{
		_Title_JP.SetActive(true);	
	}
	
	private void SetCSTitleLogo()
	{
		_Title_CS.SetActive(true);	
	}
	
	private void SetCTTitleLogo()
	{
		_Title_CT.SetActive(true);
	}
	
	private void ConvertBg()
	{
		if(mPanel == null)
			return;
		
		if(_BG == null)
			return;
		
		__Bg = _BG.transform.GetComponent<UITexture>();
		
		if(__Bg == null)
			return;
		
		corners = mPanel.worldCorners;
		
		for (int i = 0; i < 4; ++i)
		{
			UnityEngine.Vector3 v = corners[i];
			v = this.transform.InverseTransformPoint(v);
			corners[i] = v;
		}		
		// Summing the absolute coordinates of opposite corners 0 and 2 gives the panel extent when
		// this object's origin lies between them; 5 is added on each axis.
		_x = System.Convert.ToInt32(UnityEngine.Mathf.Abs(corners[0].x));
		_x = _x + System.Convert.ToInt32(UnityEngine.Mathf.Abs(corners[2].x));
		_x+= 5;
		
		_y = System.Convert.ToInt32(UnityEngine.Mathf.Abs(corners[0].y));
		
		_y = _y + System.Convert.ToInt32(UnityEngine.Mathf.Abs(corners[2].y));
		_y+= 5 ;
		
		// The width is recomputed from the aspect ratio: with _y of 645 and a 2048×1024 texture,
		// _x becomes 1290.
		_x = UnityEngine.Mathf.RoundToInt((float)__Bg.mainTexture.width * _y / __Bg.mainTexture.height);
		
		__Bg.SetDimensions(_x, _y);
	}
}
