/*
 * Groups share rows by Type so each kind's rows come from one lookup. The enumerator is walked by
 * hand and disposed after the loop.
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
        public class FacebookShareMap : Dictionary<int, List<FacebookShare.Item>>
        {
            public FacebookShareMap(Data data)
            {
                var enumer = data.pFacebookShare.Items.GetEnumerator();
                while (enumer.MoveNext())
                {
                    var i = enumer.Current.Value;
                    if (!this.ContainsKey(i.Type)) this[i.Type] = new List<FacebookShare.Item>();
                    this[i.Type].Add(i);
                }
                enumer.Dispose();
            }
        }
    }
}
