/*
 * Drives a weapon transcendence screen with two states: a ready state, where the player requests a
 * set of candidate weapons for free or for diamonds, and a choose state, which shows the returned
 * candidates with their own diamond prices and a refresh button. Init picks the state from the
 * user's Transcendence data, which holds the last date, reset count and items. A successful get
 * request switches to the choose state and plays a penguin tween. That tween's finish starts the
 * card tweens, and the last card's finish reveals the item buttons. Prices come from pContentPrice
 * and pArmsTranscendence rows, are cut by sudden-event sale ratios, and buttons lose their click
 * handlers when diamonds fall short.
 */
namespace WeaponTrans
{
    using Core;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Slots are indexed in step: TransItemBtnList3 must hold at least as many entries as
    /// TransItemPositionList3, and TransItemList3 gets exactly one entry per position slot.
    /// </summary>
    public class WeaponTrans : MonoBehaviour
    {
        public GameObject Penguin;
        public GameObject PenguinChooseBubble;
        public GameObject PenguinNoAni;
        public GameObject PenguinReadyBubble;
        public List<Transform> TransItemBtnList3;
        [HideInInspector]
        public bool TransItemIsPlay;
        public List<Transform> TransItemPositionList3;
        /// <summary>
        /// Stays null until SetTransItem3 first runs; after that it is reused, with one spawned
        /// item per position slot.
        /// </summary>
        private List<WeaponTransItem> TransItemList3;
        public GameObject TransRefreshBtnGrp;
        public GameObject TransReadyBtnGrp;
        public GameObject TransReadyGrp;
        public GameObject TransChooseGrp;
        public ClickTrans ClickEvent;
        /// <summary>
        /// Set by Init; true when the reset count is nonzero or the stored date is today.
        /// SetTransReady reads it to choose between the first-attempt, retry and end layouts.
        /// </summary>
        private bool isTodayTrans = false;
        /// <summary>
        /// Set only when SetTransEventIcon finds the ticket event; zero means no event end is
        /// tracked. Init and ResetEventIcon clear it.
        /// </summary>
        private long eventEndTime = 0L;
        /// <summary>
        /// Children of this object keyed by name. Every ready-state method looks nodes up here, so
        /// Init must have built it before SetTransReady or the cost methods run, and a missing name
        /// throws on lookup.
        /// </summary>
        private Dictionary<string, App.UI.UnityNode> TransReadyBtnGrpNodes;

        /// <summary>
        /// Fills the two penguin bubbles with localized text, finding the labels by fixed child
        /// names.
        /// </summary>
        private void InitLabel()
        {
            UILabel label = this.PenguinReadyBubble.transform.Find("LbReadyBubble").GetComponent<UILabel>();
            label.text = Global.Manager.UI.Util.UIText("UI_TRANS_10");
            UILabel label2 = this.PenguinChooseBubble.transform.Find("LBBubble1").GetComponent<UILabel>();
            UILabel label3 = this.PenguinChooseBubble.transform.Find("LBBubble2").GetComponent<UILabel>();
            label2.text = Global.Manager.UI.Util.UIText("UI_TRANS_11");
            label3.text = Global.Manager.UI.Util.UIText("UI_TRANS_12");
        }

        /// <summary>
        /// Must run before any other setup, since it builds the node cache, clears the event end
        /// time and chooses the opening state.
        /// </summary>
        public void Init()
        {
            DateTime now = Global.Utils.GlobalTime;
            // The stored date is a count of seconds added to a fixed epoch, giving the moment of
            // the last transcendence.
            DateTime time2 = new DateTime(0x7b2, 1, 1).AddSeconds((double)Global.Data.User.Transcendence.date);
            int reset = Global.Data.User.Transcendence.reset;
            // This is 1 only when that moment falls on the current GlobalTime's year, month and
            // day; the time of day is ignored.
            int condition_value = ((now.Year == time2.Year) && (now.Month == time2.Month)) && (now.Day == time2.Day) ? 1 : 0;
            this.eventEndTime = 0L;
            // The cache is built once, and later Init calls reuse it.
            if (this.TransReadyBtnGrpNodes == null)
            {
                this.TransReadyBtnGrpNodes = Global.Manager.UI.Util.GetAllChild(base.transform);
            }
            // Cases: reset 0 with a stored date of yesterday gives the first-of-day ready layout.
            // Reset 2 with stored items gives the static choose layout. Reset 2 with no items
            // gives the ready layout with isTodayTrans true.
            if ((reset == 0) && (condition_value == 0))
            {
                this.isTodayTrans = false;
                this.SetTransReady();
            }
            else
            {
                this.isTodayTrans = true;
                // Items still stored mean a get already happened, so they are shown at once
                // without replaying the animations.
                if (Global.Data.User.Transcendence.items.Count > 0x00)
                {
                    this.SetTransChoose();
                    this.NoAnimationTransChoose();
                }
                else
                {
                    this.SetTransReady();
                }
            }
        }

        /// <summary>
        /// Reached by name through the EventDelegate that PlayCardAnimation attaches to the last
        /// shown card. It hides buttons beyond the item count, replays each shown item's effect,
        /// and shows the refresh group.
        /// </summary>
        private void ItemLastEffect()
        {
            int length = Global.Data.User.Transcendence.items.Count;
            for (int i = 0x00; i < this.TransItemList3.Count; i++)
            {
                if (i >= length)
                {
                    this.TransItemBtnList3[i].gameObject.SetActive(false);
                }
                else
                {
                    this.TransItemList3[i].ResetEff();
                    this.TransItemList3[i].PlayEff();
                    this.TransItemBtnList3[i].gameObject.SetActive(true);
                }
            }
            this.TransRefreshBtnGrp.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the finished choose layout without motion. It swaps the animated penguin for the
        /// static one and sets each used slot's scale to its TweenScale end value. It then disables
        /// the slot's tweeners so they do not play. Each used slot is expected to carry a
        /// TweenScale.
        /// </summary>
        private void NoAnimationTransChoose()
        {
            this.Penguin.SetActive(false);
            this.PenguinNoAni.SetActive(true);
            int weaponTransGetItemCount = Global.Data.User.Transcendence.items.Count;
            for (int i = 0x00; i < this.TransItemPositionList3.Count; i++)
            {
                if (i >= weaponTransGetItemCount)
                {
                    this.TransItemPositionList3[i].gameObject.SetActive(false);
                    this.TransItemBtnList3[i].gameObject.SetActive(false);
                }
                else
                {
                    TweenScale ts1 = this.TransItemPositionList3[i].GetComponent<TweenScale>();
                    this.TransItemPositionList3[i].localScale = ts1.to;
                    this.TransItemPositionList3[i].gameObject.SetActive(true);
                    this.TransItemBtnList3[i].gameObject.SetActive(true);
                    // Only tweeners on the slot object itself are read, not those on its children.
                    UITweener[] componentsInChildren = this.TransItemPositionList3[i].GetComponents<UITweener>();
                    int index = 0x00;
                    int length = componentsInChildren.Length;
                    while (index < length)
                    {
                        componentsInChildren[index].enabled = false;
                        index++;
                    }
                }
            }
            this.TransRefreshBtnGrp.gameObject.SetActive(true);
        }

        /// <summary>
        /// The first argument is 0 when no reset has happened yet and 1 otherwise. The callback
        /// runs when the request completes.
        /// </summary>
        private void onClickTransGetBtn()
        {
            int y = Global.Data.User.Transcendence.reset == 0 ? 0 : 1;
            Global.Data.User.WeaponTransGet(y, delegate (Exception ex, App.Net.AckBase pAck)
            {
                if (ex != null)
                {
                    string msgId = ex.Message;
                    // One server message is mapped to the UI_TRANS_17 text key. Any other message
                    // is used directly as a text key for the popup body.
                    if (ex.Message == "__trans_weapon_empty")
                    {
                        msgId = "UI_TRANS_17";
                    }
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[0x02] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(msgId) });
                }
                else
                {
                    // Order matters: SetTransChoose fills the slots from the new items before the
                    // penguin animation, whose finish chain plays the cards for those items.
                    this.ResetTransPanel();
                    this.SetTransChoose();
                    this.PlayPenguinAnimation();
                    Global.Manager.UI.Panel.RefreshWeaponTransAlarm();
                }
            });
        }

        /// <summary>
        /// A panel that LoadPanel returns as null or destroyed tests false through Unity's object
        /// conversion, and nothing is repositioned then.
        /// </summary>
        private void ResetTransPanel()
        {
            GameObject weaponTransPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.WEAPONTRANS_PANEL);
            if (weaponTransPanel)
            {
                WeaponTransPanel controller = weaponTransPanel.GetComponent<WeaponTransPanel>();
                controller.RepositWeaponTrans();
            }
        }

        /// <summary>
        /// Hides the penguin's effect and icon children, then restarts every tweener on it. Only
        /// the first tweener gets onFinishPenguinAnimation, so the card step starts once, when that
        /// tweener ends.
        /// </summary>
        private void PlayPenguinAnimation()
        {
            this.Penguin.SetActive(true);
            this.Penguin.transform.Find("itemeffect").gameObject.SetActive(false);
            this.Penguin.transform.Find("WupIcon").gameObject.SetActive(false);
            this.Penguin.transform.Find("WeaponTrans_bigIcon").gameObject.SetActive(false);
            UITweener[] components = this.Penguin.GetComponents<UITweener>();
            int length = components.Length;
            bool offeffect = true;
            int index = 0x00;
            while (index < length)
            {
                if (offeffect)
                {
                    offeffect = false;
                    // Clearing first keeps repeated plays from stacking several card-animation
                    // callbacks.
                    components[index].onFinished.Clear();
                    components[index].AddOnFinished(new EventDelegate.Callback(this.onFinishPenguinAnimation));
                }
                components[index].enabled = true;
                components[index].PlayForward();
                // PlayForward followed by ResetToBeginning restarts the forward play from its
                // first frame, even if the tween had already run.
                components[index].ResetToBeginning();
                index++;
            }
        }

        /// <summary>
        /// Starts the card tweens, then swaps the penguin sprite to its second image.
        /// MakePixelPerfect resizes the widget to that sprite's native size.
        /// </summary>
        private void onFinishPenguinAnimation()
        {
            this.PlayCardAnimation();
            UISprite Img = this.Penguin.transform.Find("img").gameObject.GetComponent<UISprite>();
            Img.spriteName = "13_WeaponTrans_img02";
            Img.MakePixelPerfect();
        }

        /// <summary>
        /// Activates and replays the tweeners of every slot below the item count and leaves the
        /// rest hidden. Buttons are not shown here; ItemLastEffect shows them.
        /// </summary>
        private void PlayCardAnimation()
        {
            int length = Global.Data.User.Transcendence.items.Count;
            for (int i = 0x00; i < this.TransItemPositionList3.Count; i++)
            {
                if (i >= length)
                {
                    this.TransItemPositionList3[i].gameObject.SetActive(false);
                }
                else
                {
                    this.TransItemPositionList3[i].gameObject.SetActive(true);
                    UITweener[] componentsInChildren = this.TransItemPositionList3[i].GetComponents<UITweener>();
                    int length2 = componentsInChildren.Length;
                    bool offeffect = true;
                    int index = 0x00;
                    while (index < length2)
                    {
                        componentsInChildren[index].enabled = true;
                        // Clearing every tweener's finish list removes hooks left by earlier
                        // plays, so ItemLastEffect is attached afresh on each call.
                        componentsInChildren[index].onFinished.Clear();
                        if (offeffect)
                        {
                            offeffect = false;
                            // Only the first tweener of the last used slot gets the hook. Example:
                            // 2 items and 3 slots make slot 0 play, slot 1 play with the hook, and
                            // slot 2 stay hidden. With 0 items, length - 1 is -1, no slot matches,
                            // and ItemLastEffect never fires.
                            if (i == (length - 0x01))
                            {
                                componentsInChildren[index].AddOnFinished(new EventDelegate(this, "ItemLastEffect"));
                            }
                        }
                        componentsInChildren[index].PlayForward();
                        componentsInChildren[index].ResetToBeginning();
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the ready groups, hides the choose group, and restores the penguin to its first
        /// image with all children visible and its tweeners rewound. It then binds both request
        /// buttons and picks the button layout.
        /// </summary>
        private void SetTransReady()
        {
            this.TransReadyGrp.SetActive(true);
            this.TransReadyBtnGrp.SetActive(true);
            this.TransChooseGrp.SetActive(false);
            this.PenguinNoAni.SetActive(false);
            this.Penguin.SetActive(true);
            this.Penguin.transform.Find("itemeffect").gameObject.SetActive(true);
            this.Penguin.transform.Find("WupIcon").gameObject.SetActive(true);
            this.Penguin.transform.Find("WeaponTrans_bigIcon").gameObject.SetActive(true);
            UISprite Img = this.Penguin.transform.Find("img").gameObject.GetComponent<UISprite>();
            Img.spriteName = "13_WeaponTrans_img01";
            Img.MakePixelPerfect();
            this.ReSetPenguinAni();
            int giftTiceketMax = 0x00;
            bool FreeTrans = Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.FREE_TRANSCENDENCE);
            if (FreeTrans)
            {
                giftTiceketMax = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[7].Max;
            }
            // tryMax = Buy_Max + Max of row 3, plus row 7's Max only while the FREE_TRANSCENDENCE
            // buff is active. Example: Buy_Max 5, Max 1 and buff Max 2 give 8.
            int tryMax = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Buy_Max + Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Max + giftTiceketMax;
            int reset = Global.Data.User.Transcendence.reset;
            // Each button's list is cleared before the add so repeated calls leave a single
            // handler. Later layout steps may clear it again to make the button inert.
            this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
            EventDelegate.Add(this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.onClickTransGetBtn));
            this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.GetComponent<UIButton>().onClick.Clear();
            EventDelegate.Add(this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.onClickTransGetBtn));
            // When row 3 allows no purchases, the attempt limit is never checked, and the count
            // decides only between the first and retry layouts. Otherwise, with tryMax 8, reset 8
            // and isTodayTrans true lead to TryEndTransWeaponGet.
            if (Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Buy_Max == 0x00)
            {
                if (!this.isTodayTrans)
                {
                    this.TodayFirstTransWeaponGet(reset, tryMax);
                }
                else
                {
                    this.RetryTransWeaponGet();
                }
            }
            else if (!this.isTodayTrans)
            {
                this.TodayFirstTransWeaponGet(reset, tryMax);
            }
            else if (this.isTodayTrans && (reset < tryMax))
            {
                this.RetryTransWeaponGet();
            }
            else
            {
                this.TryEndTransWeaponGet(reset, tryMax);
            }
        }

        /// <summary>
        /// Shows only the free button with "(count/max)" text. It also hides the diamond button,
        /// the disable overlays, the event icon and the sale markers.
        /// </summary>
        private void TodayFirstTransWeaponGet(int retryCount, int retryMax)
        {
            string freeBtnDesc = Global.Manager.UI.Util.UIText("UI_TRANS_04") + string.Format(" ({0}/{1})", retryCount, retryMax);
            this.TransReadyBtnGrpNodes["LBReadyBtnDesc"].Label.text = freeBtnDesc;
            this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.SetActive(true);
            int giftTiceketMax = 0x00;
            bool FreeTrans = Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.FREE_TRANSCENDENCE);
            if (FreeTrans)
            {
                giftTiceketMax = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[7].Max;
                // Free uses left = 1 + buff Max - retryCount, shown only when positive; otherwise,
                // and whenever the buff is absent, 1 is shown. Example: buff Max 2 and retryCount
                // 0 show 3.
                int giftRetryMax = 0x01 + giftTiceketMax;
                int giftLeftCount = giftRetryMax - retryCount;
                if (giftLeftCount > 0x00)
                {
                    this.TransReadyBtnGrpNodes["LBReadyBtn"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_TRANS_22"), giftLeftCount);
                }
                else
                {
                    this.TransReadyBtnGrpNodes["LBReadyBtn"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_TRANS_22"), 0x01);
                }
            }
            else
            {
                this.TransReadyBtnGrpNodes["LBReadyBtn"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_TRANS_22"), 0x01);
            }
            this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["SPGachDisable"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["SPDisable"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["GOEventIcon"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["SPSale"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["LBSale"].GameObject.SetActive(false);
        }

        private void RetryTransWeaponGet()
        {
            int accountGiftTicketMax = 0x00;
            bool checkAccountFreeTrans = Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.FREE_TRANSCENDENCE);
            if (checkAccountFreeTrans)
            {
                accountGiftTicketMax = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[7].Max;
            }
            // Repeats the tryMax formula from SetTransReady; both must change together or the
            // shown limit and the branch choice disagree.
            int tryMax = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Buy_Max + Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Max + accountGiftTicketMax;
            int retryCount = Global.Data.User.Transcendence.reset;
            string freeBtnDesc = Global.Manager.UI.Util.UIText("UI_TRANS_04") + string.Format(" ({0}/{1})", retryCount, tryMax);
            this.TransReadyBtnGrpNodes["LBReadyBtnDesc"].Label.text = freeBtnDesc;
            if (checkAccountFreeTrans)
            {
                // With buff Max 2, reset 1 leaves 2 free uses and keeps the free button. Reset 3
                // leaves 0 and switches to the diamond button.
                int giftRetryMax = 0x01 + accountGiftTicketMax;
                int giftLeftCount = giftRetryMax - retryCount;
                if (giftLeftCount > 0x00)
                {
                    this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.SetActive(true);
                    this.TransReadyBtnGrpNodes["SPReadyBtn"].GameObject.SetActive(true);
                    this.TransReadyBtnGrpNodes["LBReadyBtn"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_TRANS_22"), giftLeftCount);
                    this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.SetActive(false);
                    this.TransReadyBtnGrpNodes["SPGachDisable"].GameObject.SetActive(false);
                    this.TransReadyBtnGrpNodes["SPDisable"].GameObject.SetActive(false);
                    this.TransReadyBtnGrpNodes["GOEventIcon"].GameObject.SetActive(false);
                }
                else
                {
                    this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.SetActive(false);
                    this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.SetActive(true);
                    this.SetTransWeaponDiaCostBtn();
                }
            }
            else
            {
                this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.SetActive(false);
                this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.SetActive(true);
                this.SetTransWeaponDiaCostBtn();
            }
        }

        /// <summary>
        /// Counts paid attempts by taking the buff's free uses out of the reset count, once reset
        /// has reached 1 + buff Max. It returns Price + (count - Max) * Price_Inc from row 3.
        /// Example: Price 100, Max 1, Inc 50, buff Max 2 and reset 4 give count 2 and 150. Without
        /// the buff, the same reset gives 250. A count below Max gives less than Price and can go
        /// below zero; the caller clamps.
        /// </summary>
        private int GetTransGachaValue()
        {
            int increaseCount = Global.Data.User.Transcendence.reset;
            int accountFreeMax = 0x00;
            bool checkAccountFreeTrans = Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.FREE_TRANSCENDENCE);
            if (checkAccountFreeTrans)
            {
                accountFreeMax = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[7].Max;
                int accountFreeRetryMax = 0x01 + accountFreeMax;
                if (increaseCount >= accountFreeRetryMax)
                {
                    increaseCount -= accountFreeMax;
                }
            }
            int gachaValue = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Price + ((increaseCount - Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Max) * Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Price_Inc);
            return gachaValue;
        }

        /// <summary>
        /// Shows the diamond cost of the next get request and makes the button inert when the
        /// player cannot afford it.
        /// </summary>
        private void SetTransWeaponDiaCostBtn()
        {
            int gachaValue = GetTransGachaValue();
            // The cap applies before the zero floor, so the result always lies in 0..Price_Max as
            // long as Price_Max is not negative.
            if (gachaValue > Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Price_Max)
            {
                gachaValue = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[3].Price_Max;
            }
            if (gachaValue < 0x00)
            {
                gachaValue = 0x00;
            }
            UISprite spSale = this.TransReadyBtnGrpNodes["SPSale"].Sprite;
            UILabel lbSale = this.TransReadyBtnGrpNodes["LBSale"].Label;
            float ValueSale = 0.0f;
            int Value = 0x00;
            if (Global.Info.SuddenEvents != null)
            {
                int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(App.Enum.SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_GET);
                if (saleRatio > 0x00)
                {
                    // The discounted cost is truncated by the int cast below. Example: 150 at 30%
                    // gives 105, and 150 at 33% gives about 100.5, shown as 100.
                    ValueSale = gachaValue * ((100.0f - saleRatio) / 100.0f);
                    spSale.gameObject.SetActive(true);
                    lbSale.gameObject.SetActive(true);
                    lbSale.text = saleRatio.ToString() + "%";
                }
                else
                {
                    ValueSale = gachaValue;
                    spSale.gameObject.SetActive(false);
                    lbSale.gameObject.SetActive(false);
                }
            }
            else
            {
                ValueSale = gachaValue;
                spSale.gameObject.SetActive(false);
                lbSale.gameObject.SetActive(false);
            }
            Value = (int)ValueSale;
            this.TransReadyBtnGrpNodes["LBDiaValue"].Label.text = Value.ToString();
            // Affordability is checked against the shown, discounted value. When short, both
            // buttons' click lists are emptied so a tap sends nothing. Otherwise this method adds
            // no handler and relies on the ones SetTransReady bound.
            if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < Value)
            {
                this.TransReadyBtnGrpNodes["SPDisable"].GameObject.SetActive(true);
                this.TransReadyBtnGrpNodes["SPReadyBtn"].GameObject.SetActive(false);
                this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.GetComponent<UIButtonScale>().enabled = false;
                this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
                this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.GetComponent<UIButton>().onClick.Clear();
            }
            else
            {
                this.TransReadyBtnGrpNodes["SPDisable"].GameObject.SetActive(false);
                this.TransReadyBtnGrpNodes["SPReadyBtn"].GameObject.SetActive(true);
                this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.GetComponent<UIButtonScale>().enabled = true;
            }
        }

        /// <summary>
        /// Shows the free button with the end text and the disabled look. Clearing both click lists
        /// and turning off the scale effect leaves no way to send another request.
        /// </summary>
        private void TryEndTransWeaponGet(int retryCount, int retryMax)
        {
            string freeBtnDesc = Global.Manager.UI.Util.UIText("UI_TRANS_04") + string.Format(" ({0}/{1})", retryCount, retryMax);
            this.TransReadyBtnGrpNodes["LBReadyBtnDesc"].Label.text = freeBtnDesc;
            this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.SetActive(true);
            this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["LBReadyBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_TRANS_06");
            this.TransReadyBtnGrpNodes["SPReadyBtn"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["GODiaGachaGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
            this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.GetComponent<UIButton>().onClick.Clear();
            this.TransReadyBtnGrpNodes["GODiaGachaGrpFree"].GameObject.GetComponent<UIButtonScale>().enabled = false;
            this.TransReadyBtnGrpNodes["SPDisable"].GameObject.SetActive(true);
            this.TransReadyBtnGrpNodes["GOEventIcon"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["SPSale"].GameObject.SetActive(false);
            this.TransReadyBtnGrpNodes["LBSale"].GameObject.SetActive(false);
        }

        /// <summary>
        /// Records the ticket event's end time when the event exists and shows its icon. The
        /// diamond cost is refreshed in either case.
        /// </summary>
        private void SetTransEventIcon()
        {
            Table.Sheet.Event.Item Evt = Global.Info.Events.GetEvent(App.Enum.SHOP_EVENT.TICKET, 0x03);
            if (Evt == null)
            {
                this.TransReadyBtnGrpNodes["GOEventIcon"].GameObject.SetActive(false);
                this.SetTransWeaponDiaCostBtn();
            }
            else
            {
                this.eventEndTime = Global.Info.Events.GetEventEndTime(App.Enum.SHOP_EVENT.TICKET, 0x03);
                this.TransReadyBtnGrpNodes["GOEventIcon"].GameObject.SetActive(true);
                this.SetTransWeaponDiaCostBtn();
            }
        }

        /// <summary>
        /// Forgets the stored end time once the local current time is past it; a zero value is left
        /// alone.
        /// </summary>
        private void ResetEventIcon()
        {
            if (this.eventEndTime != 0L)
            {
                DateTime endEventTime = Global.Utils.ToLocalTime(this.eventEndTime);
                DateTime nowTime = Global.Utils.ToLocalTime();
                if (DateTime.Compare(nowTime, endEventTime) > 0x00)
                {
                    this.eventEndTime = 0L;
                }
            }
        }

        public void Update()
        {
        }

        /// <summary>
        /// Rewinds every tweener on the penguin to its start without enabling or playing it.
        /// </summary>
        private void ReSetPenguinAni()
        {
            UITweener[] components = this.Penguin.GetComponents<UITweener>();
            int index = 0x00;
            int length = components.Length;
            while (index < length)
            {
                components[index].ResetToBeginning();
                index++;
            }
        }

        /// <summary>
        /// Switches the visible groups to the choose layout and rebuilds the items and refresh
        /// button. The penguin is left as it is for the animated or static path to handle.
        /// </summary>
        private void SetTransChoose()
        {
            this.TransReadyGrp.SetActive(false);
            this.TransReadyBtnGrp.SetActive(false);
            this.TransChooseGrp.SetActive(true);
            this.PenguinNoAni.SetActive(false);
            this.SetWeaponTransItemRefresh();
        }

        /// <summary>
        /// Hides every slot, its matching button and the refresh group. The reveal paths show them
        /// again afterwards.
        /// </summary>
        private void SetAllDisActive()
        {
            for (int i = 0x00; i < this.TransItemPositionList3.Count; i++)
            {
                this.TransItemPositionList3[i].gameObject.SetActive(false);
                this.TransItemBtnList3[i].gameObject.SetActive(false);
            }
            this.TransRefreshBtnGrp.gameObject.SetActive(false);
        }

        /// <summary>
        /// On the first call, it spawns one WeaponTransItem per position slot with unit scale at
        /// the slot's origin. It then fills only the first itemCount slots from the stored items.
        /// Items beyond the slot count are ignored, and all slots stay hidden for the reveal paths
        /// to show.
        /// </summary>
        private void SetTransItem3(int itemCount)
        {
            if (this.TransItemList3 == null)
            {
                this.TransItemList3 = new List<WeaponTransItem>();
                for (int i = 0x00; i < this.TransItemPositionList3.Count; i++)
                {
                    GameObject prefabitem = Global.Manager.Resource.LoadUiResource("UI/Weapon/WeaponTransItem", true);
                    prefabitem.transform.parent = this.TransItemPositionList3[i].transform;
                    prefabitem.transform.localScale = Vector3.one;
                    prefabitem.transform.localPosition = Vector3.zero;
                    this.TransItemList3.Add(prefabitem.GetComponent<WeaponTransItem>());
                }
            }
            this.SetAllDisActive();
            for (int i = 0x00; i < this.TransItemPositionList3.Count; i++)
            {
                this.TransItemPositionList3[i].gameObject.SetActive(false);
                if (i >= itemCount)
                {
                    continue;
                }
                this.SetTransItemBtn(this.TransItemBtnList3[i], Global.Data.User.Transcendence.items[i]);
                this.TransItemList3[i].Init(Global.Data.User.Transcendence.items[i]);
            }
        }

        /// <summary>
        /// weaponIdx keys both the UI weapon data and the pArms row. The price row comes from the
        /// arms table grade, and the column within it from the weapon's base grade. The sale cut
        /// truncates as in SetTransWeaponDiaCostBtn, and no diamond check is made here.
        /// </summary>
        private void SetTransItemBtn(Transform go, int weaponIdx)
        {
            go.Find("LbReadyBtnDesc").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_TRANS_13");
            App.UI.WeaponItem item = Global.Manager.UI.Data.Weapon.items[weaponIdx];
            Table.Sheet.Arms.Item armsitem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];
            int transcendencePrice = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArmsTranscendence.Items[armsitem.Grade].Price[item.Base.Grade];
            UISprite spSale = go.Find("SPSale").GetComponent<UISprite>();
            UILabel lbSale = go.Find("LBSale").GetComponent<UILabel>();
            float ValueSale = 0.0f;
            int Value = 0x00;
            if (Global.Info.SuddenEvents != null)
            {
                int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(App.Enum.SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_BUY);
                if (saleRatio > 0x00)
                {
                    ValueSale = transcendencePrice * ((100.0f - saleRatio) / 100.0f);
                    spSale.gameObject.SetActive(true);
                    lbSale.gameObject.SetActive(true);
                    lbSale.text = saleRatio.ToString() + "%";
                }
                else
                {
                    ValueSale = transcendencePrice;
                    spSale.gameObject.SetActive(false);
                    lbSale.gameObject.SetActive(false);
                }
            }
            else
            {
                ValueSale = transcendencePrice;
                spSale.gameObject.SetActive(false);
                lbSale.gameObject.SetActive(false);
            }
            Value = (int)ValueSale;
            go.Find("DiaGachaGrp/LbDiaValue").GetComponent<UILabel>().text = Value.ToString();
            go.Find("DiaGachaGrp").GetComponent<UIButton>().onClick.Clear();
            // The delegate targets onClickTransItemBtn by name, and its single parameter slot is
            // preset to this weapon's index. Each slot's button therefore reports its own weapon.
            EventDelegate mydata = new EventDelegate(this, "onClickTransItemBtn");
            EventDelegate.Parameter param = new EventDelegate.Parameter();
            param.value = weaponIdx;
            mydata.parameters[0x00] = param;
            EventDelegate.Add(go.Find("DiaGachaGrp").GetComponent<UIButton>().onClick, mydata);
        }

        /// <summary>
        /// Wraps the chosen weapon index in a one-element list and passes it as the result panel's
        /// only argument.
        /// </summary>
        public void onClickTransItemBtn(int weaponIdx)
        {
            List<int> list1 = new List<int>();
            list1.Add(weaponIdx);
            List<int> g_transChoose = list1;
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.WEAPONTRANS_RESULT_PANEL, new object[0x01] { g_transChoose });
        }

        /// <summary>
        /// Cost = row 4 Price + Price_Inc * refresh count, capped at Price_Max, then cut by the
        /// sale ratio and truncated. Example: 50 + 25 * 3 = 125, capped at 100, becomes 80 at a 20%
        /// sale.
        /// </summary>
        private void SetRefreshBtn()
        {
            int refreshStartValue = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[4].Price;
            int refreshIncreaseValue = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[4].Price_Inc;
            int value = refreshStartValue + (refreshIncreaseValue * Global.Data.User.Transcendence.refresh);
            if (value > Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[4].Price_Max)
            {
                value = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[4].Price_Max;
            }
            UISprite spSale = this.TransRefreshBtnGrp.transform.Find("SPSale").GetComponent<UISprite>();
            UILabel lbSale = this.TransRefreshBtnGrp.transform.Find("LBSale").GetComponent<UILabel>();
            float ValueSale = 0.0f;
            int Value = 0x00;
            if (Global.Info.SuddenEvents != null)
            {
                int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(App.Enum.SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_REFRESH);
                if (saleRatio > 0x00)
                {
                    ValueSale = value * ((100.0f - saleRatio) / 100.0f);
                    spSale.gameObject.SetActive(true);
                    lbSale.gameObject.SetActive(true);
                    lbSale.text = saleRatio.ToString() + "%";
                }
                else
                {
                    ValueSale = value;
                    spSale.gameObject.SetActive(false);
                    lbSale.gameObject.SetActive(false);
                }
            }
            else
            {
                ValueSale = value;
                spSale.gameObject.SetActive(false);
                lbSale.gameObject.SetActive(false);
            }
            Value = (int)ValueSale;
            this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp/LbDiaValue").GetComponent<UILabel>().text = Value.ToString();
            if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < Value)
            {
                this.TransRefreshBtnGrp.transform.Find("SpReadyDisableBtn").gameObject.SetActive(true);
                this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp/SpReadyBtn").gameObject.SetActive(false);
                this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp").GetComponent<UIButtonScale>().enabled = false;
                // When the player is short of diamonds, the click list stays empty. When
                // affordable, it is cleared before the add so only one refresh handler stays
                // bound.
                this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp").GetComponent<UIButton>().onClick.Clear();
            }
            else
            {
                this.TransRefreshBtnGrp.transform.Find("SpReadyDisableBtn").gameObject.SetActive(false);
                this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp/SpReadyBtn").gameObject.SetActive(true);
                this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp").GetComponent<UIButtonScale>().enabled = true;
                this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp").GetComponent<UIButton>().onClick.Clear();
                EventDelegate.Add(this.TransRefreshBtnGrp.transform.Find("DiaGachaGrp").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickRefreshItemList));
            }
        }

        /// <summary>
        /// On failure, the server message is shown as a text key. On success, it rebuilds the
        /// slots, replays only the card tweens, and has the loaded panel reset its diamond cost
        /// display.
        /// </summary>
        public void ClickRefreshItemList()
        {
            Global.Data.User.WeaponTransRefresh(delegate (Exception ex, App.Net.AckBase pAck)
            {
                if (ex != null)
                {
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[0x02] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message) });
                }
                else
                {
                    this.SetWeaponTransItemRefresh();
                    this.PlayCardAnimation();
                    GameObject weaponTransPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.WEAPONTRANS_PANEL);
                    if (weaponTransPanel)
                    {
                        WeaponTransPanel wep_controller = weaponTransPanel.GetComponent<WeaponTransPanel>();
                        wep_controller.ResetDiaCost();
                    }
                }
            });
        }

        /// <summary>
        /// Shared by SetTransChoose and the refresh callback. The slots are filled from the current
        /// items before the refresh button is priced from the refresh count.
        /// </summary>
        private void SetWeaponTransItemRefresh()
        {
            int itemCount = Global.Data.User.Transcendence.items.Count;
            this.SetTransItem3(itemCount);
            this.SetRefreshBtn();
        }

        /// <summary>
        /// Parameterless callback type used by the ClickEvent field.
        /// </summary>
        public delegate void ClickTrans();
    }
}
