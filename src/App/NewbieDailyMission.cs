/*
 * Merges server mission states into the user's newbie mission list: known steps take the new
 * state, unknown ones are added only when completed and present in the table, and any completion
 * triggers one OnNewbieMission notification.
 */
using App.Net;
using Core.Utils;
using Table;

namespace App {
	public class NewbieDailyMission {
		public NewbieDailyMission() {
		}

		public static void OnEvent(StringMap<int> newbiemission) {
			try {
				// Updates are ignored until user data has loaded.
				if (newbiemission == null || !Global.Data.User.IsLoaded) {
					return;
				}

				System.Collections.Generic.Dictionary<string, int>.Enumerator enumerator = newbiemission.GetEnumerator();
				bool flag = false;
				while (enumerator.MoveNext()) {
					System.Collections.Generic.KeyValuePair<string, int> current = enumerator.Current;
					// Keys arrive as numeric strings; a non-numeric key throws and is logged by
					// the catch.
					int key = System.Convert.ToInt32(current.Key);
					NewbieMissionStep newbieMissionStep = null;
					if (Global.Data.User.NewbieMissionStepList.ContainsKey(key)) {
						newbieMissionStep = Global.Data.User.NewbieMissionStepList[key];
						newbieMissionStep.state = current.Value;
						if (current.Value == (int)Protocol.QUEST_STATE.COMPLITED) {
							flag = true;
							continue;
						}
					} else {
						// Unknown keys found in the table are stored only once completed; other
						// states are dropped.
						if (Singleton<Table.Manager>.Inst.Data.pNewbieDailyMission.Items.ContainsKey(key)) {
							if (current.Value == (int)Protocol.QUEST_STATE.COMPLITED) {
								newbieMissionStep = new NewbieMissionStep();
								newbieMissionStep.index = key;
								newbieMissionStep.day = Singleton<Table.Manager>.Inst.Data.pNewbieDailyMission.Items[key].Day;
								newbieMissionStep.value = Singleton<Table.Manager>.Inst.Data.pNewbieDailyMission.Items[key].TypeValue;
								newbieMissionStep.state = current.Value;
								Global.Data.User.NewbieMissionStepList[newbieMissionStep.index] = newbieMissionStep;
								flag = true;
							}
						} else {
							// A key in neither the list nor the table ends processing at once, so
							// later keys and the notification are skipped.
							return;
						}
					}
				}
				enumerator.Dispose();
				if (flag) {
					Global.Data.User.OnNewbieMission();
				}
			} catch (System.Exception ex) {
				AppLogger.OnException(ex, false);
			}
		}
	}
}
