/*
 * Mirrors a soul's world position into an inspector-visible field every LateUpdate; InitDebugData
 * must supply the soul before the first LateUpdate runs.
 */
using UnityEngine;

public class SoulDebug : MonoBehaviour
{
    [SerializeField] private GameObject startObj;
    [SerializeField] private GameObject targetObj;
    [SerializeField] private Vector3 startPos;
    [SerializeField] private Vector3 soulPos;
    private GameObject soul;

    public void InitDebugData(GameObject _startObj, GameObject _targetObj, Vector3 _startPos, GameObject _soul)
    {
        startObj = _startObj;
        targetObj = _targetObj;
        startPos = _startPos;
        soul = _soul;
    }

    void LateUpdate()
    {
        soulPos = soul.transform.position;
    }
}
