/*
 * Keeps Unity objects grouped by name so they can be stored and taken back out later. AddPool adds
 * an object to the end of its name's list. GetPoolObject removes and returns the first object
 * under a name, or null. ClearPool destroys every stored object and then empties the dictionary.
 */
namespace Core.Manager {
    using System.Collections.Generic;
    using UnityEngine;

    public class ResourcePoolManager
    {
        #region MEMBER VARIABLES

        /// <summary>
        /// ResourcePoolManager 의 public dictionary 변수 입니다.
        /// </summary>
        public Dictionary<string, List<Object>> PoolDic = new Dictionary<string, List<Object>>();

        #endregion
        #region PUBLIC METHODS
        /// <summary>
        /// 옮겨 담기
        /// </summary>
        public virtual void AddPool(Object obj)
        {

            if (PoolDic.ContainsKey(obj.name) == false)
            {
                // A name's list is created on its first use, so objects that share a name share
                // one list.
                PoolDic.Add(obj.name, new List<Object>());
            }

            PoolDic[obj.name].Add(obj);
        }

        /// <summary>
        /// 오브젝트 찾기
        /// </summary>
        public virtual Object GetPoolObject(string ObjName)
        {
            if (!PoolDic.ContainsKey(ObjName))
            {
                return null;
            }

            if (PoolDic[ObjName].Count <= 0)
            {
                return null;
            }

            // Taking index 0 returns objects in the order they were added: after adding A then B
            // under the same name, A comes back first.
            var o = PoolDic[ObjName][0];
            PoolDic[ObjName].RemoveAt(0);
            return o;
        }

        /// <summary>
        /// 난장판 지우기
        /// </summary>
        public virtual void ClearPool()
        {
            foreach (var i in PoolDic.Keys)
            {
                for (var j = 0; j < PoolDic[i].Count; j++)
                {
                    Object.Destroy(PoolDic[i][j]);
                }
            }

            // The keys are cleared only after the loop ends, because changing the dictionary while
            // iterating its Keys would throw.
            PoolDic.Clear();
        }

        #endregion
    }
}
