/*
 * Drives a NavMeshAgent toward a target GameObject and moves it across off-mesh links by hand.
 * SetMoveTarget stores the target and issues a first destination. An outside caller then calls
 * MoveToTarget repeatedly, which re-aims at the target's current position and clears the target
 * once it is within stopping distance. The Start coroutine runs every frame for the object's life,
 * crossing any link in the chosen style and then marking the link complete. bStop and
 * bComplateNavMeshLink are the flags these paths share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static Global;

[RequireComponent(typeof(NavMeshAgent))]
public class SimpleNavMeshAgent : MonoBehaviour
{
    private NavMeshAgent agent;
    [SerializeField]
    GameObject objMoveToTarget;

    public OffMeshLinkMoveMethod method = OffMeshLinkMoveMethod.NormalSpeed;
    
    private bool bStop = false;
    
    public bool IsStop()
    {
        return bStop;
    }
    
    public void AgentClear()
    {
        bStop = false;

        if (agent == null)
        {
            agent = GetComponent<NavMeshAgent>();
        }

        if (agent.enabled == false)
        {
            return;
        }
    }

    public bool IsTarget()
    {
        return objMoveToTarget != null;
    }

    /// <summary>
    /// Automatic link traversal is turned off so this loop handles it: the coroutine yields while a
    /// link is crossed, then CompleteOffMeshLink hands control back to the agent.
    /// </summary>
    IEnumerator Start()
    {
        if (agent == null)
        {
            agent = GetComponent<NavMeshAgent>();
        }

        agent.autoTraverseOffMeshLink = false;

        while (true)
        {
            if (agent.isOnOffMeshLink)
            {
                if (method == OffMeshLinkMoveMethod.NormalSpeed)
                    yield return StartCoroutine(NormalSpeed(agent));
                else if (method == OffMeshLinkMoveMethod.Parabola)
                    yield return StartCoroutine(Parabola(agent, 2.0f, 0.5f));
                agent.CompleteOffMeshLink();
                bComplateNavMeshLink = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// False from SetMoveTarget until the next off-mesh link finishes or Reset runs.
    /// </summary>
    private bool bComplateNavMeshLink = true;
    public bool IsComplateNavLink()
    {
        return bComplateNavMeshLink;
    }

    /// <summary>
    /// Only raises the flag that makes MoveToTarget return early, and leaves the agent's path
    /// untouched.
    /// </summary>
    public void MoveStop()
    {
        if (agent == null || agent.enabled == false)
        {
            return;
        }
        bStop = true;
    }

    public void Reset()
    {
        bStop = false;
        bComplateNavMeshLink = true;

        objMoveToTarget = null;
    }

    public void ClearMoveTarget()
    {
        MoveStop();

        objMoveToTarget = null;
    }

    IEnumerator _SetMoveTarget()
    {
        if (objMoveToTarget != null)
        {
            agent.SetDestination(objMoveToTarget.transform.position);
        }

        yield return null;
    }

    /// <summary>
    /// transform.parent must exist; with an inactive parent the call does nothing and keeps the old
    /// target.
    /// </summary>
    public void SetMoveTarget(GameObject _obj)
    {
        if (!transform.parent.gameObject.activeInHierarchy)
        {
            return;
        }

        objMoveToTarget = _obj;
        
        if (agent == null)
        {
            agent = GetComponent<NavMeshAgent>();
        }

        bComplateNavMeshLink = false;

        bStop = false;

        StartCoroutine(_SetMoveTarget());
    }

    public void MoveToTarget()
    {
        if (bStop)
            return;

        if (!agent || !agent.isActiveAndEnabled)
            return;

        if (!agent.enabled)
        {
            return;
        }

        if (!objMoveToTarget)
            return;


        agent.SetDestination(objMoveToTarget.transform.position);

        // pathPending is checked so that a freshly requested path, whose remainingDistance is not
        // yet computed, does not count as arrival.
        if (!agent.pathPending &&
            agent.remainingDistance < agent.stoppingDistance)
        {
            ClearMoveTarget();
        }
    }
    
    IEnumerator NormalSpeed(NavMeshAgent agent)
    {
        OffMeshLinkData data = agent.currentOffMeshLinkData;
        Vector3 endPos = data.endPos + Vector3.up * agent.baseOffset;
        // Moves at agent.speed per second, so at speed 3.5 and 60 frames a second that is about
        // 0.058 units a frame, ending exactly on endPos because MoveTowards does not overshoot.
        while (agent.transform.position != endPos)
        {
            agent.transform.position = Vector3.MoveTowards(agent.transform.position, endPos, agent.speed * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator Parabola(NavMeshAgent agent, float height, float duration)
    {
        OffMeshLinkData data = agent.currentOffMeshLinkData;
        Vector3 startPos = agent.transform.position;
        Vector3 endPos = data.endPos + Vector3.up * agent.baseOffset;
        float normalizedTime = 0.0f;
        while (normalizedTime < 1.0f)
        {
            // The term 4(t - t²) is 0 at both ends and 1 at t = 0.5, so with height 2 and duration
            // 0.5 the arc peaks 2 units up after 0.25 seconds.
            float yOffset = height * 4.0f * (normalizedTime - normalizedTime * normalizedTime);
            agent.transform.position = Vector3.Lerp(startPos, endPos, normalizedTime) + yOffset * Vector3.up;
            normalizedTime += Time.deltaTime / duration;
            yield return null;
        }
    }
    
    public void Refresh()
    {
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        if (agent)
        {
            agent.ResetPath();
        }
    }

    /// <summary>
    /// Waits 2 seconds times GetReversCurrentSpeed, for example 1 second for a value of 0.5.
    /// </summary>
    IEnumerator SetNextStage()
    {
        yield return new WaitForSeconds(2.0f * Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
    }
}
