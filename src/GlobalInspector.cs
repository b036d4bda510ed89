using UnityEngine;

/// <summary>
/// 인스펙터에서 조정하는 전역 값 (게임 속도, 맵 블록, 연출 시간).
/// 씬에 없으면 처음 읽을 때 만든다.
/// </summary>
public class GlobalInspector : MonoBehaviour
{
	private static GlobalInspector instance;
	public static GlobalInspector Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<GlobalInspector>();
				if (instance == null)
				{
					GameObject go = new GameObject("GlobalInspector");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<GlobalInspector>();
				}
			}
			return instance;
		}
	}

	// 게임 속도 (CONST Game_Speed_2, Game_Speed_3) 와 그 역수
	public float GAMESPEED_X1 = 1.0f;
	public float GAMESPEED_X2 = 1.5f;
	public float GAMESPEED_X3 = 2.25f;
	public float GAMESPEED_X1_ = 1.0f;
	public float GAMESPEED_X2_ = 1.0f / 1.5f;
	public float GAMESPEED_X3_ = 1.0f / 2.25f;

	// 필살기 연출 중 유닛 속도
	public float GAME_LETHAL_TIME_ = 0.3f;

	// 맵
	public int MaxBlock = 10;
	public float BlockSize = 28f;
	public int MaxStage = 10;

	// 스테이지 진행
	public float JumpCheckTime = 1.0f;
	public float TestJumpTime = 1.0f;
	public float knockBackTime = 0.5f;
	public int nMaxNPCCount = 10;
	public float NPC_Spawn_Time = 0.5f;

	// 소울 연출
	public float soulWaypointHeight = 2.0f;
	public float soulFirstMoveDelta = 5.0f;
	public float soulSecondMoveDelta = 10.0f;
}
