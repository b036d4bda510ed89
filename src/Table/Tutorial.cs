/*
 * Groups tutorial rows by ID and tutorial scene rows by QuestID. Each has a Find that returns null
 * for an unknown key instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class TutorialInfo : List<Tutorial_New.Item>
        {
        }

        public class TutorialInfoList : Dictionary<int, TutorialInfo>
        {
            public TutorialInfoList(Data data)
            {
                foreach (var kvp in data.pTutorial_New.Items)
                {
                    if (!this.ContainsKey(kvp.Value.ID)) this[kvp.Value.ID] = new TutorialInfo();
                    this[kvp.Value.ID].Add(kvp.Value);
                }
            }

            /// <summary>
            /// Returns the first row stored for the ID. A group is never empty, because one is only
            /// created when a row is added to it.
            /// </summary>
            public Tutorial_New.Item Find(int ID)
            {
                if (!this.ContainsKey(ID)) { return null; }
                var info = this[ID];
                return info[0];
            }
        }

        public class TutorialSceneInfo : List<Tutorial_Scene.Item>
        {
        }

        public class TutorialSceneList : Dictionary<int, TutorialSceneInfo>
        {
            public TutorialSceneList(Data data)
            {
                foreach (var kvp in data.pTutorial_Scene.Items)
                {
                    if (!this.ContainsKey(kvp.Value.QuestID)) this[kvp.Value.QuestID] = new TutorialSceneInfo();
                    this[kvp.Value.QuestID].Add(kvp.Value);
                }
            }

            /// <summary>
            /// Matches each row's Name field against SceneID and returns the first match, or null.
            /// </summary>
            public Tutorial_Scene.Item Find(int QuestID, int SceneID)
            {
                if (!this.ContainsKey(QuestID)) { return null; }
                var info = this[QuestID];
                for (int i = 0; i < info.Count; ++i)
                {
                    if (info[i].Name == SceneID)
                    {
                        return info[i];
                    }
                }
                return null;
            }
        }
    }
}
