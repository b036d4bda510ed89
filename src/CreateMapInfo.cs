/*
 * Holds one map block's anchor objects. SetObject stores the given targets, fever points, end
 * point, center, crystal and spawn root, then resolves each spawn kind to a named child of the
 * spawn root and caches that kind's renderers. GetSpawnPos reads the spawn fields that SetObject
 * fills. SetObjectModule fills the decoration array that SetChangeModule picks from.
 */
using UnityEngine;
using App.Enum;

/// <summary>
/// 맵 블록 하나의 정보 (블록 프리팹의 루트). MapManager.SetObjectCasing 이 자식에서 찾아 넣는다.
/// Target/0..5: 유닛이 서는 자리, Fever/0..5: 피버 자리, Spawn/(Sky, Ground, Wall, Ground_Wall, Portal): 몬스터가 나오는 자리,
/// Module_01..08: 블록 꾸밈 (하나만 켠다).
/// </summary>
public class CreateMapInfo : MonoBehaviour
{
	public GameObject ObjTarget0;
	public GameObject ObjTarget1;
	public GameObject ObjTarget2;
	public GameObject ObjTarget3;
	public GameObject ObjTarget4;
	public GameObject ObjTarget5;
	public GameObject ObjEndPoint;
	public GameObject ObjSpawn;
	public GameObject ObjCenter;
	public GameObject ObjCrystal;
	public GameObject ObjFever0;
	public GameObject ObjFever1;
	public GameObject ObjFever2;
	public GameObject ObjFever3;
	public GameObject ObjFever4;
	public GameObject ObjFever5;

	// 종류별 몬스터 출현 자리 (Spawn 아래, 없으면 Spawn 자신)
	public GameObject ObjSpawn_Sky;
	public GameObject ObjSpawn_Ground;
	public GameObject ObjSpawn_Wall;
	public GameObject ObjSpawn_Ground_Wall;
	public GameObject ObjSpawn_Portal;

	public GameObject[] ObjModule = new GameObject[0];

	// 출현 자리 표시 (에디터에서 보이는 표시물)
	public Renderer[] SpawnSkyRenderer = new Renderer[0];
	public Renderer[] SpawnGroundRenderer = new Renderer[0];
	public Renderer[] SpawnWallRenderer = new Renderer[0];
	public Renderer[] SpawnGroundWallRenderer = new Renderer[0];
	public Renderer[] SpawnPortalRenderer = new Renderer[0];

	public void SetObject(GameObject _objTarget0, GameObject _objTarget1, GameObject _objTarget2, GameObject _objTarget3, GameObject _objTarget4, GameObject _objTarget5,
		GameObject _objEndPoint, GameObject _objSpawn, GameObject _objCenter, GameObject _objCrystal,
		GameObject _objFever0, GameObject _objFever1, GameObject _objFever2, GameObject _objFever3, GameObject _objFever4, GameObject _objFever5)
	{
		ObjTarget0 = _objTarget0;
		ObjTarget1 = _objTarget1;
		ObjTarget2 = _objTarget2;
		ObjTarget3 = _objTarget3;
		ObjTarget4 = _objTarget4;
		ObjTarget5 = _objTarget5;
		ObjEndPoint = _objEndPoint;
		ObjSpawn = _objSpawn;
		ObjCenter = _objCenter;
		ObjCrystal = _objCrystal;
		ObjFever0 = _objFever0;
		ObjFever1 = _objFever1;
		ObjFever2 = _objFever2;
		ObjFever3 = _objFever3;
		ObjFever4 = _objFever4;
		ObjFever5 = _objFever5;

		// FindSpawn falls back to ObjSpawn itself, so a block with no "Portal" child, for example,
		// uses the spawn root for portal monsters; ObjSpawn must be set before this point.
		ObjSpawn_Sky = FindSpawn("Sky");
		ObjSpawn_Ground = FindSpawn("Ground");
		ObjSpawn_Wall = FindSpawn("Wall");
		ObjSpawn_Ground_Wall = FindSpawn("Ground_Wall");
		ObjSpawn_Portal = FindSpawn("Portal");

		// Kinds that fell back to the root share one object, so these arrays can hold the same
		// renderers.
		SpawnSkyRenderer = ObjSpawn_Sky.GetComponentsInChildren<Renderer>();
		SpawnGroundRenderer = ObjSpawn_Ground.GetComponentsInChildren<Renderer>();
		SpawnWallRenderer = ObjSpawn_Wall.GetComponentsInChildren<Renderer>();
		SpawnGroundWallRenderer = ObjSpawn_Ground_Wall.GetComponentsInChildren<Renderer>();
		SpawnPortalRenderer = ObjSpawn_Portal.GetComponentsInChildren<Renderer>();
	}

	public void SetObjectModule(GameObject _objModule_01, GameObject _objModule_02, GameObject _objModule_03, GameObject _objModule_04,
		GameObject _objModule_05, GameObject _objModule_06, GameObject _objModule_07, GameObject _objModule_08)
	{
		ObjModule = new GameObject[] { _objModule_01, _objModule_02, _objModule_03, _objModule_04, _objModule_05, _objModule_06, _objModule_07, _objModule_08 };
	}

	/// <summary>
	/// 블록 꾸밈을 바꾼다: 꾸밈 하나를 골라 그것만 켠다.
	/// </summary>
	public void SetChangeModule()
	{
		if (ObjModule.Length == 0)
			return;

		// The integer Random.Range excludes its upper bound, so select is 0..Length-1. With eight
		// modules and select 3, only ObjModule[3] stays active and the other non-null ones are
		// turned off.
		int select = Random.Range(0, ObjModule.Length);
		for (int i = 0; i < ObjModule.Length; i++)
		{
			// Null slots are skipped, so if the chosen slot is null, every module that exists ends
			// up inactive.
			if (ObjModule[i] != null)
				ObjModule[i].SetActive(i == select);
		}
	}

	/// <summary>
	/// 표시물이 없는 출현 자리: 그 종류의 자리 중 하나. 표시물이 있으면 null (MapManager 가 표시물에서 고른다).
	/// </summary>
	public Transform GetSpawnPos(SPAWN_TYPE _Type)
	{
		GameObject spawn = null;
		switch (_Type)
		{
			case SPAWN_TYPE.SKY: spawn = ObjSpawn_Sky; break;
			case SPAWN_TYPE.GROUND: spawn = ObjSpawn_Ground; break;
			case SPAWN_TYPE.WALL: spawn = ObjSpawn_Wall; break;
			case SPAWN_TYPE.GROUND_WALL: spawn = ObjSpawn_Ground_Wall; break;
			case SPAWN_TYPE.PORTAL: spawn = ObjSpawn_Portal; break;
		}

		// A kind whose object has any renderer in its subtree, including on itself, returns null.
		// An unlisted type leaves spawn null and also returns null.
		if (spawn == null || spawn.GetComponentsInChildren<Renderer>().Length > 0)
			return null;

		Transform trn = spawn.transform;
		// With no children the anchor itself is the position. Otherwise one child is picked
		// uniformly; for example, three children give index 0, 1 or 2.
		if (trn.childCount == 0)
			return trn;

		return trn.GetChild(Random.Range(0, trn.childCount));
	}

	private GameObject FindSpawn(string name)
	{
		// Transform.Find matches direct children by name, or a path.
		Transform trn = ObjSpawn.transform.Find(name);
		return trn != null ? trn.gameObject : ObjSpawn;
	}
}
