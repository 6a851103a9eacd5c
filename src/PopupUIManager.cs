/*
 * Runs a popup panel with open and close animations and tells listeners about cancel or confirm.
 * Cancel, confirm, or Escape while showing plays the close animation, fires the matching action,
 * then hides after 0.31 seconds.
 */
using System;
using UnityEngine;

public class PopupUIManager : GlitchUIElement {
	public Action onCancelPressedEvent;
	public Action onConfirmPressedEvent;

	public Animator animator;

	private Coroutine _timer;

	public override void AwakeOnSubclass() {
		base.Hide();
	}

	public override void OnShow() {
		if(gameObject.activeInHierarchy) {
			animator.Play("Panel Open");
		}
	}

	public void OnCancelPressed() {
		AnimateClose();

		if(onCancelPressedEvent != null) {
			onCancelPressedEvent();
		}
	}

	public void OnConfirmPressed() {
		AnimateClose();

		if(onConfirmPressedEvent != null) {
			onConfirmPressedEvent();
		}
	}

	private void AnimateClose() {
		animator.Play("Panel Close");

		// Killing any pending timer first means repeated presses leave only one scheduled hide.
		Timer.KillTimerIfNotNull(_timer);
		_timer = Timer.DelayedExecute(delegate {
			Hide();
		}, 0.31f, true);
	}

	private void Update() {
		if(isShowing && Input.GetKeyDown(KeyCode.Escape)) {
			OnCancelPressed();
		}
	}
}
