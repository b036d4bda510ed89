/*
 * Preloads prefabs into hidden pools through coroutines stepped by a caller. LoadMap loads the
 * first block of each of six map styles, and LoadDefaultChar and LoadDefaultNPC load player and
 * base NPC characters and set the flags that IsComplate checks. LoadNPC loads an extra NPC set
 * chosen by map index. Every loaded object is reparented under a pool owned by GameManager and
 * deactivated, so it stays in memory without being drawn.
 */
using System.Collections;
using System.Text;

using UnityEngine;

using static Global;


namespace App
{
    public class LoadTest
    {
        /// <summary>
        /// Holds only the block loaded most recently; earlier blocks stay reachable through the
        /// pool they were parented to.
        /// </summary>
        protected GameObject _LoadMapObj;                        // 현재 타일 오브젝트
        private string _MapPath = string.Empty;

        /// <summary>
        /// These are set at the end of LoadDefaultChar and LoadDefaultNPC, so IsComplate is true
        /// only after both coroutines have run to their end.
        /// </summary>
        protected bool bCharLoad = false;
        protected bool bNPCLoad = false;

        protected GameObject _LoadDefaultChar;

        protected string _strDefaultChar = string.Empty;

        /// <summary>
        /// Name stems for the base NPC set; each stem becomes the path
        /// NewNPC/&lt;stem&gt;_Character.
        /// </summary>
        private string[] _NPCDefault = new string[12]
        {
            "03_NA_A_A", "03_PA_A_A","03_PA_B_A","03_ND_A_A",
            "02_NA_A_A","02_NA_B_A","02_PA_A_A","02_ND_A_A",
            "01_NA_A_A","01_ND_A_A","01_PA_B_A","01_PA_A_A",
        };

        /// <summary>
        /// NPC sets used by LoadNPC: map index 1 selects this list, 2 selects the next one and 3
        /// selects the 16-entry list.
        /// </summary>
        private string[] _NPCList1 = new string[12]
        {
            "01_PA_B_C","01_PA_A_S","01_NA_A_B","01_NA_A_C",
            "01_ND_A_C","01_PA_A_C","01_PA_B_S","01_NA_A_X",
            "01_NA_A_X","01_PA_B_C","01_PA_A_B","01_ND_A_B",
        };

        private string[] _NPCList2 = new string[12]
        {
            "02_NA_A_B","02_NA_B_B","02_PA_A_A","02_NA_B_C",
            "02_PA_A_B","02_PA_A_S","02_PA_A_C","02_PA_A_X",
            "02_PA_A_C","02_ND_A_B","02_ND_A_C","02_ND_A_C",
        };

        private string[] _NPCList3 = new string[16]
        {
            "03_NA_A_B","03_PA_A_S","03_PA_B_B","03_ND_A_B",    
            "03_ND_A_B","03_PA_B_C","03_PA_A_S","03_PA_B_C",    
            "03_ND_A_C","03_PA_B_S","03_PA_A_S","03_PA_A_C",     
            "03_PA_A_C","03_NA_A_C","03_NA_A_X","03_PA_A_B",    
        };

        protected GameObject _DefaultNPCObj;                     // 기본 캐릭 오브젝트
        protected GameObject _NPCObj;
        /// <summary>
        /// A single path buffer reused by every NPC loader; each loader empties it with Remove
        /// before appending, so no text carries over from one path into the next.
        /// </summary>
        protected StringBuilder sb = new StringBuilder(string.Empty);

        public bool IsComplate()
        {
            if (!bCharLoad)
                return false;

            if (!bNPCLoad)
                return false;

            return true;
        }

        public IEnumerator LoadMap()
        {
            int i = 0;

            // Yields once before each style, so one map block is loaded per frame rather than all
            // six in a single frame.
            while (i < 6)
            {
                yield return null;

                _MapPath = string.Empty;

                // The same index is cast to EMapStyle for the loader, which ties case order to
                // enum order: i = 3 builds Map/Dungeon01/Block_0 and passes (EMapStyle)3.
                switch (i)
                {
                    case 0:
                        _MapPath = "Map/Map01/Block_";
                        break;

                    case 1:
                        _MapPath = "Map/Map02/Block_";
                        break;

                    case 2:
                        _MapPath = "Map/Map03/Block_";
                        break;

                    case 3:
                        _MapPath = "Map/Dungeon01/Block_";
                        break;

                    case 4:
                        _MapPath = "Map/Dungeon02/Block_";
                        break;

                    case 5:
                        _MapPath = "Map/Dungeon03/Block_";
                        break;
                }

                // Only block 0 of each style is loaded, because the numeric suffix is fixed at 0.
                _LoadMapObj = Global.Manager.Resource.LoadMapResource(_MapPath + 0, (EMapStyle)i);
                GameManager.Inst.Map.SetObjectCasing(_LoadMapObj);
                _LoadMapObj.transform.SetParent(GameManager.Inst.DictPoolMap[EMapStyle.EDungeon].transform);
                _LoadMapObj.SetActive(false);

                ++i;
            }


            yield break;
        }

        public IEnumerator LoadDefaultChar()
        {
            // Loads both the battle and the lobby character for indices 0 to 8; for example, i = 3
            // gives PC/PC03/PC03_Character and Lobby_Character/PC/PC03/PC03_Chr_Lobby.
            for (int i = 0; i < 9; ++i)
            {
                _LoadDefaultChar = Global.Manager.Resource.LoadResourceOrg("PC/PC0" + i + "/PC0" + i + "_Character");
                _LoadDefaultChar.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                _LoadDefaultChar.SetActive(false);

                _LoadDefaultChar = Global.Manager.Resource.LoadResourceOrg("Lobby_Character/PC/PC0" + i + "/PC0" + i + "_Chr_Lobby");
                _LoadDefaultChar.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                _LoadDefaultChar.SetActive(false);
            }

            // All characters load within one frame; this single yield only delays setting the flag
            // until the next step.
            yield return null;

            bCharLoad = true;
        }

        public IEnumerator LoadDefaultNPC()
        {
            for (int i = 0; i < _NPCDefault.Length; ++i)
            {
                // The buffer is cleared before each path, so with i = 0 the path is exactly
                // NewNPC/03_NA_A_A_Character.
                sb.Remove(0, sb.Length);
                sb.Append("NewNPC/");
                sb.Append(_NPCDefault[i]);
                sb.Append("_Character");
                _DefaultNPCObj = Global.Manager.Resource.LoadResourceOrg(sb.ToString());
                _DefaultNPCObj.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                _DefaultNPCObj.SetActive(false);
            }

            yield return null;

            bNPCLoad = true;
        }

        /// <summary>
        /// A map index other than 1, 2 or 3 loads nothing, and the coroutine just yields once.
        /// </summary>
        public IEnumerator LoadNPC(int _MapIndex)
        {
            switch (_MapIndex)
            {
                case 1:
                    for (int i = 0; i < _NPCList1.Length; ++i)
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append("NewNPC/");
                        sb.Append(_NPCList1[i]);
                        sb.Append("_Character");
                        _NPCObj = Global.Manager.Resource.LoadResourceOrg(sb.ToString());
                        _NPCObj.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                        _NPCObj.SetActive(false);
                    }

                    break;

                case 2:
                    for (int i = 0; i < _NPCList2.Length; ++i)
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append("NewNPC/");
                        sb.Append(_NPCList2[i]);
                        sb.Append("_Character");
                        _NPCObj = Global.Manager.Resource.LoadResourceOrg(sb.ToString());
                        _NPCObj.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                        _NPCObj.SetActive(false);
                    }

                    break;

                case 3:
                    for (int i = 0; i < _NPCList3.Length; ++i)
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append("NewNPC/");
                        sb.Append(_NPCList3[i]);
                        sb.Append("_Character");
                        _NPCObj = Global.Manager.Resource.LoadResourceOrg(sb.ToString());
                        _NPCObj.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                        _NPCObj.SetActive(false);
                    }

                    break;
            }

            // No completion flag is set here, so IsComplate does not reflect this load.
            yield return null;
        }
    }
}
