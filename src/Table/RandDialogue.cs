/*
 * Collects the DialogueID of every random dialogue row into a list, keeping duplicates and sheet
 * enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
    namespace Ganerate
    {
        public class RandDialogue : List<int>
        {
            public RandDialogue(Data data)
            {
                foreach(KeyValuePair<int, Table.Sheet.RandDialogue.Item> kvp in data.pRandDialogue.Items)
                {
                    this.Add(kvp.Value.DialogueID);
                }
            }
        }
    }
}
