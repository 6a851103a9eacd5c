/*
 * Runs a play session as a state machine over the two FootControllers. The states are Disabled,
 * WaitForFirstTouches, NoFingers, OneFinger and BothFingers. Each frame the active state's Update
 * reads touches from SmoofInputHelper, skips touches over UI, and turns them into drop, slide or
 * lift calls on the feet. It then picks the next state from which feet hold a finger (fingerID
 * other than -1). A hit on danger or an obstacle ends the run by entering Disabled. ResetGameState
 * prepares a fresh run, and Continue resets while carrying the distance and counters forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.EventSystems;

[ScriptOrder(-99)]
public class GameManager : MonoSingleton<GameManager> {

    /// <summary>
    /// Indexes into _feet, valid only because AwakeSingleton adds the left foot first and the right
    /// foot second.
    /// </summary>
    public const int LEFT = 0,
                     RIGHT= 1;

    [Header("REFERENCES")]
    public SettingsSO      settings;
    public DestinationPointer destinationPointer;
    public Yardline        yardlineMain;
    public Yardline        yardlineTop;
    
    [Header("RUNTIME")]
    public AvatarListSO avatarList;

    /// <summary>
    /// Mirrors the state machine's current state each frame so it can be read in the inspector.
    /// </summary>
    [ReadOnly] public string     stateDebug;
    [ReadOnly] public Obstacle   hitObstacle;
    [ReadOnly] public FootController hitFoot;
    [ReadOnly] public int     coinsCollectedThisRun;
    [ReadOnly] public int     cockroachesThisRun;
    [ReadOnly] public int     poopstepsThisRun;
    /// <summary>
    /// Grows only while the state is not Disabled; ResetGameState and DelayedStartGame set it back
    /// to zero.
    /// </summary>
    [ReadOnly] public float   timeSinceRunStarted;
    /// <summary>
    /// Cleared only in ResetGameState; while it stays true, every foot drop in RegisterFoot adds a
    /// poopstep.
    /// </summary>
    [ReadOnly] public bool    steppedInPoop;

    /// <summary>
    /// While true, ResetGameState skips the shoe shuffle; ResetGameState clears it, which is why
    /// Continue sets it again after resetting.
    /// </summary>
    public bool              isContinuing;
    /// <summary>
    /// One-shot: blocks the shuffle for a single ResetGameState call, which then clears it.
    /// </summary>
    public bool              preventNextShuffle;
    /// <summary>
    /// Set on each ResetGameState to the preferred skin of the shoe chosen for that run.
    /// </summary>
    public SkinSO            lastShoeToStartARun;
    
    private List<FootController>    _feet;
    private float                   _timeSinceLastSpeedIncrease;
    private StateMachine<States>    _fsm;

    /// <summary>
    /// Keeps the in-game UI hide in Update to one trigger per run; cleared by ResetGameState and
    /// DelayedStartGame.
    /// </summary>
    private bool _hasTriggeredStart;

    public enum States {
        Disabled,
        WaitForFirstTouches,
        NoFingers,
        OneFinger,
        BothFingers,
    }

    public enum CauseOfDeath {
        fire,
        obstacle,
    }

    public FootController footL => feet[LEFT];
    public FootController footR => feet[RIGHT];
    public AvatarBaseSO avatar => ProgressManager.GetShoe();
    public List<FootController> feet => _feet;
    public StateMachine<States> fsm => _fsm;
    public States state => _fsm.State;

    public override void AwakeSingleton() {
        // MonsterLove binds handlers by name, so methods such as OneFinger_Update and
        // Disabled_Exit run for their state without being called here.
        _fsm  = StateMachine<States>.Initialize(this, States.Disabled);

        _feet = new List<FootController>();
        _feet.Add(Require.UniqueGameObjectWithTag("LeftFoot")
                         .GetComponent<FootController>());
        _feet.Add(Require.UniqueGameObjectWithTag("RightFoot")
                         .GetComponent<FootController>());
    }

    private void Start() {
        ProgressManager.SetShoe(ProgressManager.GetShoe());
    }

    private void Update() {
        // Editor-only shortcut: pressing C runs Continue.
        if (Application.isEditor && Input.GetKeyDown(KeyCode.C)) {
            Continue();
        }
        
        stateDebug = _fsm.State.ToString();
        
        if (state != States.Disabled) {
            timeSinceRunStarted += Time.deltaTime;

            // DeltaAngle wraps the camera angle into -180..180 before the check. A rotation of 330
            // gives -30, which is not past 30, while 325 gives -35 and triggers, but only once
            // more than 1.7 seconds have run.
            if (!_hasTriggeredStart
               && Mathf.Abs(
                    Mathf.DeltaAngle(
                        0, 
                    MonoSingleton<CameraManager>.i.GetRelativeRotation())) > 30
               && timeSinceRunStarted > 1.7f) {
                _hasTriggeredStart = true;
                MonoSingleton<UiManager>.i.ingameUI.ShowHideAnimated(false);
            }                
        }
    }
    
    /// <summary>
    /// The instance check lets this run even when UiManager is not yet instantiated and awake, as
    /// can happen when Disabled is the initial state.
    /// </summary>
    private void Disabled_Enter() {
        if (MonoSingleton<UiManager>.IsInstantiatedAndAwake()) {
            MonoSingleton<UiManager>.i.ingameUI.ForceHide();
        }
    }
    
    /// <summary>
    /// Leaving Disabled destroys the obstacle kept from the last death and clears the reference, so
    /// GetCauseOfDeath reads fire for the new run.
    /// </summary>
    private void Disabled_Exit() {
        if (hitObstacle != null) {
            Destroy(hitObstacle.gameObject);
        }
        hitObstacle = null;
    }

    /// <summary>
    /// Waits for the first foot to be placed. On editor and desktop players only Began clicks
    /// count, and they must land on a foot because there is no fallback candidate here. On devices,
    /// Began drops a foot, Moved or Stationary slides it, and any other phase lifts it.
    /// </summary>
    private void WaitForFirstTouches_Update() {
        List<GlitchTouch> touches = SmoofInputHelper.GetTouches();

        foreach (var touch in touches) {
            if (IsPointerOverGameObject(touch.fingerId)) {
                continue;
            }
            
            if (Application.isEditor                                ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer) {
                if (touch.phase == TouchPhase.Began) {
                    EditorToggleRegisterFoot(touch, false);                    
                }           
            } else {
                if (touch.phase == TouchPhase.Began) {
                    PreRegisterFoot(touch);
                } else if (touch.phase == TouchPhase.Moved  ||
                           touch.phase == TouchPhase.Stationary) {
                    SlideFoot(touch);
                } else {
                    UnRegisterFoot(touch, false);
                }
            }
        }

        // The right foot is checked first, so it wins if both got fingers in the same frame. The
        // free foot is marked touched and lifted, and the state moves to OneFinger.
        if (_feet[RIGHT].fingerID != -1) {
            _feet[LEFT].wasTouched = true;
            _feet[LEFT].LiftFoot(true, true);
            MonoSingleton<CameraManager>.i.ResetOffset();
            _fsm.ChangeState(States.OneFinger);
            MonoSingleton<UiManager>.i.StartPlayingFromStartMenu();
        } else if(_feet[LEFT].fingerID != -1) {
            _feet[RIGHT].wasTouched = true;
            _feet[RIGHT].LiftFoot(true, true);
            MonoSingleton<CameraManager>.i.ResetOffset();
            _fsm.ChangeState(States.OneFinger);
            MonoSingleton<UiManager>.i.StartPlayingFromStartMenu();
        }
    }

    private void OneFinger_Enter() {
        SetPivot();
    }

    /// <summary>
    /// Pivots the camera on whichever foot holds a finger, preferring the left. With no foot held
    /// the pivot is left unchanged.
    /// </summary>
    private void SetPivot() {
        if (_feet[LEFT].fingerID != -1) {
            MonoSingleton<CameraManager>.instance.currentPivot = _feet[LEFT].transform;            
        } else if (_feet[RIGHT].fingerID != -1) {
            MonoSingleton<CameraManager>.instance.currentPivot = _feet[RIGHT].transform;            
        }
    }

    /// <summary>
    /// In the editor a click that misses both feet drops the next candidate foot. On devices any
    /// phase other than Began, Moved or Stationary lifts the matching foot.
    /// </summary>
    private void OneFinger_Update() {
        List<GlitchTouch> touches = SmoofInputHelper.GetTouches();
        foreach (var touch in touches) {
            if (IsPointerOverGameObject(touch.fingerId)) {
                continue;
            }
            if (Application.isEditor                                ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer) {
                if (touch.phase == TouchPhase.Began) {
                    bool registered = EditorToggleRegisterFoot(touch, true);
                    if (!registered) {
                        FootController nextFootCandidate = GetNextFootCandidate();
                        // Uses the foot's list index as the finger id, so that foot's fingerID
                        // becomes 0 or 1 and a later click on it matches in UnRegisterFoot.
                        touch.fingerId = _feet.IndexOf(nextFootCandidate);
                        RegisterFoot(touch, nextFootCandidate);
                    }
                }
            } else {
                if (touch.phase == TouchPhase.Began) {
                    PreRegisterFoot(touch);
                } else if (touch.phase == TouchPhase.Moved  ||
                           touch.phase == TouchPhase.Stationary) {
                    SlideFoot(touch);
                } else {
                    UnRegisterFoot(touch);
                }
            }
        }

        if (_feet[LEFT].fingerID != -1 && _feet[RIGHT].fingerID != -1) {
            _fsm.ChangeState(States.BothFingers);
        } else if(_feet[LEFT].fingerID == -1 && _feet[RIGHT].fingerID == -1){
            _fsm.ChangeState(States.NoFingers);
        } else {
            // Still one foot down, but it may be a different foot than last frame, so the pivot is
            // refreshed.
            SetPivot();
        }
    }
    
    private void OneFinger_Exit() {
        // Clears the pivot so no foot stays the camera pivot outside OneFinger.
        MonoSingleton<CameraManager>.instance.currentPivot = null;
    }

    private void NoFingers_Update() {
        // While the UI blocks game input, touches are not read at all and no transition happens
        // this frame.
        if (!MonoSingleton<UiManager>.i.ShouldAllowGameInput()) {
            return;
        }
        List<GlitchTouch> touches = SmoofInputHelper.GetTouches();
        foreach (var touch in touches) {
            if (IsPointerOverGameObject(touch.fingerId)) {
                continue;
            }
            if (Application.isEditor                                ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer) {
                if (touch.phase == TouchPhase.Began) {
                    bool registered = EditorToggleRegisterFoot(touch, true);
                    if (!registered) {
                        FootController nextFootCandidate = GetNextFootCandidate();
                        touch.fingerId = _feet.IndexOf(nextFootCandidate);
                        RegisterFoot(touch, nextFootCandidate);
                    }                    
                }     
            } else {
                // On devices only a new touch matters here; it drops a foot through
                // PreRegisterFoot.
                if (touch.phase == TouchPhase.Began) {
                    PreRegisterFoot(touch);
                }
            }
        }

        if (_feet[LEFT].fingerID != -1 && _feet[RIGHT].fingerID != -1) {
            _fsm.ChangeState(States.BothFingers);
        } else if (_feet[LEFT].fingerID != -1 || _feet[RIGHT].fingerID != -1) {
            _fsm.ChangeState(States.OneFinger);
        }
    }

    /// <summary>
    /// yardLines.length world units equal 10 distance units; with length 5, z 20 gives 40.
    /// ConvertDistanceToZ is the inverse.
    /// </summary>
    public float ConvertZToDistance(float z) {
        return  z / (settings.yardLines.length/10f);
    }

    public float ConvertDistanceToZ(float distance) {
        return distance * (settings.yardLines.length/10f);
    }

    /// <summary>
    /// On devices new touches are ignored while both feet are held, and only Ended or Canceled lift
    /// a foot. In the editor a click on a foot toggles it.
    /// </summary>
    private void BothFingers_Update() {
        List<GlitchTouch> touches = SmoofInputHelper.GetTouches();
        foreach (var touch in touches) {
            if (IsPointerOverGameObject(touch.fingerId)) {
                continue;
            }
            if (Application.isEditor                                ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer) {
                if (touch.phase == TouchPhase.Began) {
                    EditorToggleRegisterFoot(touch, true);
                }                
            } else {
                if (touch.phase == TouchPhase.Moved  ||
                    touch.phase == TouchPhase.Stationary) {
                    SlideFoot(touch);
                } else if (touch.phase == TouchPhase.Ended ||
                           touch.phase == TouchPhase.Canceled) {
                    UnRegisterFoot(touch);
                }    
            }
        }

        if (_feet[LEFT].fingerID == -1 && _feet[RIGHT].fingerID == -1) {
            _fsm.ChangeState(States.NoFingers);
        } else if (_feet[LEFT].fingerID == -1 || _feet[RIGHT].fingerID == -1) {
            _fsm.ChangeState(States.OneFinger);
        }
    }
    

    /// <summary>
    /// Toggles the foot under the pointer: it drops the foot if no finger holds it and lifts it
    /// otherwise. It returns false when no foot was hit so callers can fall back to
    /// GetNextFootCandidate.
    /// </summary>
    private bool EditorToggleRegisterFoot(GlitchTouch touch, bool removeShoe = true) {
        Vector3 position = MonoSingleton<CameraManager>.instance.GetComponentInChildren<Camera>().ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
        FootController footCandidate = DidTouchHitFoot(position);
        if (footCandidate != null) {
            touch.fingerId = _feet.IndexOf(footCandidate);
            if (footCandidate.fingerID == -1) {
                PreRegisterFoot(touch);
            } else {
                UnRegisterFoot(touch, removeShoe);
            }
            return true;
        }
        return false;
    }

    public float GetCurrentCameraDistanceInMeters() {
        // Same scale as ConvertZToDistance, applied to the camera's z position.
        return MonoSingleton<CameraManager>.i.cam.transform.position.z/MonoSingleton<GameManager>.i.settings.yardLines.length*10;
    }

    
    /// <summary>
    /// Drops the foot under the touch if there is one; otherwise it drops whichever foot
    /// GetNextFootCandidate picks.
    /// </summary>
    private void PreRegisterFoot(GlitchTouch touch) {
        Vector3 position = MonoSingleton<CameraManager>.instance.GetComponentInChildren<Camera>().ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
        FootController footCandidate = DidTouchHitFoot(position);

        if (footCandidate != null) {
            RegisterFoot(touch, footCandidate);
        } else {
            RegisterFoot(touch, GetNextFootCandidate());
        }
    }

    private void RegisterFoot(GlitchTouch touch, FootController foot) {
        // Both guards return without dropping, so the touch is ignored silently and fingerIDs stay
        // unchanged.
        if (!MonoSingleton<UiManager>.i.ShouldAllowGameInput()) {
            return;
        }

        if (foot.tutorialPreventDown) {
            return;
        }
        
        Vector3 position = MonoSingleton<CameraManager>.instance.GetComponentInChildren<Camera>().ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
        // The foot receives the touch's finger id, which later Slide and UnRegister calls match
        // against.
        foot.DropFoot(touch.fingerId, position, GetOtherFoot(foot));
        
        if (steppedInPoop) {
            poopstepsThisRun++;
            AchievementsManager.ReportPoopstep();
        }
        
        MonoSingleton<MissionManager>.i.CheckMissionsWhileWalking();
        MonoSingleton<SoundManager>.i.PlayFootstep();
    }

    private void SlideFoot(GlitchTouch touch) {
        foreach (var foot in _feet) {
            // Every foot whose fingerID equals the touch's id follows the touch's world position.
            if (foot.fingerID == touch.fingerId) {
                Vector3 position =  MonoSingleton<CameraManager>.instance.GetComponentInChildren<Camera>().ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
                foot.SlideFoot(position);
            }
        }
    }

    private void UnRegisterFoot(GlitchTouch touch, bool removeShoeOnlyForFirstFoot = true) {
        // Only the first foot with a matching id is lifted; an unmatched id does nothing. The flag
        // is passed as LiftFoot's first argument.
        FootController footToRemove = _feet.FirstOrDefault(f => f.fingerID == touch.fingerId);
        if (footToRemove != null) {
            footToRemove.LiftFoot(removeShoeOnlyForFirstFoot, true);
        }
    }

    /// <summary>
    /// Hit test on the ground plane, with y zeroed on both points. The distance must be strictly
    /// below minDistanceToHitFoot, and feet that refuse touch are skipped. The left foot is tested
    /// first, so it wins when both are in range.
    /// </summary>
    private FootController DidTouchHitFoot(Vector3 position) {
        foreach (var foot in _feet) {
            if (!foot.IsAllowingTouch()) {
                continue;
            }

            if (Vector3.Distance(position.withY(0), foot.transform.position.withY(0))
               >= settings.feet.minDistanceToHitFoot) {
                continue;
            }

            return foot;
        }
        
        return null;
    }

    private FootController GetOtherFoot(FootController foot) {
        return foot == _feet[LEFT] ? _feet[RIGHT] : _feet[LEFT];
    }

    /// <summary>
    /// Priority order: right Up, left Up, left Lifting, right Lifting, then left Disabled. With
    /// both feet Up the right foot is picked. If none applies, it logs a warning and returns null.
    /// </summary>
    private FootController GetNextFootCandidate() {
        if (_feet[RIGHT].state == FootController.States.Up) {
            return _feet[RIGHT];
        }
        if (_feet[LEFT].state == FootController.States.Up) {
            return _feet[LEFT];
        }
        if (_feet[LEFT].state == FootController.States.Lifting) {
            return _feet[LEFT];
        }
        if (_feet[RIGHT].state == FootController.States.Lifting) {
            return _feet[RIGHT];
        }
        if (_feet[LEFT].state == FootController.States.Disabled) {
            return feet[LEFT];
        }
        Debug.LogWarning("This should never happen...");
        return null;
    }

    public void DangerWasHit(FootController foot) {
        // Returns early when already Disabled, so a second hit after death is not reported again.
        if (_fsm.State == States.Disabled) {
            return;
        }
        
        // hitObstacle is left as is; leaving Disabled nulls it, so this death reads as fire.
        hitFoot = foot;
        hitFoot.MakeFootprint();
        MonoSingleton<UiManager>.instance.PlayerDied();
        DebugExtension.Blip(this, "Player Died", Color.yellow);
        
        HapticsManager.Shake(HapticsManager.Type.ImpactHeavy);  

        _fsm.ChangeState(States.Disabled);
    }

    public void ObstacleWasHit(Obstacle obstacle, FootController foot) {

        // During an active tutorial an obstacle hit does not end the run. The foot is lifted and
        // the step is reported as illegal, and this check comes before the Disabled check.
        if (MonoSingleton<TutorialManager>.i.isActive) {
            foot.LiftFoot(true, true);
            MonoSingleton<TutorialManager>.i.IllegalStep(foot);
            return;
        }
        
        if (_fsm.State == States.Disabled) {
            return;
        }

        hitFoot = foot;
        hitObstacle = obstacle;
        // Detaching with worldPositionStays keeps the obstacle where it was hit while changes to
        // its old parent no longer affect it. It is destroyed later on leaving Disabled, in
        // ResetGameState or in ForceCauseOfDeathToFire.
        obstacle.transform.SetParent(null, true);
        hitFoot.MakeFootprint();
        MonoSingleton<UiManager>.instance.PlayerDied();
        DebugExtension.Blip(this, "Player Died", Color.yellow);
        
        HapticsManager.Shake(HapticsManager.Type.ImpactHeavy);  

        _fsm.ChangeState(States.Disabled);
    }

    public void ResetGameState() {
        // The shuffle picks a random unlocked skin, passing the current preferred skin, and
        // switches the shoe to that skin's avatar. It runs before anything below reads the shoe,
        // so the yardline color and ShoeManager use the new choice.
        if (ProgressManager.GetShuffleSetting() && !isContinuing && !preventNextShuffle) {
            var shoeSkin = ProgressManager.GetRandomUnlockedSkin(ProgressManager.GetPreferredShoeSkin(ProgressManager.GetShoe()));
            ProgressManager.SetShoePreferredSkin(shoeSkin.avatar, shoeSkin);
            ProgressManager.SetShoe(shoeSkin.avatar);
        }

        preventNextShuffle   = false;
        lastShoeToStartARun  = ProgressManager.GetPreferredShoeSkin(ProgressManager.GetShoe());

        DebugExtension.Blip(this, "RESET", Color.blue);

        MonoSingleton<FireManager>.i.Reset();

        _feet[LEFT].GetComponent<Resettable>().Reset(true, true, true, true);
        _feet[RIGHT].GetComponent<Resettable>().Reset(true, true, true, true);

        // Feet are freed before WaitForFirstTouches is entered, since that state moves on as soon
        // as any foot has a fingerID other than -1.
        _feet[LEFT]. fingerID = -1;
        _feet[RIGHT].fingerID = -1;
        
        _feet[LEFT].wasTouched = false;
        _feet[RIGHT].wasTouched = false;
        
        MonoSingleton<MissionManager>.i.PostEvent(MissionManager.MissionEvent.newRunStarted, 1f);

        coinsCollectedThisRun = 0;
        cockroachesThisRun    =0;
        steppedInPoop = false;
        poopstepsThisRun = 0;

        isContinuing = false;
        timeSinceRunStarted = 0;
        _hasTriggeredStart = false;
        
        MonoSingleton<CameraManager>.i.Reset();

        // If the state was Disabled, this runs Disabled_Exit, which already destroys hitObstacle;
        // the check below covers resets from other states.
        _fsm.ChangeState(States.WaitForFirstTouches);

        MonoSingleton<ShoeManager>.instance.Regenerate();
        
        yardlineMain.SetColor(ProgressManager.GetShoe().yardlineColor);
        yardlineTop.SetTopTo(Mathf.RoundToInt(ProgressManager.GetBestDistance()));
        
        MonoSingleton<FloorManager>.instance.Regenerate();

        destinationPointer.Reset();

        AutoApplyPostProcessing.ApplyPostProcessing();

        MonoSingleton<ObstacleManager>.i.Stop();
        if (hitObstacle != null) {
            Destroy(hitObstacle.gameObject);
            hitObstacle = null;
        }
    }

    /// <summary>
    /// Carries a run forward. Counters and distance are captured before ResetGameState wipes them,
    /// and afterwards the feet, fire and camera are pushed forward by that z. Example: length 5 and
    /// furthest foot z 20 give distance 40, which converts back to a z shift of 20.
    /// </summary>
    public void Continue() {
        isContinuing = true;
        float currentLength = ConvertDistanceToZ(GetDistanceWalkedThisRun());
        int coins = coinsCollectedThisRun;
        int cockroaches = cockroachesThisRun;
        int poopsteps = poopstepsThisRun;
        ResetGameState();
        DelayedStartGame();
        coinsCollectedThisRun = coins;
        cockroachesThisRun    = cockroaches;
        poopstepsThisRun = poopsteps;
        feet[LEFT].transform.position  += Vector3.zero.withZ(currentLength);
        feet[RIGHT].transform.position += Vector3.zero.withZ(currentLength);
        MonoSingleton<FireManager>.i.transform.position += Vector3.zero.withZ(currentLength);
        MonoSingleton<CameraManager>.i.transform.position += Vector3.zero.withZ(currentLength);
        // Set again because ResetGameState cleared it.
        isContinuing = true;
        MonoSingleton<ObstacleManager>.i.Reset();
    }

    /// <summary>
    /// Restarts input from WaitForFirstTouches, resets obstacles, and zeroes the start timer and
    /// UI-hide flag without touching feet or counters.
    /// </summary>
    public void DelayedStartGame() {
        _fsm.ChangeState(States.WaitForFirstTouches);
        MonoSingleton<ObstacleManager>.i.Reset();
        timeSinceRunStarted = 0;
        _hasTriggeredStart = false;
    }

    public void DisableGame() {
        _fsm.ChangeState(States.Disabled);
        _feet[LEFT].ShowHideIndicator(false);
        _feet[RIGHT].ShowHideIndicator(false);

    }

    public float GetDistanceWalkedThisRun() {
        // Uses the further foot's z, scaled so that yardLines.length world units count as 10.
        var pos = Mathf.Max(feet[GameManager.LEFT].transform.position.z, feet[GameManager.RIGHT].transform.position.z);
        return pos / MonoSingleton<GameManager>.i.settings.yardLines.length * 10f;
        
    }

    public float GetDistanceWalkedThisRunSideways() {
        // The larger x is taken before Math.Abs, so with feet at x -3 and -1 the result comes from
        // -1.
        var pos = Mathf.Max(feet[GameManager.LEFT].transform.position.x, feet[GameManager.RIGHT].transform.position.x);
        return Math.Abs(pos / MonoSingleton<GameManager>.i.settings.yardLines.length * 10f);
    }

    public CauseOfDeath GetCauseOfDeath() {
        // Fire is reported whenever no obstacle is recorded.
        if (hitObstacle == null) {
            return CauseOfDeath.fire;
        }
        return CauseOfDeath.obstacle;
    }

    public void ForceCauseOfDeathToFire() {
        if (hitObstacle != null) {
            Destroy(hitObstacle.gameObject);
        }
        hitObstacle = null;
    }

    public bool IsFlying() {
        // True whenever neither foot holds a finger, including before the first touch of a run.
        return _feet[LEFT].fingerID  == -1 &&
               _feet[RIGHT].fingerID == -1;
    }

    public bool ShouldLinger() {
        // The tutorial can veto lingering; otherwise it is true while either foot is Up or the run
        // awaits its first touch.
        if (MonoSingleton<TutorialManager>.i.PreventLinger()) {
            return false;
        }
        return _feet[LEFT] .state == FootController.States.Up ||
               _feet[RIGHT].state == FootController.States.Up ||
               state == States.WaitForFirstTouches;
    }

    public bool IsOtherFootLiftingOrUp() {
        // Looks at both feet, not at the foot opposite a given one.
        return _feet[LEFT] .state == FootController.States.Lifting ||
               _feet[RIGHT].state == FootController.States.Lifting ||
               _feet[LEFT] .state == FootController.States.Up      ||
               _feet[RIGHT].state == FootController.States.Up;
    }

    public void AddCoins(int coins) {
        coinsCollectedThisRun += coins;
        destinationPointer.AddCoins(coins);
    }
    
    private bool IsPointerOverGameObject(int fingerid) {
        // In the editor the parameterless overload, which covers the mouse pointer, is used;
        // elsewhere, including desktop players, the check is per finger id.
        if (Application.isEditor) {
            return EventSystem.current.IsPointerOverGameObject();
        }
        return EventSystem.current.IsPointerOverGameObject(fingerid);
    }

    public int GetStepCount() {
        return footL.stepCounter + footR.stepCounter;
    }
}
