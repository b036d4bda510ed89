/// <summary>
/// Panel that creates its WeaponShop from weaponShopGrp on the first Init only, then on every Init
/// activates it and calls its Init.
/// </summary>
public class ShopInfoPanel : TSBasePanel
{
    public UnityEngine.GameObject weaponShopGrp;
    WeaponShop weaponShop;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        if (this.weaponShop == null)
        {
            this.weaponShop = new WeaponShop(weaponShopGrp);
        }
        WeaponShop();
    }

    void WeaponShop()
    {
        this.weaponShop.OnActive();
        this.weaponShop.Init();
    }
}
