/*
 * Runs the shop carousel: one ShopShoe per avatar is built in a row along x, and a camera anchor
 * slides along that row. Each LateUpdate makes the shoe whose slot is nearest the anchor the
 * current one. It moves the anchor by decaying touch velocity when cameraFree is set, or by button
 * deltas otherwise, and tells every pair to gain or lose focus. In inspect mode the anchor is left
 * alone and the current pair is rotated from cameraDeltaX/Y instead. Start builds _shoes through
 * RuntimeRegenerateShoes, and every selection method and LateUpdate index into it.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ShopSpaceManager : MonoSingleton<ShopSpaceManager>
{
    #region Inspecter Interface

    public Transform    shoeFolder;
    public float        pivotRecenter;
    public float        pivotRecenterY;
    public float        shoeExtraSpaceWhenNotFocused = 3.5f;
    public Vector2      shoeSpacing;
    public float        spacing;
    public Vector3      rotation;
    public Transform    cameraAnchor;
    public Material     lockMaterial;
    public Material     secretMaterial;
    public RuntimeAnimatorController animationController;
    public Camera       cam;
    
    [Header("knobs")]
	public bool  cameraFree;
	public float cameraDeltaX;
    public float cameraDeltaY;
	public float cameraDeltaScale;
    public float cameraVelocityScale;
    public float cameraVelocityMin;
    public float cameraDrag;
    public float cameraNearnessScaleMax;
    public float cameraNearnessScaleInspectMax;
    public float cameraNearnessForwardMax;
    public float cameraBounceX;
    public float inspectRotateSpeed;

    public Action onShoeSelectionChangedEvent;
    

    public bool isInspecting;

    [InspectorButton("RegenerateShoes")] public bool regenerateShoesButton;
    [InspectorButton("RotateShoes")] public bool rotateShoesButton;

    #endregion
    
    // circumstantials
    [SerializeField,ReadOnly] FloatRange _cameraMaxMin;
    Tween _cameraTween, _shoeTween;
    ShopShoe[] _shoes;
    ShopShoe _currentShoe;
    
    void Start()
    {
        cameraFree = true;
        
        // set-up
        
        RuntimeRegenerateShoes();
        // Seeded with the first pair so _currentShoe is set even when SelectStored finds no shoe
        // for the stored avatar.
        _currentShoe = _shoes[0];
        SelectStored();
    }

    Vector3 _lastFramerotation;
    void LateUpdate() {
        if (isInspecting) {
            UpdateInspectMode();
            
            for (int i = 0; i < _shoes.Length; i++) {
                var shoe = _shoes[i];

                if (shoe != _currentShoe) {
                    // -1 is passed for pairs earlier in the array than the current one and +1 for
                    // later ones.
                    shoe.LoseFocus(i < _shoes.IndexOf(_currentShoe) ? -1 : 1);
                    continue;
                }

                // The selected pair stays in front of the camera anchor, at the anchor's x, with
                // the inspect scale and no Y modifier, as InspectStart placed it.
                var destination = (cameraAnchor.forward * cameraNearnessForwardMax).withX(this.cameraAnchor.transform.localPosition.x);
                shoe.GetFocus( cameraNearnessScaleInspectMax * shoe.avatar.shopScaleModifier, destination );
            }
            
        } else {
            // Nearest slot index, e.g. spacing 2 and anchor x 4.9 give 2.45, which rounds to 2,
            // the third pair; x before the first or past the last slot clamps to index 0 or
            // Length-1.
            var closestToCamX = Mathf.RoundToInt(Mathf.Clamp(cameraAnchor.localPosition.x / spacing, 0, _shoes.Length -1));
            ShopShoe newCurrentShoe = _shoes[closestToCamX];

            if (newCurrentShoe != _currentShoe) {
                _currentShoe = newCurrentShoe;
                OnSelectionChanged();
            }
            
            if (cameraFree) {
                // for touch inputs
                cameraDeltaX -= cameraDeltaX * cameraDrag * Time.deltaTime;
                
                var x = cameraAnchor.localPosition.x;
                x += cameraDeltaX * cameraVelocityScale * Time.deltaTime;
                x = Mathf.Clamp(x, _cameraMaxMin.min - cameraBounceX, _cameraMaxMin.max + cameraBounceX);
                cameraAnchor.localPosition = cameraAnchor.localPosition.withX(x);
                
                // Reaching a bounce limit zeroes the velocity, so when cameraVelocityMin is
                // positive the check below snaps the anchor back to the nearest slot in the same
                // frame.
                if (x >= _cameraMaxMin.max + cameraBounceX || x <= _cameraMaxMin.min - cameraBounceX) {
                    cameraDeltaX = 0;
                }
                if (Mathf.Abs(cameraDeltaX) < cameraVelocityMin) {
                    // Called on every slow frame, but without force FocusOnX only starts a tween
                    // when none is running or the last has completed, so the 0.35 s move isn't
                    // restarted each frame.
                    FocusOnX(closestToCamX * spacing);
                }
            } else {
                // for button inputs
                if (_cameraTween != null) {
                    _cameraTween.Kill();
                    _cameraTween = null;
                }
                
                var x = cameraAnchor.localPosition.x;
                x += cameraDeltaX * cameraDeltaScale;
                x = Mathf.Clamp(x, _cameraMaxMin.min - cameraBounceX, _cameraMaxMin.max + cameraBounceX);
                cameraAnchor.localPosition = cameraAnchor.localPosition.withX(x);
            }
            
            for (int i = 0; i < _shoes.Length; i++) {
                var shoe = _shoes[i];

                if (shoe != _currentShoe) {
                    shoe.LoseFocus(i < closestToCamX ? -1 : 1);
                    continue;
                }

                // The focused pair sits cameraNearnessForwardMax along the anchor's forward, at
                // the anchor's x, raised by the avatar's shopYposModifier, and scaled by
                // cameraNearnessScaleMax times its shopScaleModifier.
                var destination = (cameraAnchor.forward * cameraNearnessForwardMax).withX(this.cameraAnchor.transform.localPosition.x).addY(shoe.avatar.shopYposModifier);
                shoe.GetFocus( cameraNearnessScaleMax * shoe.avatar.shopScaleModifier, destination );
            }
        }
    }

    void UpdateInspectMode()
    {
        if (!cameraFree) {
            // Button input sets the rotation directly; under touch input the last rotation shrinks
            // 5% per frame (10, 9.5, 9.025…), so a flick spins out.
            _lastFramerotation = new Vector3(cameraDeltaX, cameraDeltaY, 0);
        } else {
            _lastFramerotation *= 0.95f;
        }

        // Rotation is about the shop camera's right and up axes in world space, so vertical deltas
        // tilt the pair and horizontal deltas turn it relative to the screen.
        _currentShoe.transform.Rotate(-MonoSingleton<UiManager>.i.shopSpaceCamera.transform.right * _lastFramerotation.y * inspectRotateSpeed, Space.World);
        _currentShoe.transform.Rotate( MonoSingleton<UiManager>.i.shopSpaceCamera.transform.up * _lastFramerotation.x * inspectRotateSpeed, Space.World);
    }
    
    
    /// <summary>
    /// Compares each pair's screen position with the touch to find the nearest. Tapping the current
    /// pair twirls it; tapping another selects it only outside inspect mode.
    /// </summary>
    public void ProcessTouch(GlitchTouch touch)
    {
        // which shoe is the closest to the point the player touched?
        float closestDistance = float.MaxValue;
        ShopShoe closestShoe = null;
        
        foreach (var shoe in _shoes) {
            var otherPosition = cam.WorldToScreenPoint(shoe.transform.position);
            var distance = Vector2.Distance( otherPosition, touch.position );
            
            if (distance < closestDistance) {
                closestShoe = shoe;
                closestDistance = distance;
            }
        }
        
        if (closestShoe == _currentShoe) {
            _currentShoe.SmallTwirl();
        } else {
            if (!this.isInspecting) {
                SelectShoe(closestShoe);
            }
        }
    }

    public void RefreshPreviewedSkins()
    {
        foreach (var shoe in _shoes) {
            // && binds before ||, so a pair falls back to its first skin when it has no skin, or
            // when the shoe is unlocked but the skin it shows is locked.
            if (shoe.skin == null || ProgressManager.GetShoeLockState(shoe.avatar) != ProgressManager.LockState.Locked && ProgressManager.GetSkinLockState(shoe.skin) == ProgressManager.LockState.Locked)
                shoe.ApplySkin(shoe.avatar.skins[0]);
        }
    }

    public void SelectCoinDoubler()
    {
        var coinDoubler = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.isCoinDoubler);
        var shoe = _shoes.FirstOrDefault(s => s.avatar == coinDoubler);

        // Nothing changes when no shoe's avatar is the coin doubler.
        if (shoe != null) {
            _currentShoe = shoe;
            FocusOnX(_currentShoe.safeX, true);
        }
    }
    
    public void SelectRandom()
    {
        // A random unlocked skin is requested given the current one; the pair for that skin's
        // avatar becomes current and wears it, then a forced move twirls it on arrival.
        var skin = ProgressManager.GetRandomUnlockedSkin(_currentShoe.skin);

        for (var i = 0; i < _shoes.Length; i++) {
            if (_shoes[i].avatar == skin.avatar) {
                _currentShoe = _shoes[i];
                _currentShoe.ApplySkin(skin);
                break;
            }
        }
        
        FocusOnX(_currentShoe.safeX, true, true, true); // fixes bug - where it doesn't focus on same pair after envelope
    }

    public void SelectStored()
    {
        var avatar =  ProgressManager.GetShoe();
        
        for (var i = 0; i < _shoes.Length; i++) {
            if (_shoes[i].avatar == avatar) {
                _currentShoe = _shoes[i];
                // animate false jumps the anchor straight to the stored pair.
                FocusOnX(_currentShoe.safeX, true, false); // prevents weird flickering showing default skin first
                OnSelectionChanged();
                return;
            }
        }
    }

    void SelectShoe(ShopShoe shopShoe)
    {
        DebugExtension.Blip("Shoe: " + shopShoe.avatar.dataName);
        _currentShoe = shopShoe;
        FocusOnX(_currentShoe.safeX, true);
        OnSelectionChanged();
    }

	/// <summary>
	/// Zeroes touch velocity, then moves the anchor to x unless a tween is still running and force
	/// is false. Within 0.1 of the target it jumps instead of tweening. twirlOnArrival twirls
	/// whichever pair is current when the move ends.
	/// </summary>
	void FocusOnX(float x, bool force = false, bool animate = true, bool twirlOnArrival = false)
	{
        cameraDeltaX = 0;
        
        if (_cameraTween == null || _cameraTween.IsComplete() || force) {
            if (_cameraTween != null) _cameraTween.Kill();
            
            if (Mathf.Abs(cameraAnchor.localPosition.x - x) < 0.1f)
                animate = false;

            if (animate) {
                _cameraTween = cameraAnchor.DOLocalMoveX(x, 0.35f)
                    .OnComplete(() =>
                    {
                        if (twirlOnArrival) _currentShoe.SmallTwirl();
                    });
                
            } else {
                cameraAnchor.localPosition = cameraAnchor.localPosition.withX(x);
                if (twirlOnArrival) _currentShoe.SmallTwirl();
            }
		}
	}

    void OnSelectionChanged()
    {
        if (onShoeSelectionChangedEvent != null)
            onShoeSelectionChangedEvent();
    }

    public ShopShoe GetCurrentSelection()
    {
        return _currentShoe;
    }

    /// <summary>
    /// Pairs are built in avatarList order, so _shoes[i] belongs to avatar i and sits at x =
    /// i*spacing (spacing 3 puts the fourth at 9). Each pair's SHOES folder is lowered by
    /// pivotRecenterY. Left and right sit shoeSpacing.x apart sideways and shoeSpacing.y apart in
    /// depth, both shifted by pivotRecenter.
    /// </summary>
    public void RuntimeRegenerateShoes()
    {
        shoeFolder.Clear();
        
        _shoes = new ShopShoe[GameManager.i.avatarList.avatars.Length];
        
        for (int i = 0; i < GameManager.i.avatarList.avatars.Length; i++) {
            var avatar      = GameManager.i.avatarList.avatars[i];
            var shoeObject     = new GameObject( avatar.dataName ).transform;
            shoeObject.SetParent(shoeFolder, false);
            var shoesFolder    = new GameObject("SHOES").transform;
            shoesFolder.SetParent(shoeObject, false);

            var shoePrefab = avatar.GetSafeShoePrefab(true);
            var otherShoePrefab = avatar.GetSafeShoePrefab(false);
            var l = UnityEngine.GameObject.Instantiate(shoePrefab);
            l.transform.SetParent(shoesFolder, false);
            l.transform.ResetLocal(true, true, false);

            var r = UnityEngine.GameObject.Instantiate(otherShoePrefab);
            r.transform.SetParent(shoesFolder, false);
            r.transform.localPosition = 
                      new Vector3(shoeSpacing.x / 2, 
                                         0, 
                                   shoeSpacing.y / 2 + pivotRecenter);
            
            l.transform.localPosition = 
                       new Vector3(-shoeSpacing.x / 2, 
                                         0, 
                                  -shoeSpacing.y / 2 + pivotRecenter);
            
            // The left instance is mirrored by negating its x scale.
            l.transform.localScale = Vector3.one.withX(-1);
            
            
            shoeObject.transform.localPosition = new Vector3(i * spacing, 
                                                                  0, 
                                                                  0);
            
            
            shoesFolder.transform.localPosition = 
                            new Vector3(0, 
                                        -pivotRecenterY, 
                                        0);

            // The last pair's x becomes the upper end of the anchor's range.
            if (i == GameManager.i.avatarList.avatars.Length-1) 
                _cameraMaxMin = new FloatRange(0, shoeObject.transform.localPosition.x);

            ShopShoe shopShoe = shoeObject.gameObject.AddComponent<ShopShoe>();
            // safeX keeps the build-time slot x, the focus target the selection methods pass to
            // FocusOnX.
            shopShoe.safeX = shopShoe.transform.localPosition.x;
            shopShoe.avatar = avatar;
            shopShoe.SetInstances(l.GetComponent<ShoeModel>(), r.GetComponent<ShoeModel>());
            _shoes[i] = shopShoe;

            l.name = "LEFT";
            r.name = "RIGHT";

            shopShoe.animator = shopShoe.gameObject.AddComponent<Animator>();
            shopShoe.animator.runtimeAnimatorController = animationController;
        }
        
        // RotateShoes applies rotation to each direct child of shoeFolder, i.e. every pair node.
        RotateShoes();

        // layer is hardcoded!
        gameObject.SetLayer(LayerMask.NameToLayer("ShopSpace"));
    }

    public void ApplySkin(SkinSO skin)
    {
        // A still-locked skin flagged notUnlockableThroughStore is shown as secret and not saved;
        // any other skin is stored as the avatar's preferred skin and twirled.
        if (skin.notUnlockableThroughStore && ProgressManager.GetSkinLockState(skin) == ProgressManager.LockState.Locked) {
            _currentShoe.ApplySkin(skin);
            _currentShoe.ApplySecret();
            return;
        }

        ProgressManager.SetShoePreferredSkin(_currentShoe.avatar, skin);
        _currentShoe.ApplySkin(skin);
        _currentShoe.SmallTwirl();
    }

    public void ApplySkinSpecific(AvatarBaseSO avatar, SkinSO skin)
    {
        // Targets the pair for the given avatar rather than the current selection.
        var shoe = _shoes.FirstOrDefault(s => s.avatar == avatar);
        shoe.ApplySkin(skin);
        shoe.SmallTwirl();
    }

    /// <summary>
    /// Locked shoes show the secret look when notUnlockableThroughStore, otherwise the locked look;
    /// unlocked shoes wear their preferred skin.
    /// </summary>
    public void ApplyLocksAndDefaultSkins()
    {
        for (int i = 0; i < _shoes.Length; i++) {
            var state = ProgressManager.GetShoeLockState(_shoes[i].avatar);
            
            if (state == ProgressManager.LockState.Locked) {
                if (_shoes[i].avatar.notUnlockableThroughStore) _shoes[i].ApplySecret();
                else _shoes[i].ApplyLocked();
            } else {
                _shoes[i].ApplySkin(ProgressManager.GetPreferredShoeSkin(_shoes[i].avatar));
            }
        }
    }

    public void RotateShoes()
    {
        foreach (Transform t in shoeFolder) {
            t.localRotation = Quaternion.Euler(rotation);
        }
    }

    public void InspectStart()
    {
        // Tweens shoeExtraSpaceWhenNotFocused to 15 over 0.6 s; InspectStop returns it to 3.5, its
        // initial value.
        DOTween.To(()=> this.shoeExtraSpaceWhenNotFocused, x=> this.shoeExtraSpaceWhenNotFocused = x, 15, 0.6f);
        isInspecting = true;
        
        for (int i = 0; i < _shoes.Length; i++) {
            var shoe = _shoes[i];

            if (shoe == _currentShoe) {
                var destination = (cameraAnchor.forward * cameraNearnessForwardMax).withX(this.cameraAnchor.transform.localPosition.x);
                shoe.GetFocus( cameraNearnessScaleInspectMax * shoe.avatar.shopScaleModifier, destination , true );
                break;
            }
            
        }
    }

    public void InspectStop()
    {
        DOTween.To(()=> this.shoeExtraSpaceWhenNotFocused, x=> this.shoeExtraSpaceWhenNotFocused = x, 3.5f, 0.6f);
        
        isInspecting = false;
        // Clears the rotation deltas so inspect input doesn't carry into carousel movement once
        // LateUpdate resumes moving the anchor.
        cameraDeltaX = 0;
        cameraDeltaY = 0;
        _currentShoe.TweenToNormalRotation();

        for (int i = 0; i < _shoes.Length; i++) {
            var shoe = _shoes[i];

            if (shoe == _currentShoe) {
                var destination = (cameraAnchor.forward * cameraNearnessForwardMax).withX(this.cameraAnchor.transform.localPosition.x);
                shoe.GetFocus( cameraNearnessScaleMax * shoe.avatar.shopScaleModifier, destination, true );
                break;
            }
            
        }
    }
}
