/*
 * Connects the UI panel to game data and battle events by holding one Panel, Data and Util and
 * wiring panel methods as handlers. SetMode subscribes panel callbacks to the user and guild
 * events on Global.Data, and SetBattleEvt does the same for the current battle mode in
 * Global.Manager.Battle.Now. Each method first removes the handlers it stored on its previous
 * call, then builds new delegates and subscribes them. Calling either method repeatedly therefore
 * leaves one handler per event rather than stacking copies.
 */
namespace App.Manager
{
	/// <summary>
	/// Owns the UI helper objects and the delegate instances it has handed to data and battle
	/// events, so it can remove them again later.
	/// </summary>
	public class UI
	{
        /// <summary>
        /// 패널.
        /// </summary>
        protected App.UI.Panel panel;

        /// <summary>
        /// 유틸.
        /// </summary>
        protected App.UI.Util util;

        /// <summary>
        /// 데이터.
        /// </summary>
        protected App.UI.Data data;

        /// <summary>
        /// These user-event delegates are the exact instances SetMode last subscribed, and
        /// SetMode's next call removes them before it subscribes new ones.
        /// </summary>
        public App.Data.User.LevelUpDelegate LevelUp;
        public App.Data.User.GradeUpDelegate GradeUp;
        public App.Data.User.AssetDelegate AssetEvt;
        public App.Data.User.AddUnitDeletatee UnitAddEvt;
        public App.Data.User.AddWeaponDeletatee AddWeapon;
        public App.Data.User.AddBoxDelegatee AddBoxEvt;
        public App.Data.User.InboxDelegate AddInboxEvt;
        public App.Data.User.AchienementDelegatee AchiEvt;
        public App.Data.User.NewbieMissionDelegatee NewbieMissionEvt;

        /// <summary>
        /// Guild delegates, kept for the same subscribe-then-remove cycle in SetMode.
        /// </summary>
        public App.Data.Guild.OnChatRecvDelegatee GuildChtEvt;
        public App.Data.Guild.OnUpdateDataDelegatee GuildDataUpateEvt;
        public App.Data.Guild.OnMemNotifyDelegatee GuildMemNotifyEvt;

        //받아오는곳에서의 상수. 지역 변수로 놓으면 안됨.
        public App.Game.GameMode.SystemPopupDelegate SystemPopupEvt;
        /// <summary>
        /// Battle-event delegates kept by SetBattleEvt so a later call can remove the previous
        /// subscription.
        /// </summary>
        public App.Game.GameMode.LoadDelegate StageLoadEvt;
        public App.Game.GameMode.ClearDelegate StageClearEvt;
        public App.Game.GameMode.EndDelegate StageEndEvt;
        public App.Game.GameMode.OffRewardDelegate OffRewardEvt;
        public App.Game.GameMode.PcDeadDelegatee PcDeadEvt;
        public App.Game.GameMode.PcSkillDelegatee PcSkillEvt;
        public App.Game.GameMode.PCBattleEnterDelegate PcBattleEnterEvt;
        /// <summary>
        /// Creates the panel, data and util objects once; the getters below return these same
        /// instances, and SetMode and SetBattleEvt bind handlers to this panel.
        /// </summary>
        public UI()
        {
            panel = new App.UI.Panel();
            data = new App.UI.Data();
            util = new App.UI.Util();
        }

        public App.UI.Panel Panel
        {
            get
            {
                return panel;
            }
        }

        public App.UI.Util Util
        {
            get
            {
                return util;
            }
        }

        public App.UI.Data Data
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Rebinds all user and guild events to the current panel. Call it whenever the handlers
        /// must be refreshed; on the first call the stored delegates are still null.
        /// </summary>
        public void SetMode()
        {
            if (panel != null)
            {
                // The removal uses the fields from the previous call, so it must come before those
                // fields are reassigned below.
                Global.Data.User.LevelUpEvt -= LevelUp;
                Global.Data.User.GradeUpEvt -= GradeUp;
                Global.Data.User.AssetEvt -= AssetEvt;
                Global.Data.User.AddUnitEvt -= UnitAddEvt;
                Global.Data.User.AddWeaponEvt -= AddWeapon;
                Global.Data.User.AddAchiEvt -= AchiEvt;
                Global.Data.User.AddBoxEvt -= AddBoxEvt;
                Global.Data.User.InboxEvt -= AddInboxEvt;
                Global.Data.User.AddNewbieMissionEvt  -=NewbieMissionEvt;
              
                Global.Data.Guild.ChatRecvEvt -= GuildChtEvt;
                Global.Data.Guild.UpdateDataEvt -= GuildDataUpateEvt;
                Global.Data.Guild.MemNotifyEvt -= GuildMemNotifyEvt;
            }
                // New delegates are built from the panel's methods and stored in the fields, which
                // are then used both for subscribing now and for removal on the next call.
                AssetEvt = new App.Data.User.AssetDelegate (panel.AssetEvt);
                LevelUp = new App.Data.User.LevelUpDelegate(panel.PCLevelUpEvt);
                GradeUp = new App.Data.User.GradeUpDelegate(panel.PCGradeUpEvent);
                UnitAddEvt = new App.Data.User.AddUnitDeletatee(panel.PCUpdate);
                AddWeapon = new App.Data.User.AddWeaponDeletatee(panel.AddWeapon);
                AddBoxEvt = new App.Data.User.AddBoxDelegatee(panel.SetBattleBoxIcon);
                AchiEvt = new App.Data.User.AchienementDelegatee(panel.AchiEvt);
                AddInboxEvt = new App.Data.User.InboxDelegate(panel.InboxEvt);
                NewbieMissionEvt = new App.Data.User.NewbieMissionDelegatee(panel.NewbieMissionEvt);

                GuildChtEvt = new App.Data.Guild.OnChatRecvDelegatee(panel.GuildChatEvt);
                GuildDataUpateEvt = new App.Data.Guild.OnUpdateDataDelegatee(panel.GuildDataUpdateEvt);
                // Uses the Panel property, which returns the same object as the panel field.
                GuildMemNotifyEvt = new App.Data.Guild.OnMemNotifyDelegatee(Panel.GuildInOutEvt);

                // Subscribes after the removals above, so each event ends up with a single handler
                // from this object.
                Global.Data.User.LevelUpEvt += LevelUp;
                Global.Data.User.GradeUpEvt += GradeUp;
                Global.Data.User.AssetEvt += AssetEvt;
                Global.Data.User.AddUnitEvt += UnitAddEvt;
                Global.Data.User.AddWeaponEvt += AddWeapon;
                Global.Data.User.AddBoxEvt += AddBoxEvt;
                Global.Data.User.AddAchiEvt += AchiEvt;
                Global.Data.User.InboxEvt += AddInboxEvt;
                Global.Data.User.AddNewbieMissionEvt += NewbieMissionEvt;
                Global.Data.Guild.ChatRecvEvt += GuildChtEvt;
                Global.Data.Guild.UpdateDataEvt += GuildDataUpateEvt;
                Global.Data.Guild.MemNotifyEvt += GuildMemNotifyEvt;
                


        }

        /// <summary>
        /// Binds battle callbacks to whatever object Global.Manager.Battle.Now refers to at call
        /// time, so Now must already be set before this is called.
        /// </summary>
        public void SetBattleEvt()
        {
            if (panel != null)
            {
                // Removes the delegates stored by the previous call from the current Now, before
                // the fields are replaced.
                Global.Manager.Battle.Now.ClearEvent -= StageClearEvt;
                Global.Manager.Battle.Now.EndEvent -= StageEndEvt;
                Global.Manager.Battle.Now.OffRewardEvent -= OffRewardEvt;
                Global.Manager.Battle.Now.LoadEvent -= StageLoadEvt;
                Global.Manager.Battle.Now.PcDeadEvent -= PcDeadEvt;
                Global.Manager.Battle.Now.PcSkill -= PcSkillEvt;
                Global.Manager.Battle.Now.SystemPopup -= SystemPopupEvt;
                Global.Manager.Battle.Now.PcBattleEnter -= PcBattleEnterEvt;
            }
            // Each battle event is mapped to a panel method, for example the offline reward event
            // is mapped to OpenOfflineReward.
            StageClearEvt = new App.Game.GameMode.ClearDelegate(panel.StageClearEvt);
            StageEndEvt = new App.Game.GameMode.EndDelegate(panel.StageEndEvt);
            OffRewardEvt = new App.Game.GameMode.OffRewardDelegate(panel.OpenOfflineReward);
            StageLoadEvt = new App.Game.GameMode.LoadDelegate(panel.StageLoadEvt);
            PcDeadEvt = new App.Game.GameMode.PcDeadDelegatee(panel.DeadPcEvt);
            PcSkillEvt = new App.Game.GameMode.PcSkillDelegatee(panel.SkillEvt);
            SystemPopupEvt = new App.Game.GameMode.SystemPopupDelegate(panel.SystemPopupEvt);
            PcBattleEnterEvt = new App.Game.GameMode.PCBattleEnterDelegate(panel.BattleEnterPcEvt);

            // Subscribes the fresh delegates; the subscription order differs from the removal
            // order, but each event is handled independently.
            Global.Manager.Battle.Now.LoadEvent += StageLoadEvt;
            Global.Manager.Battle.Now.ClearEvent += StageClearEvt;
            Global.Manager.Battle.Now.EndEvent += StageEndEvt;
            Global.Manager.Battle.Now.OffRewardEvent += OffRewardEvt;
            Global.Manager.Battle.Now.PcDeadEvent += PcDeadEvt;
            Global.Manager.Battle.Now.PcSkill += PcSkillEvt;
            Global.Manager.Battle.Now.SystemPopup += SystemPopupEvt;
            Global.Manager.Battle.Now.PcBattleEnter += PcBattleEnterEvt;
        }
    }

}//manager
