/*
 * Animates a pooled soul effect from a start point up to a waypoint, then toward a target, and
 * reports gold for the given unit when it finishes. Init loads the effect and runs Simulate on
 * GameManager.Inst, so the motion does not depend on this component's own coroutines. Simulate
 * ends on arrival, on a missing soul or target, or after 4 seconds. Unless the soul is already
 * gone, it then releases the effect and sends GainGold once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BigInt = Core.BigInt.BigInteger;

public class SoulCollect : MonoBehaviour
{
    private GameObject soul;
    private Transform target;
    private TrailRenderer soulTrail;
    private Coroutine co_Simulate;
    private Vector3 wayPoint = Vector3.zero;
    private bool riseTrigger;
    private bool moveToTargetTrigger;
    private BigInt GainGold = new BigInt();
    private float lifeTime;
    private int UnitIdx;

    public void Init(Vector3 _startPos, Transform _target, int _idx, BigInt _GainGold)
    {
        // A run still in progress is cancelled and its effect released without sending its gold.
        if (co_Simulate != null)
        {
            if(soul != null)
            {
                Global.Manager.Resource.Release(soul, false);
                soul = null;
            }

            GameManager.Inst.StopCoroutine(co_Simulate);
            co_Simulate = null;
        }

        UnitIdx = _idx;
        GainGold = _GainGold;

        soul = Global.Manager.Resource.LoadResource("Effect/Soul", true);
        soul.transform.position = Vector3.zero;
        soul.SetActive(true);
        soul.transform.position = _startPos;
        // The waypoint sits straight above the start by soulWaypointHeight.
        wayPoint = new Vector3(_startPos.x, _startPos.y + GlobalInspector.Instance.soulWaypointHeight, _startPos.z);
        target = _target;

        if (soulTrail == null)
        {
            soulTrail = soul.GetComponent<TrailRenderer>();
        }

        riseTrigger = true;
        moveToTargetTrigger = false;
        lifeTime = 0f;

        co_Simulate = GameManager.Inst.StartCoroutine(Simulate());
    }

    private IEnumerator Simulate()
    {
        while (true)
        {
            if (soul == null || target == null)
                break;

            lifeTime += Time.deltaTime;

            if (riseTrigger)
            {
                // A Lerp with a per-frame fraction eases out, closing a share of the remaining gap
                // each frame, so the 0.1 threshold is what ends this phase.
                soul.transform.position = Vector3.Lerp(soul.transform.position,
                    wayPoint, Time.deltaTime * GlobalInspector.Instance.soulFirstMoveDelta);

                if (wayPoint.y - soul.transform.position.y <= 0.1f)
                {
                    riseTrigger = false;
                    moveToTargetTrigger = true;
                }
            }

            if (moveToTargetTrigger)
            {
                soul.transform.position = Vector3.Lerp(soul.transform.position,
                    target.position, Time.deltaTime * GlobalInspector.Instance.soulSecondMoveDelta);

                if ((target.position - soul.transform.position).magnitude <= 0.25f)
                {
                    moveToTargetTrigger = false;
                    soul.SetActive(false);
                    break;
                }
            }

            // The timeout ends the flight wherever the soul is, so the gold is still sent even if
            // the target is never reached.
            if (lifeTime > 4f)
            {
                soul.SetActive(false);

                Global.Manager.Resource.Release(soul, false);
                Global.Manager.Battle.Now.SendStageGainGold(UnitIdx, GainGold);
                soul = null;
                break;
            }

            yield return null;
        }

        // Reached after the arrival break or a missing target; the timeout path has already set
        // soul to null, so the gold is not sent twice.
        if (soul != null)
        {
            Global.Manager.Resource.Release(soul, false);
            Global.Manager.Battle.Now.SendStageGainGold(UnitIdx, GainGold);
            soul = null;
        }
    }
}
