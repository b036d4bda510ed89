/*
 * Loads box display rows, keyed by the idx column, from newline-separated, comma-split text.
 * Columns 11 to 14 hold Base64-encoded JSON lists that the Item constructor decodes up front, in
 * column order, into four wrapper objects. All other columns stay raw strings and are converted on
 * each read, with text columns going through Base64 and UTF-8. A row needs at least 15 columns to
 * construct, and the remaining columns up to index 29 are needed only when their properties are
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class ArmsBoxDesc
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public ArmsBoxDesc(string body)
        {
            var rows = body.Split('\n');
            foreach(var row in rows)
            {
                var item = new Item(row);
                // Assigning through the indexer instead of calling Add lets a repeated idx
                // overwrite the earlier row rather than throw.
                items[item.Key] = item;
            }
        }
        public Dictionary<int, Item> Items => items;
        [System.SerializableAttribute]
        public class Item
        {
            protected string[] _items;
            public object Tag = null;
            /// <summary>
            /// The four wrappers are readonly and set only in the constructor, so each Item always
            /// exposes the same list objects, although the contents of those lists can still be
            /// edited.
            /// </summary>
            protected readonly CItemAtlas m_ItemAtlas;
            protected readonly CItemIcon m_ItemIcon;
            protected readonly CItemDesc1 m_ItemDesc1;
            protected readonly CItemDesc2 m_ItemDesc2;
            public Item(string row)
            {
                _items = row.Split(',');
                // Each JSON column goes through the same steps: strip NUL characters,
                // Base64-decode, read the bytes as UTF-8, then deserialize into its wrapper.
                var str1 = _items[11].Replace("\0", string.Empty);
                var byteStr1 = Convert.FromBase64String(str1);
                var decodebase64_11 = System.Text.Encoding.UTF8.GetString(byteStr1);
                // JsonUtility needs an object at the JSON root, hence the wrapper types whose
                // single obj field carries the list.
                m_ItemAtlas = JsonUtility.FromJson<CItemAtlas>(decodebase64_11);
                var str2 = _items[12].Replace("\0", string.Empty);
                var byteStr2 = Convert.FromBase64String(str2);
                var decodebase64_12 = System.Text.Encoding.UTF8.GetString(byteStr2);
                m_ItemIcon = JsonUtility.FromJson<CItemIcon>(decodebase64_12);
                var str3 = _items[13].Replace("\0", string.Empty);
                var byteStr3 = Convert.FromBase64String(str3);
                var decodebase64_13 = System.Text.Encoding.UTF8.GetString(byteStr3);
                m_ItemDesc1 = JsonUtility.FromJson<CItemDesc1>(decodebase64_13);
                var str4 = _items[14].Replace("\0", string.Empty);
                var byteStr4 = Convert.FromBase64String(str4);
                var decodebase64_14 = System.Text.Encoding.UTF8.GetString(byteStr4);
                m_ItemDesc2 = JsonUtility.FromJson<CItemDesc2>(decodebase64_14);
            }
            public int Key => idx;
            public int idx => Convert.ToInt32(_items[0]);
            public int BoxID => Convert.ToInt32(_items[1]);
            public int BoxLv => Convert.ToInt32(_items[2]);
            public int BoxLvBonus => Convert.ToInt32(_items[3]);
            /// <summary>
            /// Decoded again on every access, so a caller that reads Name in a loop pays the Base64
            /// and UTF-8 cost each time.
            /// </summary>
            public string Name => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
            public int DisplaySequence => Convert.ToInt32(_items[5]);
            public string OpenDisplayType => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[6]));
            public string DisplayType => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[7]));
            public int OpenEffect => Convert.ToInt32(_items[8]);
            public int Multi_Open => Convert.ToInt32(_items[9]);
            public string Total => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[10]));
            /// <summary>
            /// Each of the four list properties returns the list from its own column, and nothing
            /// in this class ties their lengths together.
            /// </summary>
            public List<string> ItemAtlas => m_ItemAtlas.obj;
            public List<string> ItemIcon => m_ItemIcon.obj;
            public List<string> ItemDesc1 => m_ItemDesc1.obj;
            public List<string> ItemDesc2 => m_ItemDesc2.obj;
            public string Icon_Atlas => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[15]));
            public string Icon_Sprite => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[16]));
            public string Open_Icon_Sprite => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[17]));
            public string Close_Icon_Sprite => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[18]));
            public string Small_Icon_Sprite => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[19]));
            public string Small_Open_Icon_Sprite => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[20]));
            /// <summary>
            /// Returned as decoded text. Any position or color format in these columns is
            /// interpreted by the caller, not here.
            /// </summary>
            public string Icon_Sprite_position => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[21]));
            public string IconBackBgColor => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[22]));
            public string IconInBgColor => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[23]));
            public string FocusEffectColor => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[24]));
            public string CircleEffectColor => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[25]));
            public string InfoColor => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[26]));
            public string IconSpriteName => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[27]));
            public string UnitDescription => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[28]));
            public string AmountDescription => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[29]));
            /// <summary>
            /// The four wrapper types have the same shape but are separate types, so each JSON
            /// column deserializes into its own type.
            /// </summary>
            public class CItemAtlas
            {
                public List<string> obj;
            }
            public class CItemIcon
            {
                public List<string> obj;
            }
            public class CItemDesc1
            {
                public List<string> obj;
            }
            public class CItemDesc2
            {
                public List<string> obj;
            }
        }
    }
}
