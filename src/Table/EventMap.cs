/*
 * Holds attendance and sudden event rows under their sheet keys. AttendanceInfoList adds two
 * lookups that scan every row: one by event and step, and one for an event's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class AttendanceInfoList : Dictionary<int, Table.Sheet.Attendance.Item>
        {
            public AttendanceInfoList(Data data) 
            {
                foreach (var kvp in data.pAttendance.Items)
                {
                    if (!this.ContainsKey(kvp.Value.ID)) this.Add(kvp.Key, kvp.Value);
                }
            }

            /// <summary>
            /// Returns the first row matching both EventID and Step, or null. The cost is linear in
            /// the number of rows.
            /// </summary>
            public Table.Sheet.Attendance.Item Find(int eventID, int step)
            {
                foreach (var kvp in this)
                {
                    if(kvp.Value.EventID == eventID && kvp.Value.Step == step)
                    {
                        return this[kvp.Key];
                    }
                }

                return null;
            }

            /// <summary>
            /// Gives the Type of the first row with the event ID, defaulting to the attendance
            /// event type when no row matches.
            /// </summary>
            public int Find_type(int evid)
            {
                foreach (var kvp in this)
                {
                    if (kvp.Value.EventID == evid)
                    {
                        return this[kvp.Key].Type;
                    }
                }
                return (int)App.Enum.EventType.ATTENDANCE;
            }
        }

        public class SuddenEventList : Dictionary<int, Table.Sheet.SuddenEvent.Item>
        {
            public SuddenEventList(Data data)
            {
                foreach (var kvp in data.pSuddenEvent.Items)
                {
                    // Rows keep their sheet key, not Index, as the dictionary key.
                    if (!this.ContainsKey(kvp.Value.Index)) this.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }
}
