/*
 * A cockroach obstacle wanders in random curves; stepping on it sets it stomped, which stops
 * Update, credits coins and run stats, and flattens it.
 */
using UnityEngine;

[RequireComponent(typeof(Obstacle))]
public class CockroachBehavior : MonoBehaviour
{
    public bool stomped;

    float _speed, _turn;

    void Awake()
    {
        // Subscribed in Awake, so a stomp is caught even before Start runs.
        Require.Component<Obstacle>(this).onSteppedOnEvent += Stomp;
    }

    void Start()
    {
        var bug = GameManager.i.settings.obstacle.bug;
        _speed = bug.speed.Random();
        // The turn rate picks a random sign, so half the bugs start curving each way.
        _turn = bug.rotationSpeed.Random() * (Random.value < 0.5f ? -1f : 1f);
    }

    // Scurries in curves, changing its turn direction about once a second.
    void Update()
    {
        if (stomped) return;
        if (Random.value < Time.deltaTime) _turn = -_turn;
        transform.Rotate(0f, _turn * Time.deltaTime, 0f);
        transform.position += transform.forward * _speed * Time.deltaTime;
    }

    // Does not trip: a stomp pays coins once and leaves the cockroach flat.
    void Stomp(FootController foot)
    {
        // Guard against repeated step events: coins and stats count once per cockroach.
        if (stomped) return;
        stomped = true;
        var gm = GameManager.i;
        gm.cockroachesThisRun++;
        gm.AddCoins(gm.settings.obstacle.cockroach.coins);
        AchievementsManager.ReportCockroach();
        MissionManager.i.PostEvent(MissionManager.MissionEvent.cockroachStomp, 1f);
        SoundManager.i.PlayRandom(SoundManager.i.cockroach);
        var s = transform.localScale;
        // E.g. scale (1,1,1) becomes (1.2,0.1,1.2).
        transform.localScale = new Vector3(s.x * 1.2f, s.y * 0.1f, s.z * 1.2f);
    }
}
