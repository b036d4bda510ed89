/*
 * Unit containers for a game scene. NewCtrlList holds the same NewGameUnit objects in three places
 * at once: its own base list, a flat units list and a map of lists by unit group. AddUnit and
 * DelUnit change all three together so they stay in step; adding a unit already held throws, as
 * does removing one that is not held. Lookups scan units in order and return the first match or
 * null.
 */
namespace App.Game
{
    public class NewUnitMap : System.Collections.Generic.Dictionary<App.Enum.UNIT_GROUP, NewUnitList>
    {
    }

    public class NewUnitList : System.Collections.Generic.List<Unit.NewGameUnit>
    {
        public int EnableCount = 0;
    }

    public class NewCtrlList : System.Collections.Generic.List<Unit.BaseCtrl>
    {
        /// <summary>
        /// Group lists are created on first use and stay in the map after they empty.
        /// </summary>
        protected NewUnitMap map = new NewUnitMap();
        protected NewUnitList units = new NewUnitList();

        public NewUnitMap Map
        {
            get { return map; }
        }

        public NewUnitList Units
        {
            get { return units; }
        }

        /// <summary>
        /// Throws before any list changes if the unit is already held, either in the flat list or
        /// in its group list.
        /// </summary>
        public void AddUnit(Unit.NewGameUnit unit)
        {
            if (units.IndexOf(unit) >= 0)
            {
                throw new System.Exception(string.Format("__already_existed_unit. uuid:{0}", unit.Data.UUID));
            }
            if (!map.ContainsKey(unit.Data.Group))
            {
                map[unit.Data.Group] = new NewUnitList();
            }
            NewUnitList list = map[unit.Data.Group];
            if (list.IndexOf(unit) >= 0)
            {
                throw new System.Exception(string.Format("__already_existed_unit_in_map. uuid:{0}", unit.Data.UUID));
            }
            list.Add(unit);
            units.Add(unit);
            base.Add(unit);
        }

        /// <summary>
        /// A null unit is ignored and a unit that is not held throws. The group list is found
        /// through unit.Data.Group, so the unit must still report the group it was added under.
        /// </summary>
        public void DelUnit(Unit.NewGameUnit unit)
        {
            if (unit == null)
            {
                return;
            }
            if (units.IndexOf(unit) < 0)
            {
                throw new System.Exception(string.Format("__not_existed_unit. uuid:{0}", unit.Data.UUID));
            }
            NewUnitList list = map[unit.Data.Group];
            if (list.IndexOf(unit) < 0)
            {
                throw new System.Exception(string.Format("__not_existed_unit_in_map. uuid:{0}", unit.Data.UUID));
            }
            list.Remove(unit);
            units.Remove(unit);
            base.Remove(unit);
        }

        /// <summary>
        /// Returns the first PC_UNIT whose Desc.ID equals idx, or null.
        /// </summary>
        public Unit.BaseCtrl GetPC(int idx)
        {
            for (int i = 0, e = units.Count; i < e; ++i)
            {
                if (units[i].GENERIC != App.Enum.UNIT_GENERIC.PC_UNIT)
                {
                    continue;
                }
                if (units[i].Data.Desc.ID != idx)
                {
                    continue;
                }
                return units[i];
            }
            return null;
        }

        /// <summary>
        /// Runs the same scan, limited to SUMMON_UNIT units in the given group.
        /// </summary>
        public Unit.BaseCtrl GetSummonUnit(int idx, App.Enum.UNIT_GROUP group)
        {
            for (int i = 0, e = units.Count; i < e; ++i)
            {
                if (units[i].Data.Group != group)
                {
                    continue;
                }
                if (units[i].GENERIC != App.Enum.UNIT_GENERIC.SUMMON_UNIT)
                {
                    continue;
                }
                if (units[i].Data.Desc.ID != idx)
                {
                    continue;
                }
                return units[i];
            }
            return null;
        }
    }

    public class CtrlList : System.Collections.Generic.List<App.Unit.BaseCtrl>
    {
    }
}
