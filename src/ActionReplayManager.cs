/*
 * Stages a short replay of how the run ended, on its own set of parents and layers. SetupScreen,
 * and Replay through it, first calls Clear to reset and hide every staging parent, kill the fire
 * tween, stop the fade coroutine and pending push timer and rebind the animator. It then reads the
 * cause of death from GameManager and builds one of two scenes. For a fire death, two copies of
 * the current shoe are tossed upward while the fire effect sweeps in. Otherwise, the shoe that
 * started the run is pushed toward a copy of the obstacle it hit.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;

public class ActionReplayManager : MonoSingleton<ActionReplayManager>
{
	public Camera cam;

	public Transform footParent;

	public Transform footFire1Parent;

	public Transform footFire2Parent;

	public Transform fireEffect;

	public Transform obstacleParent;

	public GameObject spawnedFoot;

	public GameObject spawnedFoot1;

	public GameObject spawnedFoot2;

	public float footScale;

	public float obstacleScale;

	public Animator animator;

	/// <summary>
	/// Moves the fire effect and later throws the shoes; Clear kills it so a restarted replay never
	/// receives a stale push.
	/// </summary>
	private Sequence _fireSequence;

	private Coroutine _fadeToBlackCoRoutine;

	private Coroutine _tripPush;

	private PostProcessingBehaviour _postProcessing;

	/// <summary>
	/// UpdateCameraPostFX relies on this cached component, so it must not be called before Start
	/// has run.
	/// </summary>
	private void Start()
	{
		_postProcessing = cam.transform.GetComponent<PostProcessingBehaviour>();
	}

	public void SetupScreen()
	{
		// Clearing first keeps shoes, effects and pending callbacks from an earlier replay from
		// carrying into this one.
		Clear();
		if (MonoSingleton<GameManager>.i.GetCauseOfDeath() == GameManager.CauseOfDeath.fire)
		{
			footFire1Parent.gameObject.SetActive(true);
			footFire2Parent.gameObject.SetActive(true);
			fireEffect.gameObject.SetActive(true);
			GameObject fireFx = Object.Instantiate(MonoSingleton<FireManager>.i.GetCorrectFireFXPrefab(), fireEffect);
			// The spawned effect is moved to the ActionReplaySpace layer instead of keeping the
			// prefab's layer.
			fireFx.SetLayer(LayerMask.NameToLayer("ActionReplaySpace"));
			SetUpFire();
		}
		else
		{
			footParent.gameObject.SetActive(true);
			obstacleParent.gameObject.SetActive(true);
			SetupTrip();
		}
	}

	/// <summary>
	/// Re-runs the whole setup, so obstacle yaw and push forces are rolled again on each replay.
	/// </summary>
	public void Replay()
	{
		SetupScreen();
	}

	public void Clear()
	{
		footParent.GetComponent<Resettable>().Reset();
		obstacleParent.GetComponent<Resettable>().Reset();
		footFire1Parent.GetComponent<Resettable>().Reset();
		footFire2Parent.GetComponent<Resettable>().Reset();
		fireEffect.GetComponent<Resettable>().Reset();
		fireEffect.Clear();
		footParent.gameObject.SetActive(false);
		obstacleParent.gameObject.SetActive(false);
		footFire1Parent.gameObject.SetActive(false);
		footFire2Parent.gameObject.SetActive(false);
		fireEffect.gameObject.SetActive(false);
		if (_fireSequence != null)
		{
			_fireSequence.Kill();
		}
		if (_fadeToBlackCoRoutine != null)
		{
			StopCoroutine(_fadeToBlackCoRoutine);
		}
		// The trip's pending push is dropped the same way.
		Timer.KillTimerIfNotNull(_tripPush);
		// Rebind returns the animator to its default bound state, so the replay animation starts
		// from the beginning each time.
		animator.Rebind();
	}

	public void SetupTrip()
	{
		// LookAt uses positions only, so the random yaw applied to the obstacle next does not
		// change where the foot points.
		footParent.LookAt(obstacleParent);
		obstacleParent.rotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);
		Object.Destroy(spawnedFoot);
		obstacleParent.Clear();
		GameObject hitObstacle = MonoSingleton<GameManager>.i.hitObstacle.gameObject;
		GameObject safeShoePrefab = MonoSingleton<GameManager>.i.lastShoeToStartARun.avatar.GetSafeShoePrefab(left: false);
		GameObject obstacle = Object.Instantiate(hitObstacle, obstacleParent);
		obstacle.transform.ResetLocal();
		obstacle.transform.localScale = Vector3.one * obstacleScale;
		ActionReplaySettings actionReplaySettings = obstacle.GetComponent<ActionReplaySettings>();
		// Obstacles without replay settings get a default component, so Prepare can always be
		// called.
		if (actionReplaySettings == null)
		{
			actionReplaySettings = obstacle.AddComponent<ActionReplaySettings>();
		}
		actionReplaySettings.Prepare();
		GameObject shoe = Object.Instantiate(safeShoePrefab, footParent);
		shoe.transform.ResetLocal();
		shoe.transform.localScale = Vector3.one * footScale;
		shoe.GetComponent<ShoeModel>().ApplySkin(MonoSingleton<GameManager>.i.lastShoeToStartARun, forFire: true, useTransparancy: false);
		spawnedFoot = shoe;
		// Both objects end up on the foot parent's layer: the obstacle copies it, then the shoe
		// copies the obstacle.
		obstacle.SetLayer(footParent.gameObject.layer);
		shoe.SetLayer(obstacle.layer);
		float force = MonoSingleton<GameManager>.i.settings.actionReplay.shoeForce.Random();
		float torqueForce = MonoSingleton<GameManager>.i.settings.actionReplay.shoeForceTorque.Random();
		// Equals obstacle minus foot, normalized: foot at (0,0,0) and obstacle at (0,0,2) give
		// (0,0,1), toward the obstacle.
		Vector3 direction = -(footParent.position - obstacleParent.position).normalized;
		// Held in _tripPush so Clear can cancel the push if the replay is rebuilt within the
		// half-second delay.
		_tripPush = Timer.DelayedExecute(delegate
		{
			footParent.GetComponent<Rigidbody>().AddForceAtPosition(direction * force, footParent.position);
			// VelocityChange ignores the rigidbody's mass, so the spin from torqueForce is the
			// same whatever the shoe weighs.
			footParent.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * torqueForce, ForceMode.VelocityChange);
		}, 0.5f);
	}

	public void SetUpFire()
	{
		Object.Destroy(spawnedFoot1);
		Object.Destroy(spawnedFoot2);
		// The left shoe of the current shoe is used here, unlike the trip replay, which
		// uses the shoe that started the run.
		GameObject safeShoePrefab = ProgressManager.GetShoe().GetSafeShoePrefab(left: true);
		GameObject foot1 = Object.Instantiate(safeShoePrefab, footFire1Parent);
		foot1.transform.ResetLocal();
		foot1.transform.localScale = Vector3.one * footScale;
		spawnedFoot1 = foot1;
		GameObject foot2 = Object.Instantiate(safeShoePrefab, footFire2Parent);
		foot2.transform.ResetLocal();
		foot2.transform.localScale = Vector3.one * footScale;
		spawnedFoot2 = foot2;
		foot1.GetComponent<ShoeModel>().ApplySkin(ProgressManager.GetPreferredShoeSkin(ProgressManager.GetShoe()), forFire: true, useTransparancy: true);
		foot2.GetComponent<ShoeModel>().ApplySkin(ProgressManager.GetPreferredShoeSkin(ProgressManager.GetShoe()), forFire: true, useTransparancy: false);
		_fireSequence = DOTween.Sequence();
		// Slides the fire 40 units down local X over 2 seconds, fast at first and easing out.
		_fireSequence.Insert(0f, fireEffect.DOLocalMoveX(fireEffect.localPosition.x - 40f, 2f).SetEase(Ease.OutCirc));
		_fireSequence.InsertCallback(0.5f, delegate
		{
			// Both shoes get the same push: 500 straight up plus a random offset of up to 100 in
			// any direction.
			Vector3 push = Vector3.up * 500f + Random.insideUnitSphere * 100f;
			int torque = -150000;
			footFire2Parent.GetComponent<Rigidbody>().AddForceAtPosition(push, footParent.position);
			footFire2Parent.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * torque);
			footFire1Parent.GetComponent<Rigidbody>().AddForceAtPosition(push, footParent.position);
			footFire1Parent.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * torque);
			// Only the fire type chars the shoes; snow, pool and space keep their colours.
			if (ProgressManager.GetShoe().fireType == FireManager.FireTypes.fire)
			{
				_fadeToBlackCoRoutine = StartCoroutine(fadeShoesToBlack(0.5f));
			}
		});
		_fireSequence.Play();
		foot1.SetLayer(footParent.gameObject.layer);
		foot2.SetLayer(footParent.gameObject.layer);
	}

	/// <summary>
	/// Counts t down to zero, blending from white to black with 1 - t/scale. With t = 0.5, after
	/// 0.25 s the factor is 0.5, mid grey. Color.Lerp clamps, so overshooting below zero on the
	/// last frame still ends at black. Reading .material gives each renderer its own copy, so
	/// shared materials are untouched.
	/// </summary>
	private IEnumerator fadeShoesToBlack(float t)
	{
		float scale = t;
		Material mat1 = footFire1Parent.GetComponentInChildren<Renderer>().material;
		Material mat2 = footFire2Parent.GetComponentInChildren<Renderer>().material;
		while (t > 0f)
		{
			t -= Time.deltaTime;
			mat1.color = Color.Lerp(Color.white, Color.black, 1f - t / scale);
			mat2.color = Color.Lerp(Color.white, Color.black, 1f - t / scale);
			yield return null;
		}
		yield return null;
	}

	public void UpdateCameraPostFX(PostProcessingProfile profile)
	{
		_postProcessing.profile = profile;
	}
}
