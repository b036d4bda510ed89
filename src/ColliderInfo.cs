/*
 * Data carried by a trigger collider: owning unit, target group, sound index, destroy flag and
 * particle-stop callback.
 */
using UnityEngine;

public class ColliderInfo : MonoBehaviour
{
    public App.Unit.NewGameUnit GameUnit { get; set; }
    public App.Enum.UNIT_GROUP TargetGroup { get; set; }

    public bool CollisionWithDestroy { get; set; }
    public int SoundIndex { get; set; }
    public System.Action ParticleStopDelegate;
}
