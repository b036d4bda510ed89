/*
 * Wraps a NavMeshAgent on the same GameObject and keeps its own copy of the movement settings so
 * they can be reapplied. Speed, acceleration and angular speed reach the agent multiplied by
 * fTimeScale, while radius and stopping distance go unscaled. SetPath or SetData must give the
 * component an agent first; until then SetDestination, SetStop and SetEnable do nothing, and the
 * checks report the unit as stopped or its path as incomplete.
 */
using UnityEngine;
using UnityEngine.AI;



//-- NavMeshUnit ---------------------------------------------------------
public class NavMeshUnit : MonoBehaviour
{
    public NavMeshAgent	navMeshAgent;
	public float fTimeScale;
	public float fSpeed;
	public float fRadius;
    public float fStopDistance;
    public float fAcceleration;
	public float fAngularSpeed;

    //-- function ------------------------------------------------------
    // 속성
    public float Speed { get { return fSpeed; } }
    public float TimeScale { get { return fTimeScale; } }
    public float Radius { get { return fRadius; } }
    public float StopDistance { get { return fStopDistance; } }
    public float Acceleration { get { return fAcceleration; } }
    public float AngularSpeed { get { return fAngularSpeed; } }

    // 목표설정
    public void SetDestination( Vector3 _vPos )
    {
        if( navMeshAgent == null || !navMeshAgent.enabled )
            return;

        navMeshAgent.SetDestination( _vPos );
    }

    // 속도설정
    public void SetSpeed( float _fSpeed )
    {
        fSpeed = _fSpeed;
        
        if( navMeshAgent != null )
        {
            // Example: fSpeed 4 with fTimeScale 0.5 gives an agent speed of 2; a time scale left
            // at 0 gives speed 0.
            navMeshAgent.speed = fSpeed * fTimeScale;
        }
    }

    // 시간속절 설정
    public void SetTimeScale( float _fScale )
    {
        fTimeScale = _fScale;
        
        if( navMeshAgent != null )
        {
            navMeshAgent.speed = fSpeed * fTimeScale;
        }
    }

    // 속도/시간속절 설정
    public void SetSpeedScale( float _fSpeed, float _fScale )
    {
        fSpeed = _fSpeed;
        fTimeScale = _fScale;

        if( navMeshAgent != null )
        {
            navMeshAgent.speed = fSpeed * fTimeScale;
        }
    }

    // 경로 완료여부(네비메쉬가 생성됐으면 true 생성 안됐으면 false)
    public bool IsPathComplete()
    {
        if( navMeshAgent == null )
            return false;

        // Partial and invalid paths both give false.
        if( navMeshAgent.pathStatus == NavMeshPathStatus.PathComplete )
            return true;

        return false;
    }

    // 네비게이터 컴포넌트 생성
    public void SetPath()
    {
        if( navMeshAgent == null )
        {
            // Reuses an agent already on the object and adds one only when none exists.
            navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
            if( navMeshAgent == null )
            {
                navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
            }
        }
    }

    // 경로 잠시 초기화 함
    public bool ResetPath()
    {
        // This component is re-enabled even when there is no agent and false is returned.
        enabled = true;

        if( navMeshAgent == null )
            return false;

        navMeshAgent.enabled = true;
        navMeshAgent.ResetPath();
        return true;
    }

    public void SetData( float _fSpeed, float _fStopDistance, float _fRadius, float _fAcceleration, float _fAngularSpeed)
    {
        // 값 복사
        fSpeed = _fSpeed;
        fRadius = _fRadius;
        fStopDistance = _fStopDistance;
        fAcceleration = _fAcceleration;
        fAngularSpeed = _fAngularSpeed;

        // 에이전트 체크
        if( navMeshAgent == null )
        {
            // Unlike SetPath, this does not look for an existing agent on the object; fTimeScale
            // is not changed here, so the current scale applies in ApplyNavData.
            navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
        }

        // 변경된 값을 적용 함
        ApplyNavData();
    }

    // 도착 지점 조정시
    public void SetStopDistance( float _fStopDistance )
    {
        fStopDistance = _fStopDistance;

        ApplyNavData();
    }

    // 데이터를 Nav에 적용
    public void ApplyNavData()
    {
        if( navMeshAgent != null )
        {
            navMeshAgent.speed          = fSpeed * fTimeScale;
            navMeshAgent.stoppingDistance = fStopDistance;
            navMeshAgent.radius         = fRadius;
            navMeshAgent.acceleration   = fAcceleration * fTimeScale;
            navMeshAgent.angularSpeed   = fAngularSpeed * fTimeScale;
        }
    }

    // 멈추기 TF
    public void SetStop( bool _bStop )
    {
        // IsNULL also rejects a disabled agent or an invalid path, so isStopped is only set on an
        // agent that can follow a path.
        if( IsNULL() )
            return;

        navMeshAgent.isStopped = _bStop;
    }

    //-- isCheck -------------------------------------------------------
    // 멈춤 체크
    public bool IsStop()
    {
        if (navMeshAgent == null || !navMeshAgent.enabled || navMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid)
            return true;

        // An infinite remaining distance counts as stopped rather than being compared below.
        if (float.IsInfinity(navMeshAgent.remainingDistance))
            return true;

        // Example: 0.3 remaining against a stopping distance of 0.5 reports stopped even if the
        // agent is still moving; otherwise the agent's isStopped flag decides.
        if (navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
            return true;

        return navMeshAgent.isStopped;
    }

    // 네비 체크
    public bool IsNULL()
    {
        if( navMeshAgent == null || !navMeshAgent.enabled || navMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid )
            return true;


        return false;
    }

    public void SetEnable( bool _bEnable)
    {
        if( navMeshAgent == null )
            return;

        navMeshAgent.enabled = _bEnable;
    }

    public bool IsEnable()
    {
        // Expects an agent to be assigned already, as there is no null check here.
        return navMeshAgent.enabled;
    }
}
