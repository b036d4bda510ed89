/*
 * Fills the transcendence-effect view: for each of five grade groups under the given object it
 * writes the grade's name, the summed transcendence count over three levels, and one line for each
 * level whose count is above zero. Counts come from Global.Manager.UI.Data.Weapon.transCount. Stat
 * kinds and per-count parameters come from the grade's pArmsTranscendence row, and the
 * owned-weapon total comes from the user's weapon inventory. Init can be called again to rebuild
 * the text, since every label is overwritten rather than appended.
 */
using UnityEngine;
using App.Net;
using App.UI;
using App.Enum;
using static Global;
using Table;
using Core;
using Core.BigInt;

namespace WeaponTrans
{
    public class WeaponTransEffect
    {
        private GameObject Parent = null;

        public WeaponTransEffect()
        {

        }
        /// <summary>
        /// Parent keeps only the first object ever passed. Later calls still rebuild the children
        /// of the object they receive but leave Parent unchanged.
        /// </summary>
        public void Init(GameObject go)
        {
            if (null == Parent)
            {
                Parent = go;
            }

            SetTransEffectItem(go.transform.Find("1GradeGrp").gameObject, 1);
            SetTransEffectItem(go.transform.Find("2GradeGrp").gameObject, 2);
            SetTransEffectItem(go.transform.Find("3GradeGrp").gameObject, 3);
            SetTransEffectItem(go.transform.Find("4GradeGrp").gameObject, 4);
            SetTransEffectItem(go.transform.Find("5GradeGrp").gameObject, 5);
        }

        private void SetTransEffectItem(GameObject go, int grade)
        {
            UILabel LabelGradeName = go.transform.Find("LbGradeName").GetComponent<UILabel>();
            UILabel LabelNum = go.transform.Find("LbTransNum").GetComponent<UILabel>();
            UILabel LabelEffectDesc = go.transform.Find("LbTransEffectDesc").GetComponent<UILabel>();

            string strGradeName = Global.Manager.UI.Data.GradeInfo[grade].text + "_02";
            LabelGradeName.text = Global.Manager.UI.Util.UIText(strGradeName);

            // num counts the owned weapons whose table grade equals this grade. It appears in
            // every level line as the third format argument.
            int num = 0;
            var items = Global.Data.User.WeaponInven.GetEnumerator();
            while (items.MoveNext())
            {
                var icon = items.Current.Value;
                var row = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[icon.Idx];
                if (row.Grade == (int)grade)
                {
                    num++;
                }
            }

            string effdesc = string.Empty;

            int totalNum = 0;
            // Level i + 1 is read for i = 0..2, and the same index selects Target, Type and
            // Parameter in the grade's row. Zero or negative counts still add to totalNum but
            // produce no line.
            for (int i = 0; i < 3; i++)
            {
                int transNum = Global.Manager.UI.Data.Weapon.transCount.GetCount(grade, (int)(i + 1));
                totalNum += transNum;
                if (transNum <= 0)
                {
                    continue;
                }
                string kind = Global.Manager.UI.Util.UIText("UI_TRANS_21");
                var row = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArmsTranscendence.Items[grade];
                STAT_TARGET target = (STAT_TARGET)row.Target[i];
                STATS kindtype = (STATS)row.Type[i];
                string strKind = Global.Manager.UI.Data.StatsName[target][kindtype];
                strKind = Global.Manager.UI.Util.UIText(strKind);

                // The bonus grows linearly with the count: a Parameter of 2.5 with transNum 4
                // gives 10.
                float valueEff = (float)row.Parameter[i] * transNum;
                string str_value_eff = Global.Manager.UI.Data.GetStatsString(target, kindtype, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)valueEff, false);

                kind = string.Format(kind, (i + 1), transNum, num);
                effdesc += kind + " : " + strKind + "  " + str_value_eff + "\n";
            }

            LabelNum.text = " : " + totalNum;
            LabelEffectDesc.text = effdesc;
        }
    }   
}
