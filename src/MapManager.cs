/*
 * Builds a level as a chain of square blocks and answers position queries about the block in play.
 * A rebuild first clears the old state. The recursive CreateMap then runs a random walk on a grid
 * of BlockSize cells, backing out of dead ends, and records the walk as a tree of direction-keyed
 * stCreateMapinfo nodes with bCreate marking the surviving path. CreateMapObject follows that
 * marked path, takes a pooled or freshly loaded block for each step and appends it to
 * MapObjectList. The index nCurrentBlockStage into that list selects the CreateMapInfo that the
 * spawn and fever getters read, and ClearData returns the blocks to the pool of the last built
 * style.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Enum;

/// <summary>
/// Directions are used as the integers 0 to 3: GetNextDir wraps them modulo 4 and CreateMapObject
/// multiplies them by -90 degrees for the block rotation.
/// </summary>
public enum EMapDirection
{
    ENorth = 0,
    EEast,
    ESouth,
    EWest
}

/// <summary>
/// One node of the layout tree built by CreateMap. DictInfo holds the moves tried from this node's
/// cell, at most one per direction. bCreate stays true only on nodes along the finished path, and
/// VPos is the cell the move reached.
/// </summary>
public struct stCreateMapinfo
{
    public bool bCreate;
    public EMapDirection EDir;
    public Vector3 VPos;
    public Dictionary<EMapDirection, stCreateMapinfo> DictInfo;
}

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Cached CreateMapInfo of the current block, refreshed by GetCurMapInfo, SetNextStage and
    /// StartStage.
    /// </summary>
    private CreateMapInfo CurMapInfo = null;
    /// <summary>
    /// Set true only when SetNextStage actually rebuilt the map, and false on every other call.
    /// </summary>
    private bool bCreateMap = false;

    /// <summary>
    /// These three are overwritten from GlobalInspector on every SetNextStage call. MaxBlock is the
    /// number of blocks on a built path.
    /// </summary>
    public int MaxBlock = 10;
    public float BlockSize = 28f;
    public int MaxStage = 10;

    private List<GameObject> MapObjectList = new List<GameObject>();

    /// <summary>
    /// Index into MapObjectList of the block currently in play.
    /// </summary>
    private int nCurrentBlockStage = 0;
    private int nCurrentMapID = 0;

    /// <summary>
    /// Cursor of the random walk in world units. CheckDir moves it forward and CreateMap restores
    /// it when backing out of a dead end.
    /// </summary>
    private Vector3 vCreateCurrentPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Every cell the walk has entered, dead ends included, so CheckDir never enters a cell twice.
    /// </summary>
    private List<Vector3> MapCreateAllList = new List<Vector3>();
    /// <summary>
    /// Cell of the walk at each depth, indexed by step count, used to restore the cursor after a
    /// dead end.
    /// </summary>
    private List<Vector3> MapCreateFixList = new List<Vector3>();
    /// <summary>
    /// Direction of each created block, in the same order as MapObjectList. MapRotFixList likewise
    /// holds each block's rotation.
    /// </summary>
    public List<EMapDirection> MapDirFixList = new List<EMapDirection>();
    public List<EMapDirection> MapRotFixList = new List<EMapDirection>();

    /// <summary>
    /// Root of the layout tree. CreateMap fills it with Dictionary.Add, so it must be empty, as
    /// ClearData leaves it, before a rebuild.
    /// </summary>
    private Dictionary<EMapDirection, stCreateMapinfo> DictMapInfo = new Dictionary<EMapDirection, stCreateMapinfo>();

    /// <summary>
    /// Parent of all placed blocks. objMap creates it on first use unless SetObjMap supplied one.
    /// </summary>
    private GameObject _objmap = null;
    /// <summary>
    /// Together with nCurrentMapID, this remembers what was last built, so SetNextStage can tell a
    /// new map from the same one.
    /// </summary>
    private GAME_MODE eCurGameMode = GAME_MODE.SCENARIO;
    
    /// <summary>
    /// EnableRenderer leaves alone any renderer with one of these names, or with an ancestor
    /// carrying one.
    /// </summary>
    string _EnableRenderer_Center = "Center";
    string _EnableRenderer_EndPoint = "EndPoint";
    string _EnableRenderer_Crystal = "Crystal";
    string _EnableRenderer_Target = "Target";
    string _EnableRenderer_Fever = "Fever";
    string _EnableRenderer_Spawn = "Spawn";
    /// <summary>
    /// Renderers of the most recently created block, and the only ones EnableRenderer touches.
    /// </summary>
    Renderer[] arrRenderers = null;

    /// <summary>
    /// Style of the last built map. ClearMapObject uses it to pick the pool the blocks go back to,
    /// so it must still name that style when clearing.
    /// </summary>
    EMapStyle _eTestStyle;

    /// <summary>
    /// Returns the current block's CreateMapInfo and caches it in CurMapInfo. It returns null for
    /// an empty list, a destroyed block or a block without the component.
    /// </summary>
    public CreateMapInfo GetCurMapInfo()
    {
        if (MapObjectList.Count == 0)
        {
            return null;
        }

        // An out of range stage is clamped to the last block and the clamped value is kept, e.g.
        // stage 12 with 10 blocks becomes 9.
        if (MapObjectList.Count <= nCurrentBlockStage)
        {
            nCurrentBlockStage = MapObjectList.Count - 1;
        }

        if (MapObjectList.Count <= nCurrentBlockStage)
        {
            return CurMapInfo;
        }

        if (MapObjectList[nCurrentBlockStage] == null)
        {
            return null;
        }

        if (MapObjectList[nCurrentBlockStage].GetComponent<CreateMapInfo>() == null)
        {
            return null;
        }

        CurMapInfo = MapObjectList[nCurrentBlockStage].GetComponent<CreateMapInfo>();

        return CurMapInfo;
    }

    public bool IsCreateMap()
    {
        return bCreateMap;
    }

    public void SetCreateMap(bool _bCreate)
    {
        bCreateMap = _bCreate;
    }

    public int GetCurStage()
    {
        return nCurrentBlockStage;
    }

    /// <summary>
    /// Reloads the size settings and rebuilds the map when the map ID or game mode changed or
    /// _index is 1. It then moves play to the last block.
    /// </summary>
    public void SetNextStage(int _index, GAME_MODE _eGamemode, int _nMapID = 0)
    {
        MaxBlock = GlobalInspector.Instance.MaxBlock;
        BlockSize = GlobalInspector.Instance.BlockSize;
        MaxStage = GlobalInspector.Instance.MaxStage;

        // nCurrentStage is a local fixed at 0, so the first branch always runs and nStage becomes
        // MaxBlock - 1, e.g. 9 for 10 blocks.
        int nCurrentStage = 0;

        int nStage = 0;

        if (nCurrentStage == 0)
        {
            nStage = MaxBlock - 1;
        }
        else
        {
            nStage = (nCurrentStage - 1) / MaxStage;
        }

        bCreateMap = false;

        // The fields start at map 0 and SCENARIO, so a first request for map 0 in SCENARIO mode
        // builds only when _index is 1.
        if (nCurrentMapID != _nMapID || 
            eCurGameMode != _eGamemode ||
            _index == 1)
        {
            // ClearData must run before CreateMap. It sends the old blocks back to the old style's
            // pool while _eTestStyle still names it, and it empties DictMapInfo for the Add calls.
            ClearData();

            // StartCoroutine runs the coroutine up to its first yield at once. The layout, the
            // blocks and StartStage(0) are therefore done when this returns, and only the lightmap
            // load waits 0.1 seconds.
            CreateMap(_eGamemode, _nMapID);

            bCreateMap = true;

            eCurGameMode = _eGamemode;
            nCurrentMapID = _nMapID;
        }

        // The stage never moves backwards because the larger of the current and target index wins.
        // After a rebuild StartStage(0) has reset it to 0, so it becomes MaxBlock - 1.
        if (nCurrentBlockStage > nStage)
        {
            nStage = nCurrentBlockStage;
        }

        nCurrentBlockStage = nStage;

        // Needs MapObjectList to hold at least nStage + 1 blocks, or the indexer throws.
        CurMapInfo = MapObjectList[nCurrentBlockStage].GetComponent<CreateMapInfo>();
        CurMapInfo.SetChangeModule();
    }

    /// <summary>
    /// Sets the stage without clamping, so an index outside MapObjectList throws.
    /// </summary>
    public void StartStage(int _index)
    {
        nCurrentBlockStage = _index;
        CurMapInfo = MapObjectList[nCurrentBlockStage].GetComponent<CreateMapInfo>();
    }

    /// <summary>
    /// Returns the world position of the current block's root. An out of range stage is clamped to
    /// the last block first.
    /// </summary>
    public Vector3 GetSpawnPoint()
    {
        if (MapObjectList.Count <= nCurrentBlockStage)
        {
            nCurrentBlockStage = MapObjectList.Count - 1;
        }

        Vector3 vSpawnPoint = MapObjectList[nCurrentBlockStage].transform.position;

        return vSpawnPoint;
    }

    /// <summary>
    /// Returns zero when there is no current block info or any of fever points 0 to 4 is missing.
    /// Indices 0 to 5 pick the matching fever point, and any other index gives zero.
    /// </summary>
    public Vector3 GetFeverSpawnPoint(int _index)
    {
        if (GetCurMapInfo() == null || 
            GetCurMapInfo().ObjFever0 == null ||
            GetCurMapInfo().ObjFever1 == null ||
            GetCurMapInfo().ObjFever2 == null ||
            GetCurMapInfo().ObjFever3 == null ||
            GetCurMapInfo().ObjFever4 == null)
        {
            return Vector3.zero;
        }

        Vector3 vSpawnPoint = Vector3.zero;
        switch (_index)
        {
            case 0: vSpawnPoint = GetCurMapInfo().ObjFever0.transform.position; break;
            case 1: vSpawnPoint = GetCurMapInfo().ObjFever1.transform.position; break;
            case 2: vSpawnPoint = GetCurMapInfo().ObjFever2.transform.position; break;
            case 3: vSpawnPoint = GetCurMapInfo().ObjFever3.transform.position; break;
            case 4: vSpawnPoint = GetCurMapInfo().ObjFever4.transform.position; break;
            case 5: vSpawnPoint = GetCurMapInfo().ObjFever5.transform.position; break;
            default: vSpawnPoint = Vector3.zero; break;
        }

        return vSpawnPoint;
    }

    /// <summary>
    /// Maps an identifier to a target point: 3001 to target 0, 1001 to 1004 to targets 1 to 4, and
    /// 1005 to 1009 all to target 5. Any other value, or a missing target among 0 to 4, gives zero.
    /// </summary>
    public Vector3 GetSummonSpawnPoint(int _index)
    {
        if (GetCurMapInfo() == null ||
            GetCurMapInfo().ObjTarget0 == null ||
            GetCurMapInfo().ObjTarget1 == null ||
            GetCurMapInfo().ObjTarget2 == null ||
            GetCurMapInfo().ObjTarget3 == null ||
            GetCurMapInfo().ObjTarget4 == null)
        {
            return Vector3.zero;
        }

        Vector3 vSpawnPoint = Vector3.zero;
        switch (_index)
        {
            case 3001: vSpawnPoint = GetCurMapInfo().ObjTarget0.transform.position; break;
            case 1001: vSpawnPoint = GetCurMapInfo().ObjTarget1.transform.position; break;
            case 1002: vSpawnPoint = GetCurMapInfo().ObjTarget2.transform.position; break;
            case 1003: vSpawnPoint = GetCurMapInfo().ObjTarget3.transform.position; break;
            case 1004: vSpawnPoint = GetCurMapInfo().ObjTarget4.transform.position; break;
            case 1005:
            case 1006:
            case 1007:
            case 1008:
            case 1009:
                vSpawnPoint = GetCurMapInfo().ObjTarget5.transform.position; break;
            default: vSpawnPoint = Vector3.zero; break;
        }

        return vSpawnPoint;
    }

    /// <summary>
    /// Lays indices 0 to 6 out in a row at height 200, 1.5 apart and centred on x = 0: index 0
    /// gives x -4.5 and index 4 gives x 1.5. Any other index keeps x at 0, the same point as index
    /// 3.
    /// </summary>
    public Vector3 GetDungeonJoinSpawnPoint(int _index)
    {
        Vector3 tempV3;
        tempV3 = new Vector3();
        tempV3 = Vector3.zero;
        tempV3.y = 200;
        switch (_index)
        { 
            case 0: tempV3.x = -4.5f;break;
            case 1: tempV3.x = -3f; break;
            case 2: tempV3.x = -1.5f; break;
            case 3: tempV3.x = 0.0f; break;
            case 4: tempV3.x = 1.5f; break;
            case 5: tempV3.x = 3f; break;
            case 6: tempV3.x = 4.5f; break;
        }
        return tempV3;

    }

    public void SetObjMap(GameObject _obj)
    {
        _objmap = _obj;
    }

    /// <summary>
    /// Creates the parent on first access, named BGMap, with a ChangeLightmap component that
    /// CreateMapCoroutine later loads.
    /// </summary>
    GameObject objMap
    {
        get
        {
            if (_objmap == null)
            {
                _objmap = new GameObject("BGMap");
                _objmap.AddComponent<ChangeLightmap>();
            }
            return _objmap;
        }
    }

    public List<GameObject> GetMapObjectList()
    {
        return MapObjectList;
    }

    private void Start()
    {
        if (GameManager.Inst == null)
        {
            return;
        }

        ClearData();
    }

    /// <summary>
    /// Moves the current spawn point along z only. Values above 33 are ignored and values below 5
    /// are raised to 5, so 2 becomes 5 while 40 leaves the point where it was.
    /// </summary>
    public void SetSpawnPos( float _fPos )
    {
        if (_fPos > 33.0f)
        {
            return;
        }
        
        if (_fPos < 5.0f)
            _fPos = 5.0f;

        CurMapInfo.ObjSpawn.transform.position = new Vector3(CurMapInfo.ObjSpawn.transform.position.x, CurMapInfo.ObjSpawn.transform.position.y, _fPos );
    }

    /// <summary>
    /// Walks the tree from CreateMap and places one block for each node whose bCreate is true,
    /// recursing into that node's children with the step increased. With MaxBlock 10 the steps run
    /// 0 to 9, so ten blocks are placed.
    /// </summary>
    void CreateMapObject(int nStep, Dictionary<EMapDirection, stCreateMapinfo> _dict, EMapStyle _eStyle)
    {
        if (_dict.Count <= 0)
        {
            return;
        }

        // Stops after MaxBlock steps even if the tree goes deeper.
        if (nStep >= MaxBlock)
        {
            return;
        }

        // Directions are checked in the fixed order North, East, South, West.
        for (int i = 0; i < 4; i++)
        {
            EMapDirection _eDir = (EMapDirection)i;

            if (_dict.ContainsKey(_eDir) == false)
            {
                continue;
            }

            MainCamera.Instance.GetComponent<Camera>().depthTextureMode = DepthTextureMode.None;
            stCreateMapinfo _info = _dict[_eDir];

            if (_info.bCreate == true)
            {
                // Create Block
                GameObject _objMain;
                int nMapIndex = 0;
                // Transform.Find looks only at direct children. The block taken from this style's
                // pool is reparented under objMap below, so the next Find sees the next pooled
                // Block_0, and a resource load happens only once the pool has none left.
                Transform checkChild = GameManager.Inst.DictPoolMap[_eStyle].transform.Find("Block_" + nMapIndex);
                if(checkChild != null)
                {
                    _objMain = checkChild.gameObject;
                }
                else
                {
                    string _strMapPath = string.Empty;

                    switch ( _eStyle )
                    {
                        case EMapStyle.EDungeon:
                            {
                                _strMapPath = "Map/Map01/Block_";
                            } break;
                        case EMapStyle.EForest:
                            {
                                _strMapPath = "Map/Map02/Block_";
                            } break;
                        case EMapStyle.EBeach:
                            {
                                _strMapPath = "Map/Map03/Block_";
                            } break;
                        case EMapStyle.EDungeon_0:
                            {
                                _strMapPath = "Map/Dungeon01/Block_";
                            } break;
                        case EMapStyle.EDungeon_1:
                            {
                                _strMapPath = "Map/Dungeon02/Block_";
                            } break;
                        case EMapStyle.EDungeon_2:
                            {
                                _strMapPath = "Map/Dungeon03/Block_";
                            } break;
                    }
                    // Only freshly loaded blocks go through SetObjectCasing, which wires their
                    // named child points into CreateMapInfo. Pooled blocks skip this step.
                    _objMain = Global.Manager.Resource.LoadMapResource(_strMapPath + nMapIndex, _eStyle, true);
                    SetObjectCasing(_objMain);
                }
                
                SetChangeModule(_objMain);

                _objMain.transform.parent = objMap.transform;

                // Replaced for every block, so after the walk arrRenderers holds only the last
                // block's renderers.
                arrRenderers = _objMain.gameObject.GetComponentsInChildren<Renderer>();
                EnableRenderer(true);

                _objMain.SetActive(true);

                // The rotation is fixed to ENorth, giving an angle of 0 * -90 = 0, so every block
                // keeps identity rotation.
                EMapDirection _eRotDir = EMapDirection.ENorth;
                MapRotFixList.Add(_eRotDir);

                Quaternion mRotation = Quaternion.AngleAxis((int)_eRotDir * -90, Vector3.up);
                _objMain.transform.rotation = mRotation;

                // MapObjectList is in placement order, so stage index n is the n-th block along
                // the path.
                MapObjectList.Add(_objMain);

                MapDirFixList.Add(_info.EDir);

                // Pre-increment passes step + 1 to the child level.
                CreateMapObject(++nStep, _info.DictInfo, _eStyle);
            }
        }
    }

    /// <summary>
    /// Sleep mode forces every toggle to disable. Skipped renderers keep their current state: those
    /// named Center, EndPoint or Crystal, those whose parent is Target, Fever or Spawn, and those
    /// with Spawn two or three levels up.
    /// </summary>
    public void EnableRenderer(bool _bEnable)
    {
        if (GameManager.Inst.IsSleepMode() == true)
        {
            _bEnable = false;
        }

        if (arrRenderers == null)
            return;

        for (int j = 0; j < arrRenderers.Length; j++)
        {
            if (arrRenderers[j] == null)
            {
                continue;
            }
            if (arrRenderers[j].name.CompareTo(_EnableRenderer_Center) == 0 ||
                arrRenderers[j].name.CompareTo(_EnableRenderer_EndPoint) == 0 ||
                arrRenderers[j].name.CompareTo(_EnableRenderer_Crystal) == 0 ||
                arrRenderers[j].transform.parent.name.CompareTo(_EnableRenderer_Target) == 0 ||
                arrRenderers[j].transform.parent.name.CompareTo(_EnableRenderer_Fever) == 0 ||
                arrRenderers[j].transform.parent.name.CompareTo(_EnableRenderer_Spawn) == 0)
            {
                continue;
            }

            if (arrRenderers[j].transform.parent.transform.parent != null &&
                 arrRenderers[j].transform.parent.transform.parent.name.CompareTo(_EnableRenderer_Spawn) == 0)
            {
                continue;
            }

            if (arrRenderers[j].transform.parent.transform.parent != null &&
                arrRenderers[j].transform.parent.transform.parent.transform.parent &&
                arrRenderers[j].transform.parent.transform.parent.transform.parent.name.CompareTo(_EnableRenderer_Spawn) == 0)
            {
                continue;
            }

            arrRenderers[j].enabled = _bEnable;
        }
    }

    /// <summary>
    /// Forwards to the block's CreateMapInfo when it has one, and otherwise does nothing.
    /// </summary>
    public void SetChangeModule(GameObject _obj)
    {
        CreateMapInfo _Info = _obj.GetComponent<CreateMapInfo>();
        if (_Info == null)
        {
            return;
        }

        _Info.SetChangeModule();
    }

    public void BakeNavMeshSurface(GameObject _obj)
    {
        UnityEngine.AI.NavMeshSurface _Surface = _obj.GetComponent<UnityEngine.AI.NavMeshSurface>();
        if (_Surface == null)
        {
            return;
        }
    }

    /// <summary>
    /// Finds the block's named children and hands them to CreateMapInfo. The Target and Fever
    /// containers must each hold children 0 to 5, and EndPoint, Center, Crystal and Module_01 to
    /// Module_08 must all exist. If any of them is missing, the method returns without setting
    /// anything.
    /// </summary>
    public void SetObjectCasing(GameObject _obj)
    {
        CreateMapInfo _Info = _obj.GetComponent<CreateMapInfo>();
        if (_Info == null)
        {
            return;
        }

        Transform _TrnTarget = _obj.transform.Find("Target");
        if (_TrnTarget == null)
        {
            return;
        }

        Transform _TrnTarget_0 = _TrnTarget.Find("0");
        Transform _TrnTarget_1 = _TrnTarget.Find("1");
        Transform _TrnTarget_2 = _TrnTarget.Find("2");
        Transform _TrnTarget_3 = _TrnTarget.Find("3");
        Transform _TrnTarget_4 = _TrnTarget.Find("4");
        Transform _TrnTarget_5 = _TrnTarget.Find("5");

        Transform _TrnEndPoint = _obj.transform.Find("EndPoint");
        Transform _TrnSpawn = _obj.transform.Find("Spawn");
        Transform _TrnCenter = _obj.transform.Find("Center");
        Transform _TrnCrystal = _obj.transform.Find("Crystal");

        Transform _TrnModule_01 = _obj.transform.Find("Module_01");
        Transform _TrnModule_02 = _obj.transform.Find("Module_02");
        Transform _TrnModule_03 = _obj.transform.Find("Module_03");
        Transform _TrnModule_04 = _obj.transform.Find("Module_04");
        Transform _TrnModule_05 = _obj.transform.Find("Module_05");
        Transform _TrnModule_06 = _obj.transform.Find("Module_06");
        Transform _TrnModule_07 = _obj.transform.Find("Module_07");
        Transform _TrnModule_08 = _obj.transform.Find("Module_08");

        Transform _TrnFever = _obj.transform.Find("Fever");

        if (_TrnFever == null)
        {
            return;
        }

        Transform _TrnFever_0 = _TrnFever.Find("0");
        Transform _TrnFever_1 = _TrnFever.Find("1");
        Transform _TrnFever_2 = _TrnFever.Find("2");
        Transform _TrnFever_3 = _TrnFever.Find("3");
        Transform _TrnFever_4 = _TrnFever.Find("4");
        Transform _TrnFever_5 = _TrnFever.Find("5");

        if (_TrnTarget_0 == null ||
            _TrnTarget_1 == null ||
            _TrnTarget_2 == null ||
            _TrnTarget_3 == null ||
            _TrnTarget_4 == null ||
            _TrnTarget_5 == null ||
            _TrnEndPoint == null ||
            _TrnCenter == null ||
            _TrnCrystal == null ||
            _TrnModule_01 == null ||
            _TrnModule_02 == null ||
            _TrnModule_03 == null ||
            _TrnModule_04 == null ||
            _TrnModule_05 == null ||
            _TrnModule_06 == null ||
            _TrnModule_07 == null ||
            _TrnModule_08 == null ||
            _TrnFever_0 == null ||
            _TrnFever_1 == null ||
            _TrnFever_2 == null ||
            _TrnFever_3 == null ||
            _TrnFever_4 == null ||
            _TrnFever_5 == null)
        {
            return;
        }

        GameObject _objTarget0 = _TrnTarget_0.gameObject;
        GameObject _objTarget1 = _TrnTarget_1.gameObject;
        GameObject _objTarget2 = _TrnTarget_2.gameObject;
        GameObject _objTarget3 = _TrnTarget_3.gameObject;
        GameObject _objTarget4 = _TrnTarget_4.gameObject;
        GameObject _objTarget5 = _TrnTarget_5.gameObject;
        GameObject _objEndPoint = _TrnEndPoint.gameObject;
        GameObject _objSpawn = _TrnSpawn.gameObject;
        GameObject _objCenter = _TrnCenter.gameObject;
        GameObject _objCrystal = _TrnCrystal.gameObject;
        GameObject _objModule_01 = _TrnModule_01.gameObject;
        GameObject _objModule_02 = _TrnModule_02.gameObject;
        GameObject _objModule_03 = _TrnModule_03.gameObject;
        GameObject _objModule_04 = _TrnModule_04.gameObject;
        GameObject _objModule_05 = _TrnModule_05.gameObject;
        GameObject _objModule_06 = _TrnModule_06.gameObject;
        GameObject _objModule_07 = _TrnModule_07.gameObject;
        GameObject _objModule_08 = _TrnModule_08.gameObject;
        GameObject _objFever0 = _TrnFever_0.gameObject;
        GameObject _objFever1 = _TrnFever_1.gameObject;
        GameObject _objFever2 = _TrnFever_2.gameObject;
        GameObject _objFever3 = _TrnFever_3.gameObject;
        GameObject _objFever4 = _TrnFever_4.gameObject;
        GameObject _objFever5 = _TrnFever_5.gameObject;
        
        if (_objTarget0 == null ||
            _objTarget1 == null ||
            _objTarget2 == null ||
            _objTarget3 == null ||
            _objTarget4 == null ||
            _objTarget5 == null ||
            _objEndPoint == null ||
            _objCenter == null ||
            _objCrystal == null ||
            _objModule_01 == null ||
            _objModule_02 == null ||
            _objModule_03 == null ||
            _objModule_04 == null ||
            _objModule_05 == null ||
            _objModule_06 == null ||
            _objModule_07 == null ||
            _objModule_08 == null ||
            _objFever0 == null ||
            _objFever1 == null ||
            _objFever2 == null ||
            _objFever3 == null ||
            _objFever4 == null ||
            _objFever5 == null)
        {
            return;
        }

        // SetObject takes the targets, end, spawn, centre, crystal and fever points, and the eight
        // modules are set separately.
        _Info.SetObject(_objTarget0, _objTarget1, _objTarget2, _objTarget3, _objTarget4, _objTarget5, _objEndPoint, _objSpawn, _objCenter, _objCrystal, _objFever0, _objFever1, _objFever2, _objFever3, _objFever4, _objFever5);
        _Info.SetObjectModule(_objModule_01, _objModule_02, _objModule_03, _objModule_04, _objModule_05, _objModule_06, _objModule_07, _objModule_08);
    }

    public void CreateMap(GAME_MODE _eGamemode, int _nMapID = 0)
    {
        StartCoroutine( CreateMapCoroutine(_eGamemode, _nMapID));
    }

    /// <summary>
    /// The style cycles with the map ID modulo 3. In dungeon mode remainders 0, 1 and 2 give
    /// EDungeon_0, _1 and _2, otherwise EDungeon, EForest and EBeach, e.g. map 4 outside dungeon
    /// mode gives EForest. In C# a negative ID leaves a remainder of -1 or -2, so it falls to the
    /// last branch.
    /// </summary>
    IEnumerator CreateMapCoroutine(GAME_MODE _eGamemode, int _nMapID = 0)
    {
        // Starts the walk at the current tree size, which is 0 after ClearData.
        int _nCount = DictMapInfo.Count;
        if (_eGamemode == GAME_MODE.DUNGEON)
        {
            if (_nMapID % 3 == 0)
            {
                _eTestStyle = EMapStyle.EDungeon_0;
            }
            else if ( _nMapID % 3 == 1 )
            {
                _eTestStyle = EMapStyle.EDungeon_1;
            }
            else
            {
                _eTestStyle = EMapStyle.EDungeon_2;
            }
        }
        else
        {
            if (_nMapID % 3 == 0)
            {
                _eTestStyle = EMapStyle.EDungeon;
            }
            else if (_nMapID % 3 == 1)
            {
                _eTestStyle = EMapStyle.EForest;
            }
            else
            {
                _eTestStyle = EMapStyle.EBeach;
            }
        }
        // The layout tree must be built first, because CreateMapObject reads it to place the
        // blocks.
        CreateMap(ref _nCount, ref DictMapInfo);
        CreateMapObject(0, DictMapInfo, _eTestStyle);

        StartStage(0 );

        yield return new WaitForSeconds(0.1f);
        objMap.GetComponent<ChangeLightmap>().Load(_eTestStyle);
    }

    /// <summary>
    /// Returns false without a current block, and CRYSTAL and FEVER always count as available. For
    /// other types the matching spawn object counts if any Renderer is found under it; types not
    /// listed use ObjCenter. Failing that, the CreateMapInfo spawn position decides.
    /// </summary>
    public bool IsSpawn( SPAWN_TYPE _Type )
    {
        CreateMapInfo _Info = GetCurMapInfo();

        if (_Info != null)
        {
            GameObject _Obj = _Info.ObjCenter;

            switch (_Type)
            {
                case SPAWN_TYPE.SKY:
                    _Obj = _Info.ObjSpawn_Sky;
                    break;

                case SPAWN_TYPE.GROUND:
                    _Obj = _Info.ObjSpawn_Ground;
                    break;

                case SPAWN_TYPE.WALL:
                    _Obj = _Info.ObjSpawn_Wall;
                    break;

                case SPAWN_TYPE.GROUND_WALL:
                    _Obj = _Info.ObjSpawn_Ground_Wall;
                    break;

                case SPAWN_TYPE.PORTAL:
                    _Obj = _Info.ObjSpawn_Portal;
                    break;

                case SPAWN_TYPE.CRYSTAL:
                    _Obj = _Info.ObjCrystal;
                    return true;

                case SPAWN_TYPE.FEVER:
                    _Obj = _Info.ObjFever0;
                    return true;
            }

            Renderer[] _Render = _Obj.transform.GetComponentsInChildren<Renderer>();
            if (_Render.Length > 0)
            {
                return true;
            }


            Transform _Trn = _Info.GetSpawnPos(_Type);
            if (_Trn != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scratch fields reused by GetSpawn across calls. _tempGetSpawn keeps the last array, so a
    /// type not handled by the switch reuses the previous call's renderers.
    /// </summary>
    Transform _TrnPosGetSpawn = null;
    Renderer[] _tempGetSpawn = new Renderer[0];
    /// <summary>
    /// Prefers an explicit spawn position from CreateMapInfo. Otherwise it picks a random renderer
    /// from the type's spawn set, falling back to the ground set when that set is empty. The int
    /// form of Random.Range excludes its upper bound, so the index runs 0 to Length - 1, and a null
    /// entry gives null.
    /// </summary>
    public Transform GetSpawn(CreateMapInfo _Info, SPAWN_TYPE _Type)
    {
        _TrnPosGetSpawn = _Info.GetSpawnPos(_Type);
        if (_TrnPosGetSpawn != null)
        {
            return _TrnPosGetSpawn;
        }


        switch (_Type)
        {
            case SPAWN_TYPE.SKY:
                _tempGetSpawn = _Info.SpawnSkyRenderer;
                break;

            case SPAWN_TYPE.GROUND:
                _tempGetSpawn = _Info.SpawnGroundRenderer;
                break;

            case SPAWN_TYPE.WALL:
                _tempGetSpawn = _Info.SpawnWallRenderer;
                break;

            case SPAWN_TYPE.GROUND_WALL:
                _tempGetSpawn = _Info.SpawnGroundWallRenderer;
                break;

            case SPAWN_TYPE.PORTAL:
                _tempGetSpawn = _Info.SpawnPortalRenderer;
                break;

            case SPAWN_TYPE.CRYSTAL:
                return _Info.ObjCrystal.transform;

            case SPAWN_TYPE.FEVER:
                return _Info.ObjFever0.transform;
        }

        if (_tempGetSpawn.Length <= 0)
        {
            _tempGetSpawn = _Info.SpawnGroundRenderer;
        }

        int nRandIndex = Random.Range(0, _tempGetSpawn.Length);
        if (_tempGetSpawn[nRandIndex] == null)
        {
            return null;
        }

        return _tempGetSpawn[nRandIndex].gameObject.transform;
    }

    /// <summary>
    /// Resets the walk state, the layout tree and the stage, returns the blocks to the pool and
    /// sets the remembered map ID back to 0.
    /// </summary>
    public void ClearData()
    {
        nCurrentBlockStage = 0;
        vCreateCurrentPos = new Vector3(0, 0, 0);
        MapCreateAllList.Clear();
        MapCreateFixList.Clear();
        MapDirFixList.Clear();
        MapRotFixList.Clear();

        // Nested dictionaries are cleared depth first before the root itself is emptied.
        ClearMapInfo(DictMapInfo);
        DictMapInfo.Clear();

        ClearMapObject();
        nCurrentMapID = 0;
    }

    /// <summary>
    /// For each direction present, clears that child's own subtree first and then the child's
    /// dictionary.
    /// </summary>
    void ClearMapInfo(Dictionary<EMapDirection, stCreateMapinfo> _dict)
    {
        if (_dict.Count == 0)
        {
            return;
        }
        
        for (int i = 0; i < 4; i++)
        {
            EMapDirection _eDir = (EMapDirection)i;

            if (_dict.ContainsKey(_eDir) == false)
            {
                continue;
            }

            stCreateMapinfo _info = _dict[_eDir];

            ClearMapInfo(_info.DictInfo);
            _info.DictInfo.Clear();
        }
    }

    /// <summary>
    /// Returns each surviving block to the _eTestStyle pool by reparenting it there and
    /// deactivating it. Destroyed entries are skipped, since Unity's bool check is false for them.
    /// </summary>
    void ClearMapObject()
    {
        foreach (GameObject _obj in MapObjectList)
        {
            if (_obj)
            {
                LightmapBase _lightBase = _obj.GetComponent<LightmapBase>();
                if (_lightBase != null)
                {
                    _lightBase.gameObject.SetActive(false);
                }
                LightmapPrefab _lightPrefab = _obj.GetComponent<LightmapPrefab>();
                if(_lightPrefab != null)
                {
                    _lightPrefab.gameObject.SetActive(false);
                }
                _obj.transform.SetParent(GameManager.Inst.DictPoolMap[_eTestStyle].transform);
                _obj.SetActive(false);
            }
        }
        MapObjectList.Clear();
    }

    /// <summary>
    /// Depth-first random walk with backtracking. nStep counts the blocks on the current path and
    /// is shared by reference through the recursion. The walk ends at MaxBlock, leaving bCreate
    /// true on each node of the path. A call whose four directions all fail decrements nStep, so
    /// its caller marks that branch false and restores its own cell.
    /// </summary>
    void CreateMap(ref int nStep, ref Dictionary<EMapDirection, stCreateMapinfo> _dict)
    {
        if (nStep >= MaxBlock)
        {
            return;
        }
        
        // Records the cursor as this depth's cell, appending on the first visit or overwriting a
        // slot left by an abandoned branch.
        if (MapCreateFixList.Count == nStep)
        {
            MapCreateFixList.Add(vCreateCurrentPos);
        }
        else if (MapCreateFixList.Count > nStep)
        {
            MapCreateFixList[nStep] = vCreateCurrentPos;
        }

        // Starts at a random direction and tries the rest in enum order from it, wrapping, so the
        // four keys are distinct and Add sees no duplicate here.
        EMapDirection eDir = GetRandDir();

        for (int i = 0; i < 4; i++)
        {
            stCreateMapinfo _info = CreateInfo();
            _info.EDir = GetNextDir(eDir, i);
            _info.bCreate = false;

            // A blocked direction is still recorded in the tree, with bCreate false.
            if (CheckDir(_info.EDir) == false)
            {
                _dict.Add(_info.EDir, _info);
            }
            else
            {
                // Keeps a stale deeper slot in step with the newly entered cell.
                if (MapCreateFixList.Count > nStep + 1)
                {
                    MapCreateFixList[nStep + 1] = vCreateCurrentPos;
                }

                _info.bCreate = true;
                _info.VPos = vCreateCurrentPos;
                nStep++;

                _dict.Add(_info.EDir, _info);

                // The local copy refers to the same child dictionary as the struct stored in
                // _dict, so the recursion fills that node's children.
                Dictionary<EMapDirection, stCreateMapinfo> _DictInfo = _info.DictInfo;
                CreateMap(ref nStep, ref _DictInfo);

                // Success unwinds at once, so this entry stays true and the remaining directions
                // at this level are never tried.
                if (nStep >= MaxBlock)
                {
                    return;
                }

                // The child hit a dead end. Dictionary values are struct copies, so the cleared
                // flag must be written back.
                stCreateMapinfo _newinfo = _dict[_info.EDir];
                _newinfo.bCreate = false;
                _dict[_info.EDir] = _newinfo;
            }

            if (nStep >= MaxBlock)
            {
                return;
            }

            // Puts the cursor back on this level's cell. After a blocked direction it is
            // unchanged, and after a dead-end child nStep has returned to this level's value.
            vCreateCurrentPos = MapCreateFixList[nStep];
        }

        // All four directions failed, so this step is undone and the caller treats this cell as a
        // dead end.
        nStep--;
    }

    /// <summary>
    /// Returns a node with its own empty child dictionary. Callers overwrite bCreate.
    /// </summary>
    stCreateMapinfo CreateInfo()
    {
        stCreateMapinfo _info = new stCreateMapinfo();

        Dictionary<EMapDirection, stCreateMapinfo> _mapinfo = new Dictionary<EMapDirection, stCreateMapinfo>();

        _info.bCreate = true;
        _info.DictInfo = _mapinfo;

        return _info;
    }

    /// <summary>
    /// Tests the neighbouring cell in the given direction. The starting cell is added to the
    /// visited list on the first check, so the walk never returns to it. On success the cursor
    /// moves to the new cell, which is marked visited; on failure nothing changes.
    /// </summary>
    bool CheckDir(EMapDirection _Edir)
    {
        Vector3 vCheckPos = vCreateCurrentPos + CreatePos(_Edir);

        if (MapCreateAllList.Count == 0)
        {
            MapCreateAllList.Add(vCreateCurrentPos);
        }

        for (int i = 0; i < MapCreateAllList.Count; i++)
        {
            Vector3 vPos = (Vector3)MapCreateAllList[i];

            if (vCheckPos == vPos)
            {
                return false;
            }
        }

        vCreateCurrentPos = vCheckPos;
        MapCreateAllList.Add(vCheckPos);

        return true;
    }

    /// <summary>
    /// Adds index and wraps once past 3, e.g. EWest (3) with index 2 gives 5 - 4 = 1, EEast. This
    /// is correct for index 0 to 3.
    /// </summary>
    EMapDirection GetNextDir(EMapDirection _EDir, int index)
    {
        int nDir = (int)_EDir + index;

        if (nDir >= 4)
        {
            nDir = nDir - 4;
        }

        return (EMapDirection)nDir;
    }

    /// <summary>
    /// The int form of Random.Range excludes 4, so the result is one of the four directions.
    /// </summary>
    public EMapDirection GetRandDir()
    {
        return (EMapDirection)Random.Range(0, 4);
    }
    
    private int GetMapIndex()
    {
        return Random.Range(0, 1);
    }

    /// <summary>
    /// Gives the offset of one cell in a direction: North is -z, East -x, South +z and West +x,
    /// each BlockSize long. With 28, East from the origin reaches (-28, 0, 0).
    /// </summary>
    Vector3 CreatePos(EMapDirection _EDir)
    {
        Vector3 vPos = new Vector3(0, 0, 0);

        switch (_EDir)
        {
            case EMapDirection.ENorth:
                {
                    vPos = new Vector3(0, 0, -BlockSize);
                    break;
                }
            case EMapDirection.EEast:
                {
                    vPos = new Vector3(-BlockSize, 0, 0);
                    break;
                }
            case EMapDirection.ESouth:
                {
                    vPos = new Vector3(0, 0, BlockSize);
                    break;
                }
            case EMapDirection.EWest:
                {
                    vPos = new Vector3(BlockSize, 0, 0);
                    break;
                }
            default:
                {
                    vPos = new Vector3(0, 0, 0);
                    break;
                }
        }

        return vPos;
    }
}
