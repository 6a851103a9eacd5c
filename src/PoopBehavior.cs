using UnityEngine;

[RequireComponent(typeof(Obstacle))]
public class PoopBehavior : MonoBehaviour
{
    void Awake()
    {
        Require.Component<Obstacle>(this).onSteppedOnEvent += StepIn;
    }

    // Does not trip: every later step of the run counts as a poop step (GameManager.RegisterFoot).
    void StepIn(FootController foot)
    {
        GameManager.i.steppedInPoop = true;
        MissionManager.i.PostEvent(MissionManager.MissionEvent.stepOnPoop, 1f);
        SoundManager.i.PlayRandom(SoundManager.i.poop);
    }
}
