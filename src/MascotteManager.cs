/*
 * Moves, rotates and animates the mascot through a MonsterLove state machine that calls the
 * State_Enter and State_Exit methods by name. SetState is the entry point for transitions.
 * Entering Talking starts a coroutine that plays random voice clips until a final clip has played
 * in TalkingFinal, then returns the machine to Idle.
 */
using UnityEngine;
using MonsterLove.StateMachine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MascotteManager : MonoSingleton<MascotteManager>
{
    /// <summary>
    /// The explicit values make Lookingback 3 and TalkingFinal 4.
    /// </summary>
    public enum States
    {
        Hidden,
        Idle,
        Talking,
        TalkingFinal = 4,
        Lookingback = 3
    }
    public SkinnedMeshRenderer skin;
    public Dictionary<string, MascotteEntrySO> dictionary;
    public bool mute;

    private Animator _animator;
    private StateMachine<States> _fsm;
    private Coroutine _talkingCoroutine;

    public override void AwakeSingleton()
    {
        _animator = GetComponentInChildren<Animator>();
        _fsm = StateMachine<States>.Initialize(this, States.Hidden);
        // Starts at y -1, the height Hidden_Enter tweens to, matching the initial Hidden state.
        transform.localPosition = transform.localPosition.withY(-1f);

        Init();
    }

    void Start()
    {
    }

    void Init()
    {
        var entries = Resources.LoadAll<MascotteEntrySO>(string.Empty);
        dictionary = new Dictionary<string, MascotteEntrySO>();

        foreach (var entry in entries)
        {
            // Keys are lowercase asset names, so a later entry with the same lowercased name
            // replaces an earlier one.
            dictionary[entry.name.ToLower()] = entry;
        }
    }

    void Update()
    {

    }

    public void SetState(States newState)
    {
        _fsm.ChangeState(newState);
    }

    void Hidden_Enter()
    {
        // This also stops the talking coroutine, so hiding mid-sentence ends the clip loop.
        StopAllCoroutines();

        _animator.speed = 1f;
        _animator.SetTrigger("idle");
        transform.DOLocalMoveY(-1f, 0.3f).SetEase(Ease.InBack);
    }

    void Hidden_Exit()
    {
        transform.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutBack);
    }

    void Idle_Enter()
    {
        if (_talkingCoroutine != null) StopCoroutine(_talkingCoroutine);
        _animator.SetInteger("talkid", 0);

        _animator.speed = 1f;
        _animator.SetTrigger("idle");
    }

    void Talking_Enter()
    {
        if (_talkingCoroutine != null) StopCoroutine(_talkingCoroutine);
        _talkingCoroutine = StartCoroutine(TalkingCoroutine());
    }

    void Talking_Exit()
    {
    }

    void TalkingFinal_Exit()
    {
        StopCoroutine(_talkingCoroutine);
        _animator.SetInteger("talkid", 0);
        _animator.speed = 1f;
    }

    void Lookingback_Enter()
    {
        transform.DOLocalRotate(Vector3.up * 300f, 0.2f).SetEase(Ease.InOutCubic);
    }

    void Lookingback_Exit()
    {
        transform.DOLocalRotate(Vector3.up * 180f, 0.2f).SetEase(Ease.InOutCubic);
    }

    IEnumerator TalkingCoroutine()
    {
        var last = 0;

        var finalPlayed = false;

        while (true)
        {
            var length = 0f;

            if (_fsm.State == States.TalkingFinal)
            {
                _animator.SetInteger("talkid", 0);
                _animator.speed = 1f;
                yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));

                finalPlayed = true;
                length = MonoSingleton<SoundManager>.i.PlayRandomAndReturnLength(MonoSingleton<SoundManager>.i.trippyFinalWords, mute);
            }else
            {
                length = MonoSingleton<SoundManager>.i.PlayRandomAndReturnLength(MonoSingleton<SoundManager>.i.trippyWords, mute);
                // Speed is 3 divided by the clip length. For example, a 1.5 s clip gives speed 2.
                _animator.speed = (1f/length)*3f;
            }
            var next = last;

            while (next == last)
            {
                // The integer Random.Range excludes its maximum, so ids run from 1 to 4, and
                // redrawing keeps each id different from the last one. On the first pass last is
                // 0, so any id is accepted.
                next = Random.Range(1, 5);
            }

            _animator.SetInteger("talkid", next);
            _animator.SetTrigger("talk");



            last = next;
            yield return new WaitForSeconds(length);

            // The final clip is waited out in full before leaving. finalPlayed stops a switch to
            // TalkingFinal during an ordinary clip's wait from ending the loop before a final clip
            // plays.
            if (_fsm.State == States.TalkingFinal && finalPlayed)
            {
                break;
            }
        }

        _fsm.ChangeState(MascotteManager.States.Idle);
    }

}
