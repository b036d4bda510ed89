/*
 * Gives a particle system a trigger sphere that follows its first live particle, so physics
 * contacts can be tied to the effect. OnEnable builds the child collider object once and fills its
 * ColliderInfo from the inspector fields. SetGameUnit and OnDisable set and clear the unit on that
 * ColliderInfo. Each LateUpdate syncs the radius and position, and hides the collider while no
 * particle is alive. ParticleStop is handed to the ColliderInfo so whoever receives the contact
 * can clear the effect.
 */
using System;
using UnityEngine;

public class ParticleTrigger : MonoBehaviour
{
    private Rigidbody rb;
    private SphereCollider sc;
    private ParticleSystem ps;
    private ParticleSystem.Particle[] particles;
    private ColliderInfo ci = null;
    private GameObject colliderObject = null;

    public App.Enum.UNIT_GROUP targetGroup;
    public float colliderRadius = 0.5f;
    public Vector3 offset = Vector3.zero;
    public int soundIndex = 0;
    public bool collisionWithDestroy = true;


    void OnEnable()    
    {
        if (ps == null)
        {
            ps = GetComponent<ParticleSystem>();
        }

        // The null check builds the collider only on the first enable and later enables reuse it,
        // so changes to targetGroup, soundIndex or collisionWithDestroy made after that are not
        // copied again.
        if(colliderObject == null) 
        {
            colliderObject = new GameObject("ParticleCollider");

            sc = colliderObject.AddComponent<SphereCollider>();
            sc.isTrigger = true;
            sc.transform.localPosition = Vector3.zero;
            sc.transform.localRotation = Quaternion.Euler(Vector3.zero);
            sc.transform.localScale = Vector3.one;

            // Unity sends trigger messages only when a Rigidbody is involved, and gravity is off
            // so the body does not fall.
            rb = colliderObject.AddComponent<Rigidbody>();
            rb.useGravity = false;

            ci = colliderObject.AddComponent<ColliderInfo>();
            ci.TargetGroup = targetGroup;
            ci.CollisionWithDestroy = collisionWithDestroy;
            ci.SoundIndex = soundIndex;

            colliderObject.gameObject.transform.SetParent(this.gameObject.transform);
            ci.ParticleStopDelegate = ParticleStop;
        }
    }

    void OnDisable()
    {
        if (ci)
        {
            ci.GameUnit = null;
        }
    }


    public void SetGameUnit(App.Unit.NewGameUnit _gameUnit)
    {
        if (ci)
        {
            ci.GameUnit = _gameUnit;
        }
    }

    void LateUpdate()
    {
        //size update
        if (sc.radius != colliderRadius)
        {
            sc.radius = colliderRadius;
        }

        //particle update
        if (particles == null || particles.Length < ps.main.maxParticles)
        {
            particles = new ParticleSystem.Particle[ps.main.maxParticles];
        }
        int numParticlesAlive = ps.GetParticles(particles);

        //collider
        bool enableCollider= numParticlesAlive > 0 ? true : false;

        // With zero live particles the collider object is deactivated, so an idle effect cannot
        // trigger contacts.
        colliderObject.SetActive(enableCollider);
        if (enableCollider)
        {
            sc.transform.localPosition = particles[0].position + this.offset;
        }
    }

    public void ParticleStop()
    {
        if (ps)
        {
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

}
