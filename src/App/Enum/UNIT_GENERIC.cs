namespace App.Enum
{
    /// <summary> 유닛 상속 종류 :  UnitCtrlBase 에서 사용하는 Enum </summary>
    public enum UNIT_GENERIC
    {
        /// <summary>
        /// Values are grouped by hundreds: 1xx derive from GameUnitCtrlBase, 2xx from
        /// SubUnitCtrlBase, and 301 sits in its own band.
        /// </summary>
        NONE = 0,
        BASE_CTRL = 1,          // signaMgr에 등록되는 Ctrl Base

        // 아래의 것은 서로 상호 상속하지 않는다.

        GAME_UNIT = 100,        // GameUnitCtrlBase를 상속받는 GameCtrl들
        PC_UNIT = 101,          // GameUnitCtrlBase를 상속받는 BattlePcCtrl(히어로처럼 소환/전투에 참여)
        NPC_UNIT = 102,         // GameUnitCtrlBase를 상속받는 BattleMobCtrl(히어로 소환몹에 도전하는 몹)
        SUMMON_UNIT = 103,      // GameUnitCtrlBase를 상속받는 BattleSummonCtrl(히어로가 소환한 몹, 스탯고정)
        HELP_UNIT = 104,        // GameUnitCtrlBase를 상속받는 BattleHelpCtrl(히어로를 도와주는 NPC)

        SUB_UNIT = 200,         // SubUnitCtrlBase 를 상속받는 SubCtrl들
        PROJECTILE = 201,		// SubUnitCtrlBase를 상속받는 ProjectileCtrl(캐릭터가 소환한 데미지 내는 유닛)

        MIMIC = 301         // 상속관계는 Generic200을 유지해야 한다. MimicEventManager의 로직이 Projectile과 Help에 대해서만 동작하기 때문이다.
    }
}
