/*
 * When the Obstacle reports being stepped on, the ball becomes a free, solid physics body. It is
 * pushed away from the foot and spun, posts mission events and plays a sound.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Obstacle))]
[RequireComponent(typeof(Rigidbody))]
public class BallBehavior : MonoBehaviour
{
    public bool wasKicked = false;

    private Obstacle _obstacle;
    private Rigidbody _rigidbody;
    /// <summary>
    /// Counts the kicks on this ball alone; it is posted as the same-ball mission value.
    /// </summary>
    private int _kicks;

    void Awake()
    {
        _obstacle = Require.Component<Obstacle>(this);
        _obstacle.onSteppedOnEvent += Kick;
        _rigidbody = Require.Component<Rigidbody>(this);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Kick(FootController foot)
    {
        _kicks++;
        wasKicked = true;
        _rigidbody.isKinematic = false;
        _obstacle.GetComponentInChildren<Collider>().isTrigger = false;

        // Points from the foot to the ball on the ground plane. With the foot at (0,0,0) and the
        // ball at (3,1,4), this gives (0.6,0,0.8).
        var kickDirection = -(foot.transform.position - transform.position).withY(0).normalized;
        _rigidbody.AddForce(kickDirection * MonoSingleton<GameManager>.i.settings.obstacle.ball.kickForce, ForceMode.Force);
        // Turning the push direction 90° about Y gives the horizontal axis at right angles to it,
        // so the torque spins the ball along the push.
        _rigidbody.AddTorque(Quaternion.Euler(0, 90, 0) * kickDirection * MonoSingleton<GameManager>.i.settings.obstacle.ball.kickForceRotational, ForceMode.Force);
        MonoSingleton<MissionManager>.i.PostEvent(MissionManager.MissionEvent.ballKick, 1f);
        MonoSingleton<MissionManager>.i.PostEvent(MissionManager.MissionEvent.ballKicksOnSameBall, _kicks);
        MonoSingleton<SoundManager>.i.PlayRandom(MonoSingleton<SoundManager>.i.ball);
    }
}
