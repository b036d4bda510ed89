/*
 * Reveals the rewards from an opened box one at a time. Init looks up child nodes once, then
 * SetData merges the reward list into shuffled goods entries, creates any missing pooled item
 * objects, hides them all, and starts the first reveal after half a second. Each reveal plays a
 * scale tween and a particle effect on the pooled item whose idx equals nowIdx. That tween's
 * finish handler advances nowIdx and starts the next reveal, so items appear in shuffled order one
 * after another. While isReady is true, OnInitializeItem keeps recycled wrap items hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Table;
using App.Net;

public class NewGuildBoxOpenPanel : TSBasePanel {

	/// <summary>
	/// Child nodes by name, looked up on the first Init and reused on later opens.
	/// </summary>
	Dictionary<string, App.UI.UnityNode> nodes;
	Dictionary<string, App.UI.UnityNode> nodesBtnGrp;
	/// <summary>
	/// Item objects created so far. The pool only grows, because SetListItem creates objects only
	/// for entries beyond its current count.
	/// </summary>
	List<App.UI.UnityNode> prefabPool;

	/// <summary>
	/// Merged goods after shuffling. Each entry's idx is its position in the list and also its
	/// reveal order.
	/// </summary>
	List<BoxOpenPanel.BoxGoods> nowList;
	EFUIWrapContent wrap;

	GameObject grid;

	RewardList rewardList;
	Table.Sheet.ArmsShop.Item shopItem;

	/// <summary>
	/// Index of the goods entry being revealed. FindIdxToGO matches it against each pooled item's
	/// idx.
	/// </summary>
	int nowIdx;

	//fairy
	public GameObject SpriteRenderTarget = null;
	PanWithMouseforChar panWithMouse = null;
	//new 스킨적용
	UITexture uiTexture;

	//이벤트 엔드 컨트롤
	bool isReady = true;

	public override void Init(App.Enum.UI_PANEL panel, object[] data )
	{
		base.Init(panel, data);
		// Runs on every Init. SpriteRenderTarget must be assigned, because SetRenderTarget
		// dereferences its components.
		SetRenderTarget();
		shopItem = null;
		// The null check makes node lookup, pool creation and button hookup happen once per panel
		// instance.
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
			nodesBtnGrp = new Dictionary<string, App.UI.UnityNode>();
			grid = nodes["GOItemGrid"].GameObject;
			wrap = grid.GetComponent<EFUIWrapContent>();
			prefabPool = new List<App.UI.UnityNode>();
			nowList = new List<BoxOpenPanel.BoxGoods>();
			SetEvent();
		}
		
		// data[0] must be a RewardList, or the cast throws.
		SetData((RewardList)data[0]);
	}

	void SetRenderTarget()
	{
		GameManager.Inst.SetFairyRenderTarget(true);
		// 점핑 처리
		GameManager.Inst.GetMain_Fairy().GetComponent<Animator>().SetTrigger("wahoo");

		// Components are cached on the first call, and the texture is loaded only when the
		// UITexture is first found.
		if(panWithMouse == null)
		{
			panWithMouse = SpriteRenderTarget.GetComponent<PanWithMouseforChar>();
		}

		if (uiTexture == null)
		{
			uiTexture = SpriteRenderTarget.GetComponent<UITexture>();
			if(uiTexture != null)
			{
				uiTexture.mainTexture = Resources.Load("Atlas/Common/CharSkillShop") as Texture;
			}
		}

		panWithMouse.SetTrn(GameManager.Inst.GetMain_Fairy());
	}

	public override void EndPanel()
	{
		gameObject.SetActive(false); // 이때 호출해서 다시 뒤로 가면 닫혀있어야됨.
		base.EndPanel();
	}

	public override void UpdateAsset(App.Enum.ASSET type)
	{
		base.UpdateAsset(type);
		// Only diamond changes refresh the label, since SetAsset shows only the diamond count.
		if(type == App.Enum.ASSET.DIAMOND)
		{
			SetAsset();
		}
	}

	void SetData(RewardList rewardList)
	{
		// A non-empty pool means the panel was shown before. The old finish handlers are removed
		// so they cannot keep advancing nowIdx, and the reveal state is reset. On the first open,
		// nowIdx is already 0 and isReady is already true.
		if (prefabPool.Count > 0)
		{
			ClearOnFinish();
			nowIdx = 0;
			isReady = true;
		}

		this.rewardList = rewardList;
		SetAsset();
		SetRewardGoodsList();
		// Hides every pooled item, including items left over from a longer earlier list, before
		// the reveal starts.
		AllDisActive();
		wrap.SetFocusToCenter(nowIdx);
		StartCoroutine(CoroutineTest());
	}

	IEnumerator CoroutineTest()
	{
		yield return new WaitForSeconds(0.5f);
		ActionBoxMotion();
	}

	void ActionBoxMotion()
	{
		// From here on, OnInitializeItem shows recycled items instead of hiding them.
		isReady = false;
		App.UI.UnityNode idxGo = FindIdxToGO();
		// With an empty goods list no pooled item carries nowIdx, so nothing is revealed.
		if (idxGo == null) { return; }
		TweenScale ts = idxGo.transform.GetComponent<TweenScale>();
		EFUIPartclePlay effp = idxGo.transform.GetComponent<OpenBoxGoodsItem>().partclePlay;
		// The finish handler is attached before the tween plays, so the chain continues when this
		// tween ends.
		SetEndEvt(ts);
		idxGo.GameObject.SetActive(true);
		wrap.SetFocusToCenter(nowIdx);
		ts.ResetToBeginning();
		ts.PlayForward();
		effp.Play();
	}

	void SetRewardGoodsList()
	{
		nowList.Clear();
		for (int i = 0, cnt = rewardList.Count; i < cnt; i++)
		{
			bool isEqual = false;
			// Entries with a count below 1, and types 11 and 19, are not shown. Type 6 entries are
			// also passed to PCUpdate and are still shown.
			if (rewardList[i].count < 1) { continue; }
			if (rewardList[i].type == 11) { continue; }// PC
			if (rewardList[i].type == 19) { continue; }//경험치
			if (rewardList[i].type == 6)
			{
				Global.Manager.UI.Panel.PCUpdate(rewardList[i].value, 1);
			}

			// Entries with the same type and value are summed. For example, counts 2 and 5 for one
			// pair become a single entry with count 7. nowList only holds unique pairs, so at most
			// one entry matches.
			for (int j = 0, cntj = nowList.Count; j < cntj; j++)
			{
				if (nowList[j].type == rewardList[i].type && nowList[j].value == rewardList[i].value)
				{
					nowList[j].count += rewardList[i].count;
					isEqual = true;

				}
			}

			if (!isEqual)
			{
				BoxOpenPanel.BoxGoods boxGoods = new BoxOpenPanel.BoxGoods();
				boxGoods.idx = 0;
				boxGoods.value = rewardList[i].value;
				boxGoods.count = rewardList[i].count;
				boxGoods.type = rewardList[i].type;
				nowList.Add(boxGoods);
			}
		}
		// After shuffling, idx is renumbered 0 to n-1 so the reveal order follows the shuffled
		// order.
		Global.Manager.UI.Util.ShuffleList<BoxOpenPanel.BoxGoods>(nowList);
		for (int i = 0, cnt = nowList.Count; i < cnt; i++)
		{
			nowList[i].idx = i;
		}

		SetListItem();
	}
	void SetListItem()
	{
		// Starts at the pool size so only missing objects are made. For example, a pool of 4 and a
		// list of 6 creates items for entries 4 and 5. Existing objects get their data through
		// OnInitializeItem.
		for (int i = prefabPool.Count; i < nowList.Count; i++)
		{
			AllcateIcon(nowList[i]);
		}
		// Assigned before SortList, which drives this callback.
		wrap.onInitializeItem = OnInitializeItem;
		SortList();
	}

	void AllcateIcon(BoxOpenPanel.BoxGoods reward)
	{
		GameObject item = Global.Manager.Resource.LoadUiResource("UI/Shop/OpenBoxGoodsItem");
		Global.Manager.UI.Util.SetChild(grid, item);
		OpenBoxGoodsItem goodsItem = item.GetComponent<OpenBoxGoodsItem>();
		goodsItem.Init(reward);
		prefabPool.Add(new App.UI.UnityNode(item.transform));
	}

	void SortList()
	{
		wrap.SetMinMaxIndex(nowList.Count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();
	}

	//wrapIndex = 실제 GO 인덱스, realIndex= 들어오는 데이타 idx
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// An index past the list hides the object. Mathf.Abs maps a negative realIndex such as -2
		// to entry 2.
		if (nowList.Count > realIndex)
		{
			OpenBoxGoodsItem slotItem = go.GetComponent<OpenBoxGoodsItem>();
			BoxOpenPanel.BoxGoods reward = nowList[Mathf.Abs(realIndex)];
			slotItem.Init(reward);
			go.name = reward.value.ToString();

			// Before the first reveal begins, items stay hidden so they can appear one by one.
			if(isReady) { go.SetActive(false); }
			else { go.SetActive(true); }
		}
		else
		{
			go.SetActive(false);
		}
	}

	void AllDisActive()
	{
		for (int i = 0, cnt = prefabPool.Count; i < cnt; i++)
		{
			prefabPool[i].GameObject.SetActive(false);
		}
	}

	void SetEndEvt(TweenScale ts)
	{
		// Each finish advances nowIdx and reveals the next item the same way ActionBoxMotion does,
		// then attaches itself to that item's tween.
		ts.onFinished.Add(new EventDelegate(() => {
			nowIdx++;
			if (nowIdx < nowList.Count)
			{
				try
				{
					App.UI.UnityNode idxGo = FindIdxToGO();
					TweenScale ts2 = idxGo.TweenScale;
					EFUIPartclePlay effp = idxGo.transform.GetComponent<OpenBoxGoodsItem>().partclePlay;

					SetEndEvt(ts2);
					idxGo.GameObject.SetActive(true);
					wrap.SetFocusToCenter(nowIdx);
					ts2.ResetToBeginning();
					ts2.PlayForward();
					effp.Play();
				}
				catch (UnityException e)
				{
					Core.Utils.AppLogger.Warn((e.Message).ToString());
				}
			}
			else
			{
				// Here nowIdx equals the goods count. With fewer than 6 goods, focus goes to the
				// middle; integer division turns 5 into 2. Otherwise clipping is reset.
				if (nowIdx < 6)
				{
					wrap.SetFocusToCenter((int)Mathf.Ceil(nowIdx / 2));
				}
				else
				{
					wrap.ResetClipping();
				}
			}
		}));
	}

	void ClearOnFinish()
	{
		for(int i = 0, cnt = prefabPool.Count; i< cnt; i++)
		{
			// Removes the reveal-chain handlers from every pooled tween.
			prefabPool[i].TweenScale.onFinished.Clear();
			prefabPool[i].transform.GetComponent<OpenBoxGoodsItem>().ClearData();
		}
	}

	App.UI.UnityNode FindIdxToGO()
	{
		for(int i = 0, cnt = prefabPool.Count; i< cnt; i++)
		{
			// Items with idx -1 are passed over.
			if(prefabPool[i].transform.GetComponent<OpenBoxGoodsItem>().idx == -1) { continue; }
			else if (prefabPool[i].transform.GetComponent<OpenBoxGoodsItem>().idx == nowIdx) 
			{
				return prefabPool[i];
			}
		}

		return null;
	}

	void SkipBoxOpen()
	{
		// Shows every pooled item from pool position nowIdx onward at full scale. Their finish
		// handlers are removed so no further reveals chain.
		isReady = false;
		for (int j = nowIdx, jcnt = prefabPool.Count; j < jcnt; j++)
		{
			App.UI.UnityNode idxGo = prefabPool[j];
			TweenScale ts = idxGo.TweenScale;
			idxGo.GameObject.SetActive(true);
			ts.value = Vector3.one;
			ts.SetEndToCurrentValue();
			prefabPool[j].TweenScale.onFinished.Clear();
			EFUIPartclePlay effp = idxGo.transform.GetComponent<OpenBoxGoodsItem>().partclePlay;
			effp.Play();
		}
		// Centres on the middle of the pool. For example, 7 items focus index 3.
		wrap.SetFocusToCenter((int)Mathf.Ceil((prefabPool.Count) / 2));
		wrap.ResetClipping();
	}

	void SetAsset()
	{
		if (shopItem == null)
		{
			// "n0" adds group separators with no decimals, so 12345 shows as "12,345" in a culture
			// that uses commas.
			nodes["LBCost"].Label.text = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value.ToString("n0");
		}
		else
		{
			App.Enum.ASSET type = (App.Enum.ASSET)shopItem.SellType;
			nodes["LBCost"].Label.text = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value.ToString("n0");
			switch (type)
			{
				case App.Enum.ASSET.DIAMOND:
					break;
				case App.Enum.ASSET.PVP_COIN:
					break;
				case App.Enum.ASSET.RAID_POINT:
					break;
			}
		}
	}

	void SetEvent()
	{
		//닫기
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
	}

	public override void ClickCloseBtn(GameObject go)
	{
		EndPanel();
		// Also releases the fairy that SetRenderTarget set up.
		GameManager.Inst.ClearMainFairy();
	}

}
