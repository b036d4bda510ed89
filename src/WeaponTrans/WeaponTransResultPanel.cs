/*
 * Shows one weapon's transcendence state and lets the player buy its next transcendence with
 * diamonds. Init takes the weapon index from the list in data[0] and calls SetInfo, which fills
 * the title, stat rows, icon, buy button, effect description, progress bar and score from the
 * table data and the player's weapon data. A tap on the buy button sends WeaponTransBuy. On
 * success, WeaponTransEnd refreshes the weapon, marks the panel as after-transcendence, redraws it
 * and plays the success bubble and particle effect. The grade pips are updated once the particle
 * finishes, through a coroutine. isClick blocks duplicate requests while a purchase is pending.
 */
namespace WeaponTrans
{
    using App;
    using App.Data;
    using App.Enum;
    using App.UI;
    using static App.UI.Data;
    using Core;
    using Core.BigInt;
    using Core.Utils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class WeaponTransResultPanel : TSBasePanel
    {
        /// <summary>
        /// Key into both the pArms table and Weapon.items; it is set only in Init, and every draw
        /// method reads it.
        /// </summary>
        private int weaponIdx;
        private int charIdx;
        /// <summary>
        /// Map from child node name to node, built on the first Init and reused when the panel is
        /// opened again. The success bubble methods read GOTransSuccessGrp, SPriteSuccessBubble and
        /// LBTransSuccess from it.
        /// </summary>
        private Dictionary<string, UnityNode> nodes;
        /// <summary>
        /// Particle systems of the grade-up effect, filled once by SetParticle.
        /// TransParticleEndTimer watches the second-to-last entry, so the effect prefab needs at
        /// least two children.
        /// </summary>
        private List<ParticleSystem> effects;
        private StatsList equipStatsList;
        private StatsList haveStatsList;
        /// <summary>
        /// False after Init and true after a successful purchase. While true, SetBtn hides the buy
        /// button, and SetTransInfo may hide the bottom description.
        /// </summary>
        private bool isAfterTrans;
        /// <summary>
        /// True while a purchase request is pending. Both branches of the callback clear it, so the
        /// button works again after either an error or a success.
        /// </summary>
        private bool isClick;

        /// <summary>
        /// data[0] must be a List&lt;int&gt; whose first element is the weapon index; any other
        /// elements are ignored. isAfterTrans is reset so a reused panel shows the buy button
        /// again.
        /// </summary>
        public override void Init(UI_PANEL panel, object[] data)
        {
            base.Init(panel, data);
            if (this.nodes == null)
            {
                this.nodes = Global.Manager.UI.Util.GetAllChild(base.transform);
            }
            this.isAfterTrans = false;
            List<int> list = (List<int>) data[0];
            this.weaponIdx = list[0];
            this.SetInfo(false);
            base.transform.gameObject.SetActive(true);
        }

        public void onClickTransBtn(GameObject go)
        {
            // Repeated taps are ignored until the server callback for the first one arrives.
            if (this.isClick)
            {
                return;
            }
            this.isClick = true;
            Global.Data.User.WeaponTransBuy(this.weaponIdx, (ex, pAck) => {
                // The error message itself is passed through UIText as a text key, and a popup
                // shows it under the UI_ETC_140 title.
                if (ex != null)
                {
                    this.isClick = false;
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message) });
                }
                else
                {
                    this.isClick = false;
                    this.WeaponTransEnd();
                }
            });
        }

        /// <summary>
        /// Registered by SetTransBubble as the tween's finish callback. It hides the success group
        /// and disables the tweener until the next purchase turns it back on.
        /// </summary>
        private void onFinishTransSuccessTween()
        {
            this.nodes["GOTransSuccessGrp"].GameObject.SetActive(false);
            this.nodes["SPriteSuccessBubble"].GameObject.GetComponent<UITweener>().enabled = false;
        }

        /// <summary>
        /// Unity's implicit bool treats a null or destroyed object as false. So the underlying
        /// transcendence panel is asked to reposition only when LoadPanel returns a live object.
        /// </summary>
        private void RefreshWeaponTransPanel()
        {
            GameObject obj2 = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.WEAPONTRANS_PANEL);
            if (obj2)
            {
                obj2.GetComponent<WeaponTransPanel>().RepositWeaponTrans();
            }
        }

        /// <summary>
        /// Price comes from the Price list of the pArmsTranscendence row for the table Grade,
        /// indexed by currentWeaponGrade, which SetInfo passes as Base.Grade. A positive sale ratio
        /// cuts the price by that percentage, and the int cast truncates. For example, price 999
        /// with a 15 percent sale gives 849.15, shown as 849. A ratio of 0 or less, or no
        /// SuddenEvents object, keeps the full price.
        /// </summary>
        private void SetBtn(int currentWeaponGrade = 0)
        {
            Transform transform = base.mainPanel.transform.Find("BottomGrp");
            Transform transform2 = base.mainPanel.transform.Find("BtnGrp");
            Transform transform3 = transform.Find("TransBtn");
            // Once a purchase is done the button stays hidden. The close button keeps the listener
            // bound during the first draw from Init.
            if (this.isAfterTrans)
            {
                transform3.gameObject.SetActive(false);
            }
            else
            {
                Transform child = transform2.Find("CloseBtn");
                UIEventListener.Get(child.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClosePanel);
                UILabel component = transform3.Find("Title").GetComponent<UILabel>();
                if (component)
                {
                    component.text = Global.Manager.UI.Util.UIText("UI_TRANS_13");
                }
                UILabel label2 = transform3.Find("BtnGrp/LabelGrp/Label").GetComponent<UILabel>();
                Table.Sheet.Arms.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.weaponIdx];
                int price = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArmsTranscendence.Items[item.Grade].Price[currentWeaponGrade];
                float num = 0f;
                if (Global.Info.SuddenEvents != null)
                {
                    int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_BUY);
                    if (saleRatio > 0)
                    {
                        num = price * ((100f - saleRatio) / 100f);
                    }
                    else
                    {
                        num = price;
                    }
                }
                else
                {
                    num = price;
                }
                int cost = (int) num;
                if (label2)
                {
                    label2.text = cost.ToString();
                }
                Transform transform4 = transform3.Find("SPDisableBg");
                // The cost is widened to BigInteger to compare against the diamond balance. A
                // balance below the cost turns the button into its disabled look.
                if (Global.Data.User.Assets[ASSET.DIAMOND].Value < (BigInteger) cost)
                {
                    transform3.gameObject.SetActive(true);
                    transform4.GetComponent<UISprite>().gameObject.SetActive(true);
                    transform3.Find("BtnGrp/BgGrp/InBg").gameObject.SetActive(false);
                    // Clearing onClick and turning off UIButtonScale leaves the button inert, with
                    // SPDisableBg shown over it.
                    UIEventListener.Get(transform3.Find("BtnGrp").gameObject).onClick = null;
                    transform3.Find("BtnGrp").GetComponent<UIButtonScale>().enabled = false;
                }
                else
                {
                    // With enough diamonds the click handler is rebound. This matters because an
                    // earlier draw may have cleared it.
                    UIEventListener.Get(transform3.Find("BtnGrp").gameObject).onClick = new UIEventListener.VoidDelegate(this.onClickTransBtn);
                    transform3.gameObject.SetActive(true);
                    transform3.Find("BtnGrp/BgGrp/InBg").gameObject.SetActive(true);
                    transform4.GetComponent<UISprite>().gameObject.SetActive(false);
                    transform3.Find("BtnGrp").GetComponent<UIButtonScale>().enabled = true;
                }
            }
        }

        /// <summary>
        /// Reads the weapon's level and Base.Grade plus its EQUIP and HAVE stat lists. It then
        /// fills the EquipStats and ColletionStats groups through the SetInfo overload.
        /// </summary>
        private void SetDetailInfo(int weaponIdx)
        {
            Transform transform = base.mainPanel.transform.Find("DetailInfoGrp");
            Transform go = transform.Find("EquipStats").Find("DescGrp");
            Transform transform3 = transform.Find("ColletionStats").Find("DescGrp");
            int currentLevel = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Level;
            int skillGrade = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
            StatsList statList = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.GetStatList(WEAPON_APPLY.EQUIP);
            StatsList list2 = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.GetStatList(WEAPON_APPLY.HAVE);
            this.SetInfo(go, currentLevel, skillGrade, statList);
            this.SetInfo(transform3, currentLevel, skillGrade, list2);
        }

        /// <summary>
        /// tag is a row name such as "1". The row title gets the UIText of text only when that key
        /// exists in the pUIText table; otherwise the title is empty. The returned list holds the
        /// Info label, then the Upgrade label, both reset to "-".
        /// </summary>
        private List<UILabel> GetStatsLabel(Transform go, string tag, string text)
        {
            List<UILabel> list = new List<UILabel>();
            Transform transform = go.Find(tag).Find("Title").Find("Label");
            if (Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items.ContainsKey(text))
            {
                transform.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(text);
            }
            else
            {
                transform.GetComponent<UILabel>().text = string.Empty;
            }
            UILabel component = go.Find(tag).Find("Info").Find("Label").GetComponent<UILabel>();
            component.text = "-";
            list.Add(component);
            UILabel label2 = go.Find(tag).Find("Upgrade").Find("Label").GetComponent<UILabel>();
            label2.text = "-";
            list.Add(label2);
            return list;
        }

        /// <summary>
        /// Rows are numbered from 1 in the order of statsList. Each filled row shows the value at
        /// (level, grade) and, unless the weapon is at its max transcendence grade, the value at
        /// grade + 1. Rows after the last stat, up to row 4, are blanked. For example, two stats
        /// fill rows 1 and 2 and leave 3 and 4 as "-".
        /// </summary>
        private void SetInfo(Transform go, int level, int grade, StatsList statsList)
        {
            int num = 1;
            foreach (Stats stats in statsList)
            {
                string text = Global.Manager.UI.Data.StatsName[stats.Target][stats.Type];
                List<UILabel> statsLabel = this.GetStatsLabel(go, num.ToString(), text);
                statsLabel[0].text = Global.Manager.UI.Data.GetStatsString(stats.Target, stats.Type, STATS_UNIT_TYPE.WEAPON, (BigInteger) stats.GetValue(level, grade), false);
                if (Global.Manager.UI.Data.Weapon.items[this.weaponIdx].isMaxTransGrade())
                {
                    statsLabel[1].text = "-";
                }
                else
                {
                    statsLabel[1].text = Global.Manager.UI.Data.GetStatsString(stats.Target, stats.Type, STATS_UNIT_TYPE.WEAPON, (BigInteger) stats.GetValue(level, grade + 1), false);
                }
                num++;
            }
            while (num <= 4)
            {
                List<UILabel> list2 = this.GetStatsLabel(go, num.ToString(), string.Empty);
                list2[0].text = "-";
                list2[1].text = "-";
                num++;
            }
        }

        /// <summary>
        /// Only the first call instantiates eff_UI_Grade_Up under TransEff and collects the
        /// ParticleSystem of each direct child. Later calls do nothing, so redraws through SetInfo
        /// never add a second copy.
        /// </summary>
        private void SetParticle()
        {
            if (this.effects == null)
            {
                this.effects = new List<ParticleSystem>();
                GameObject p = base.mainPanel.transform.Find("InfoGrp").Find("WeaponInfo/TransEff").gameObject;
                Transform transform = NGUITools.AddChild(p, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_Grade_Up", true)).transform;
                transform.name = "WeaponUpEffect";
                int childCount = transform.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    this.effects.Add(transform.GetChild(i).GetComponent<ParticleSystem>());
                }
            }
        }

        /// <summary>
        /// Moves TransEff onto the pip for the new Base.Grade before playing every effect; grade 2,
        /// for example, uses SPTrans2. effects must already be filled, which WeaponTransEnd ensures
        /// by calling SetInfo first.
        /// </summary>
        private void SetParticlePosAndPlay()
        {
            int grade = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Grade;
            string name = "SPTrans" + grade.ToString();
            GameObject p = base.mainPanel.transform.Find("InfoGrp").Find("WeaponInfo/TransEff").gameObject;
            GameObject gameObject = base.mainPanel.transform.Find("GOTransGradeGrp").Find(name).gameObject;
            p.transform.position = gameObject.transform.position;
            int count = this.effects.Count;
            for (int i = 0; i < count; i++)
            {
                this.effects[i].Play();
            }
            // The pips are switched on only when the particle finishes, not now.
            base.StartCoroutine(this.TransParticleEndTimer(grade));
        }

        /// <summary>
        /// Sets the bar fill to owned count over the count needed for the next level. For example,
        /// 3 of 5 gives 0.6 and the label "3/5". Weapons missing from Weapon show "0/1" and an
        /// empty bar. Max-level weapons show a full bar with "count/ -".
        /// </summary>
        private void SetProcess()
        {
            Transform transform = base.mainPanel.transform.Find("ProcessGrp");
            UILabel component = transform.Find("Label").GetComponent<UILabel>();
            Transform transform2 = transform.Find("BgGrp").Find("Front");
            GameObject gameObject = transform.Find("UpIcon").gameObject;
            int num = 0;
            int count = 0;
            float num3;
            if (!Global.Manager.UI.Data.Weapon.ContainsKey(this.weaponIdx))
            {
                num3 = 0f;
                component.text = 0 + "/" + 1;
                gameObject.SetActive(false);
            }
            else if (Global.Manager.UI.Data.Weapon.items[this.weaponIdx].isMaxLv())
            {
                count = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Count;
                num3 = 1f;
                component.text = count + "/ -";
                gameObject.SetActive(false);
            }
            else
            {
                count = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Count;
                num = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].GetLevelUpItemCount();
                num3 = ((float) count) / ((float) num);
                component.text = count + "/" + num;
                // The up icon appears only when the count is strictly above the requirement; an
                // exact match keeps it hidden.
                if (count > num)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            // Fill is capped at 1, so 7 of 5 gives a full bar. 0/0 yields NaN, which is then
            // forced to 1. A zero requirement with a positive count gives infinity, which the cap
            // also catches.
            num3 = (num3 > 1f) ? 1f : num3;
            if (float.IsNaN(num3))
            {
                num3 = 1f;
            }
            transform2.transform.localScale = new Vector3(num3, 1f, 0f);
        }

        /// <summary>
        /// Ring colors come from GradeInfo for the table Grade. When the icon's atlas name differs
        /// from the table's Atlas_Name, it loads "Atlas/Common/Big &lt;Atlas_Name&gt;" from the
        /// pool, applies Upgrade_Icon_Size as scale, and picks the sprite "w" + Arm_Icon.
        /// </summary>
        private void SetWeaponIcon()
        {
            UISprite component;
            UISprite sprite2;
            UISprite sprite3;
            UILabel label;
            GameObject gameObject;
            Transform transform = base.mainPanel.transform.Find("InfoGrp").Find("WeaponInfo");
            Transform transform2 = transform.Find("Icon");
            component = transform2.GetComponent<UISprite>();
            Transform transform3 = transform.Find("EffectGrp").Find("Front");
            sprite2 = transform3.GetComponent<UISprite>();
            Transform transform4 = transform.Find("EffectGrp").Find("Back");
            sprite3 = transform4.GetComponent<UISprite>();
            label = transform.Find("LevelLabelGrp").Find("Label").GetComponent<UILabel>();
            gameObject = transform.Find("LBMax").gameObject;
            Table.Sheet.Arms.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.weaponIdx];
            Table.Sheet.Arms.Item item2 = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.weaponIdx];
            string str = "Big " + item2.Atlas_Name;
            if (component.atlas.name != item2.Atlas_Name)
            {
                UIAtlas atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + str);
                component.transform.localScale = new Vector3(item.Upgrade_Icon_Size, item.Upgrade_Icon_Size, 0f);
                component.atlas = atlas;
                component.spriteName = "w" + item2.Arm_Icon;
            }
            sprite2.color = Global.Manager.UI.Data.GradeInfo[item2.Grade].inCir;
            sprite3.color = Global.Manager.UI.Data.GradeInfo[item2.Grade].outCir;
            // At max level the LBMax marker replaces the level number.
            if (Global.Manager.UI.Data.Weapon.items[this.weaponIdx].isMaxLv())
            {
                transform.Find("LevelLabelGrp").gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
            else
            {
                transform.Find("LevelLabelGrp").gameObject.SetActive(true);
                gameObject.SetActive(false);
                label.text = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Level.ToString();
            }
        }

        /// <summary>
        /// Base.Grade is read first so every part of the redraw uses the same transcendence grade.
        /// When isTransEnd is true, the pips are left as they were; TransParticleEndTimer sets them
        /// after the effect plays. The success group is hidden here, so WeaponTransEnd must call
        /// SetTransBubble after this method.
        /// </summary>
        private void SetInfo(bool isTransEnd = false)
        {
            int weaponGrade = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Grade;
            this.SetTitle();
            this.SetDetailInfo(this.weaponIdx);
            this.SetWeaponIcon();
            this.SetBtn(weaponGrade);
            this.SetTransInfo();
            this.SetProcess();
            this.SetWeaponScore(this.weaponIdx);
            Global.Manager.UI.Panel.RefreshRankingScore();
            this.SetParticle();
            if (!isTransEnd)
            {
                this.SetWeaponTransIcon(weaponGrade);
            }
            this.nodes["GOTransSuccessGrp"].GameObject.SetActive(false);
        }

        /// <summary>
        /// The table Grade picks the title sprite "weapon_grade_0" + grade and one of the Grade1 to
        /// Grade5 labels. All five are hidden first so only the current one shows. The grade must
        /// be 1 to 5 for a matching GradeN node to exist.
        /// </summary>
        private void SetTitle()
        {
            int num = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.weaponIdx].Grade;
            Transform transform = base.mainPanel.transform.Find("Title");
            UISprite component = transform.Find("Icon").GetComponent<UISprite>();
            UILabel label = transform.Find("NameLabelGrp").Find("Label").GetComponent<UILabel>();
            component.spriteName = "weapon_grade_0" + num;
            label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.weaponIdx].Name;
            string str = "Grade" + num.ToString();
            for (int i = 1; i <= 5; i++)
            {
                transform.Find("GradeLabelGrp/Grade" + i.ToString()).gameObject.SetActive(false);
            }
            transform.Find("GradeLabelGrp/" + str).gameObject.SetActive(true);
        }

        /// <summary>
        /// Calling ResetToBeginning after PlayForward restarts the bubble tween from its start on
        /// every purchase. The finish callback hides the group again.
        /// </summary>
        private void SetTransBubble()
        {
            this.nodes["LBTransSuccess"].Label.text = Global.Manager.UI.Util.UIText("UI_TRANS_18");
            this.nodes["GOTransSuccessGrp"].GameObject.SetActive(true);
            UITweener component = this.nodes["SPriteSuccessBubble"].GameObject.GetComponent<UITweener>();
            component.enabled = true;
            component.PlayForward();
            component.ResetToBeginning();
            component.AddOnFinished(new EventDelegate.Callback(this.onFinishTransSuccessTween));
        }

        /// <summary>
        /// Checks each frame, after yielding, whether the watched particle's time has reached its
        /// main duration. At that point it shows TransGrade pips and ends.
        /// </summary>
        private IEnumerator TransParticleEndTimer(int TransGrade)
        {
            while (true)
            {
                yield return null;
                if (this.effects[this.effects.Count - 2].time >= this.effects[this.effects.Count - 2].main.duration)
                {
                    this.SetWeaponTransIcon(TransGrade);
                    yield break;
                }
            }
        }

        /// <summary>
        /// priceIndex is Base.Grade clamped to the last Price entry. For example, with 3 prices and
        /// Base.Grade 3 the index is 2. The whole bottom block hides only after a purchase that
        /// leaves Base.Grade at or beyond the Price count.
        /// </summary>
        private void SetTransInfo()
        {
            Transform transform = base.mainPanel.transform.Find("BottomGrp");
            UILabel label = transform.Find("LbTransEffDesc").GetComponent<UILabel>();
            UILabel label2 = transform.Find("LbTransLvEffDesc").GetComponent<UILabel>();
            Table.Sheet.Arms.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[this.weaponIdx];
            Table.Sheet.ArmsTranscendence.Item item2 = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArmsTranscendence.Items[item.Grade];
            string str = Global.Manager.UI.Util.UIText("UI_TRANS_19");
            int priceIndex = Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Grade;
            int num2 = item2.Price.Count;
            if (priceIndex >= num2)
            {
                priceIndex = num2 - 1;
            }
            if ((Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Grade >= num2) && this.isAfterTrans)
            {
                transform.Find("LbTransEffDesc").gameObject.SetActive(false);
                transform.Find("LbTransLvEffDesc").gameObject.SetActive(false);
                transform.Find("Common_Tip").gameObject.SetActive(false);
                transform.Find("BottomBg").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("LbTransEffDesc").gameObject.SetActive(true);
                transform.Find("LbTransLvEffDesc").gameObject.SetActive(true);
                transform.Find("Common_Tip").gameObject.SetActive(true);
                transform.Find("BottomBg").gameObject.SetActive(true);
                STAT_TARGET stat_target = (STAT_TARGET) item2.Target[priceIndex];
                STATS stats = (STATS) item2.Type[priceIndex];
                string str2 = Global.Manager.UI.Data.StatsName[stat_target][stats];
                str2 = Global.Manager.UI.Util.UIText(str2);
                float num3 = item2.Parameter[priceIndex];
                // Multiplier is the transCount value for (table Grade, next grade) plus 1. For
                // example, with Parameter 5 and a count of 2, the stat shown is 15.
                float num4 = Global.Manager.UI.Data.Weapon.transCount.GetCount(item.Grade, Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Grade + 1) + 1f;
                num3 *= num4;
                string text = Global.Manager.UI.Data.GradeInfo[item.Grade].text;
                text = Global.Manager.UI.Util.UIText(text);
                // UI_TRANS_19 is formatted with the grade name, the multiplier and the next
                // transcendence grade; " : stat name  value" is then appended.
                str = string.Format(str, text, num4, Global.Manager.UI.Data.Weapon.items[this.weaponIdx].Base.Grade + 1);
                string str4 = Global.Manager.UI.Data.GetStatsString(stat_target, stats, STATS_UNIT_TYPE.WEAPON, (BigInteger) num3, false);
                str = str + " : " + str2 + "  " + str4;
                label.text = str;
                Table.Sheet.ArmsLvUp.Item item3 = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArmsLvUp.Items[item.Grade];
                string str5 = Global.Manager.UI.Util.UIText("UI_TRANS_20");
                // Shows the level cap moving from Lv_Cap[priceIndex] to Lv_Cap[priceIndex + 1], so
                // Lv_Cap needs at least priceIndex + 2 entries.
                str5 = str5 + " : " + item3.Lv_Cap[priceIndex].ToString() + " > " + item3.Lv_Cap[priceIndex + 1];
                label2.text = str5;
            }
        }

        /// <summary>
        /// The score for the current level and Base.Grade is rounded up, so 123.2 shows as 124.
        /// </summary>
        private void SetWeaponScore(int weaponIdx)
        {
            int num = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Level;
            int num2 = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
            float num3 = Global.Manager.UI.Data._GetWeaponPointByWeaponIdx(weaponIdx, num, num2);
            Transform transform = base.mainPanel.transform.Find("SingleWeaponScoreGrp");
            transform.gameObject.SetActive(true);
            UILabel component = transform.Find("LBCount").GetComponent<UILabel>();
            num3 = Mathf.Ceil(num3);
            component.text = num3.ToString();
        }

        /// <summary>
        /// Grade 0 hides the pip group. Otherwise the first TransGrade of the three pips are on, so
        /// 2 lights SPTrans1 and SPTrans2; values above 3 light all three.
        /// </summary>
        private void SetWeaponTransIcon(int TransGrade)
        {
            Transform transform = base.mainPanel.transform.Find("GOTransGradeGrp");
            if (TransGrade == 0)
            {
                transform.gameObject.SetActive(false);
            }
            else
            {
                transform.gameObject.SetActive(true);
                List<GameObject> list = new List<GameObject>();
                list.Add(transform.Find("SPTrans1").gameObject);
                list.Add(transform.Find("SPTrans2").gameObject);
                list.Add(transform.Find("SPTrans3").gameObject);
                for (int i = 0; i < list.Count; i++)
                {
                    if (i < TransGrade)
                    {
                        list[i].SetActive(true);
                    }
                    else
                    {
                        list[i].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters. The weapon refresh and PlusTransCount come before SetInfo, so the redraw
        /// reads the updated weapon and the raised count that SetTransInfo multiplies by.
        /// isAfterTrans is set first so SetBtn hides the button. The bubble and particles follow
        /// SetInfo, which hides the success group and fills effects.
        /// </summary>
        private void WeaponTransEnd()
        {
            Global.Manager.UI.Panel.RefrashWeapon(this.weaponIdx);
            Global.Manager.UI.Data.Weapon.transCount.PlusTransCount(this.weaponIdx, 1);
            this.isAfterTrans = true;
            this.RefreshWeaponTransPanel();
            this.SetInfo(true);
            this.SetTransBubble();
            this.SetParticlePosAndPlay();
            // Ranking score is refreshed again, after SetInfo already did so, before the ranking
            // data is sent.
            Global.Manager.UI.Panel.RefreshRankingScore();
            Global.Manager.UI.Data.SendRankingData();
        }

        /// <summary>
        /// Bound to CloseBtn by SetBtn, which is why it takes the clicked GameObject even though it
        /// does not use it.
        /// </summary>
        private void ClosePanel(GameObject go)
        {
            base.EndPanel();
        }
    }
}
