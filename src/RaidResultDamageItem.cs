/// <summary>
/// Shows one character's line in the raid damage ranking. Init builds the child node map once,
/// stores the values, then fills the character icon and name, a rank title, the damage label and a
/// bar showing that character's share of total damage.
/// </summary>
public class RaidResultDamageItem : UnityEngine.MonoBehaviour
{
    //< Field
    System.Collections.Generic.Dictionary<string,App.UI.UnityNode> nodes;

    int charIdx;

    #pragma warning disable 0219
    int rank;
    Core.BigInt.BigInteger charDamage;
    Core.BigInt.BigInteger totalDamage;   
    #pragma warning restore 0219


    #region Init Method

    public void Init(int charIdx, int rank, Core.BigInt.BigInteger charDamage, Core.BigInt.BigInteger totalDamage)
    {
        if ( null == nodes )
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

        this.charIdx = charIdx;
        this.rank = rank;
        this.charDamage = charDamage;
        this.totalDamage = totalDamage;

        SetCharInfo();
        SetRank();
        SetDamage();
    }

    void SetCharInfo()
    {
        // A new icon wrapper is made for the slot node on each call and initialised with the
        // character index.
        CharIconItem iconItem = new CharIconItem(nodes["GORaidPartyItem"].GameObject);
        iconItem.Init(charIdx);

        nodes["LBCharName"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter.Items[charIdx].Name;
    }

    void SetRank()
    {
        string strRank = string.Empty;
        // Ranks 1 to 3 each have their own text key; any other rank leaves the label empty.
        switch ( rank )
        {
            case 1:
                strRank = Global.Manager.UI.Util.UIText("UI_RAID_21");
                break;
            case 2:
                strRank = Global.Manager.UI.Util.UIText("UI_RAID_22");
                break;
            case 3:
                strRank = Global.Manager.UI.Util.UIText("UI_RAID_23");
                break;
        }

        nodes["LBRank"].Label.text = strRank;
    }

    void SetDamage()
    {
        nodes["LBDealNum"].Label.text = charDamage.ToDisplay();

        // Both big integers are turned into doubles through their invariant-culture text so the
        // share can be computed. For example, 250 out of 1000 puts the slider at 0.25.
        double dDamage = System.Convert.ToDouble(charDamage.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        double dTotalDamage = System.Convert.ToDouble(totalDamage.ToString(), System.Globalization.CultureInfo.InvariantCulture);

        double dVal = dDamage / dTotalDamage;
        UISlider uiSlider = nodes["GOSlider"].GameObject.GetComponent<UISlider>();
        uiSlider.value = (float)dVal;
    }

    #endregion
}
