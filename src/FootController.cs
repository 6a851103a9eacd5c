using System.Collections.Generic;
using UnityEngine;

// One foot (tagged LeftFoot or RightFoot, with a Resettable). Disabled: standing before a run; Down: planted
// by a finger; Lifting: the finger let go and the shoe lingers on the floor; Up: in the air, ready to be put down.
public class FootController : MonoBehaviour
{
    public enum States
    {
        Disabled,
        Up,
        Lifting,
        Down
    }

    // How fast the camera rig glides after the feet (per second).
    const float CAMERA_FOLLOW = 4f;

    public Transform shoeFolder;
    public GameObject indicator;

    public int fingerID = -1;
    public bool wasTouched;
    public bool tutorialPreventDown;
    public int stepCounter;
    public States state;

    float _restY;
    float _liftTime;
    float _slid;
    bool _removeShoe;
    GameManager.States _gameState;
    Vector3 _touchScreen;
    Vector3 _cameraAnchor;
    readonly List<Obstacle> _met = new List<Obstacle>();

    bool isLeft => gameObject.tag == "LeftFoot";

    void Awake()
    {
        _restY = transform.position.y;
        if (shoeFolder == null)
        {
            shoeFolder = new GameObject("Shoe").transform;
            shoeFolder.SetParent(transform, false);
        }
    }

    public bool IsDown()
    {
        return state == States.Down;
    }

    public bool IsAllowingTouch()
    {
        return !tutorialPreventDown && (state == States.Disabled || state == States.Down);
    }

    public void DropFoot(int fingerId, Vector3 point, FootController otherFoot)
    {
        var gm = GameManager.i;
        var cam = CameraManager.i;
        fingerID = fingerId;
        wasTouched = true;
        state = States.Down;
        stepCounter++;
        _slid = 0f;
        _met.Clear();
        _touchScreen = cam.cam.WorldToScreenPoint(point);
        transform.position = point.withY(_restY);
        transform.rotation = Quaternion.Euler(0f, cam.transform.eulerAngles.y, 0f);
        shoeFolder.gameObject.SetActive(true);
        SetCollider(true);
        ShowHideIndicator(false);
        otherFoot.ShowHideIndicator(false);
        if (gm.steppedInPoop) Flair(ShoeManager.FlairType.onDrop);
        // In the tutorial an illegal step is undone at once, before the tutorial takes it for a step (it never ends the run).
        if (TutorialManager.i.isActive) CheckGround();
    }

    // The foot follows the finger's movement on the screen, so a camera that moves or turns under a
    // still finger does not drag the foot.
    public void SlideFoot(Vector3 point)
    {
        if (state != States.Down) return;
        var cam = CameraManager.i.cam;
        var screen = cam.WorldToScreenPoint(point);
        if (Vector2.Distance(screen, _touchScreen) < 0.5f) return;
        var delta = (point - cam.ScreenToWorldPoint(_touchScreen)).withY(0f);
        _touchScreen = screen;
        transform.position += delta;
        _slid += delta.magnitude;
        MissionManager.i.PostEvent(MissionManager.MissionEvent.slideOneFoot, GameManager.i.ConvertZToDistance(_slid));
    }

    public void LiftFoot(bool removeShoe, bool animate)
    {
        fingerID = -1;
        if (state == States.Up || state == States.Lifting) return;
        if (state == States.Down)
        {
            var footprint = MakeFootprint();
            if (footprint != null) ShoeManager.instance.RegisterFootprintLift(footprint);
            if (GameManager.i.steppedInPoop) Flair(ShoeManager.FlairType.onLift);
        }
        _removeShoe = removeShoe;
        _liftTime = animate ? 0f : float.MaxValue;
        state = States.Lifting;
    }

    public GameObject MakeFootprint()
    {
        var prefab = GameManager.i.avatar.GetSafeFootprintPrefab(isLeft);
        if (prefab == null) return null;
        var footprint = Instantiate(prefab, transform.position, transform.rotation, ShoeManager.instance.footprintFolder);
        if (isLeft) footprint.transform.localScale = footprint.transform.localScale.flipX();
        return footprint;
    }

    public void ShowHideIndicator(bool show)
    {
        if (indicator != null) indicator.SetActive(show);
    }

    // The current avatar's shoe in the preferred skin; the left shoe is the mirrored model, the right one wears
    // the skin's otherFootSkin where it has one.
    public void RegenerateShoe()
    {
        shoeFolder.Clear();
        var avatar = ProgressManager.GetShoe();
        var skin = ProgressManager.GetPreferredShoeSkin(avatar);
        if (!isLeft && skin != null && skin.otherFootSkin != null) skin = skin.otherFootSkin;
        var shoe = Instantiate(avatar.GetSafeShoePrefab(isLeft), shoeFolder);
        shoe.transform.ResetLocal();
        var model = shoe.GetComponent<ShoeModel>();
        if (model != null) model.ApplySkin(skin, false);
        if (isLeft)
        {
            shoe.transform.localScale = shoe.transform.localScale.flipX();
            ShoeManager.MakePhysicalStickersSafe(shoe.transform);
        }
    }

    void Update()
    {
        var gm = GameManager.i;
        // When a run is set up (GameManager.ResetGameState) the foot stands again, waiting for a finger.
        if (gm.state == GameManager.States.WaitForFirstTouches && _gameState != gm.state && !wasTouched) Stand();
        _gameState = gm.state;
        if (state == States.Lifting)
        {
            // Lifting ends after lingerAnimationPercentage of a one-second linger, unless the run has to
            // linger (the other foot is already up): one foot always stays on the floor.
            _liftTime += Time.deltaTime;
            if (_liftTime >= gm.settings.feet.lingerAnimationPercentage && !gm.ShouldLinger())
            {
                state = States.Up;
                if (_removeShoe) shoeFolder.gameObject.SetActive(false);
                SetCollider(false);
            }
        }
        if (state == States.Down || state == States.Lifting) CheckGround();
    }

    // The left foot moves the camera rig so that the feet on the floor keep the place on screen they had
    // before the run started.
    void LateUpdate()
    {
        var gm = GameManager.i;
        if (this != gm.footL) return;
        var rig = CameraManager.i.transform;
        var sum = Vector3.zero;
        int n = 0;
        foreach (var foot in gm.feet)
        {
            if (foot.state == States.Up) continue;
            sum += foot.transform.position;
            n++;
        }
        if (n == 0) return;
        sum /= n;
        if (gm.state == GameManager.States.WaitForFirstTouches)
            _cameraAnchor = rig.InverseTransformPoint(sum);
        else if (gm.state != GameManager.States.Disabled)
            rig.position += (sum - rig.TransformPoint(_cameraAnchor)).withY(0f) * Mathf.Min(1f, CAMERA_FOLLOW * Time.deltaTime);
    }

    void Stand()
    {
        state = States.Disabled;
        _met.Clear();
        shoeFolder.gameObject.SetActive(true);
        SetCollider(true);
        ShowHideIndicator(true);
    }

    // What is under the foot: each obstacle once per step, then the hazard. Checked in Update, after
    // GameManager's touch handling, which would otherwise overwrite the state a death sets.
    void CheckGround()
    {
        var gm = GameManager.i;
        var mask = LayerMask.GetMask("Obstacle", "Interactable");
        foreach (var hit in Physics.OverlapSphere(transform.position, gm.settings.feet.colliderRadius, mask))
        {
            var obstacle = hit.GetComponentInParent<Obstacle>();
            if (obstacle == null || _met.Contains(obstacle)) continue;
            _met.Add(obstacle);
            var before = state;
            if (!obstacle.SteppedOn(this)) gm.ObstacleWasHit(obstacle, this);
            // Tripped, or the tutorial undid the step.
            if (gm.state == GameManager.States.Disabled || state != before) return;
        }
        if (transform.position.z >= FireManager.i.transform.position.z) return;
        if (!TutorialManager.i.isActive)
        {
            gm.DangerWasHit(this);
        }
        else if (state == States.Down)
        {
            LiftFoot(true, true);
            TutorialManager.i.IllegalStep(this);
        }
    }

    void Flair(ShoeManager.FlairType type)
    {
        var shoes = ShoeManager.instance;
        int i = (int)type;
        if (shoes.flairPrefabs == null || shoes.flairPrefabs.Count <= i || shoes.flairPrefabs[i] == null) return;
        Instantiate(shoes.flairPrefabs[i], transform.position, transform.rotation, shoes.flairFolder);
    }

    void SetCollider(bool active)
    {
        var c = GetComponent<Collider>();
        if (c != null) c.enabled = active;
    }
}
