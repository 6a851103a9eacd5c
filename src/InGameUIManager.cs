/*
 * In-game overlay that shows either the normal button bar with the mission list or the tutorial
 * buttons, and slides them in and out with DOTween. As a GlitchUIElement subclass, AwakeOnSubclass
 * prepares the Resettable helpers and hides the tutorial controls. OnShow, OnHide and
 * ShowHideAnimated keep the two stored tweens and the showing flag in step. Button handlers pass
 * their work to the UiManager, TutorialManager and GameManager singletons. The animated hide calls
 * Hide only when the missions tween completes.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class InGameUIManager : GlitchUIElement
{
		public RectTransform buttons;
		public Resettable buttonsReset;

		public RectTransform tutorialButtons;
		public Resettable tutorialButtonsReset;

		public RectTransform tutorialBackButton;

		public RectTransform missions;
		public Resettable missionsReset;
		public MissionMiniBlockUI[] missionBlocks;

		[SerializeField]
		TextMeshProUGUI _debugText;

		Tween _buttonTween;
		Tween _missionsTween;
		Coroutine _missionsCoroutine;
		FakeTransform _buttonsStarval;
		bool _isShowingImmediate;

		public override void AwakeOnSubclass()
		{
				// ReInitialize runs here, before any ResetLocal call from ShowHideAnimated.
				buttonsReset.ReInitialize();
				missionsReset.ReInitialize();

				tutorialButtonsReset.ReInitialize();
				tutorialButtons.gameObject.SetActive(false);
				tutorialBackButton.gameObject.SetActive(false);
		}

		void Start()
		{
				_isShowingImmediate = false;
		}

		public override void OnShow()
		{
				_isShowingImmediate = true;
				
				// Killing the stored tweens stops a running animated hide from reaching its
				// OnComplete and calling Hide after the element is shown again.
				if(_buttonTween != null)
						_buttonTween.Kill();

				if(_missionsTween != null)
						_missionsTween.Kill();
		}

		public override void OnHide()
		{
				_isShowingImmediate = false;
		}

		public void OnShopButtonPressed()
		{
				UiManager.i.GoShop();
		}

		public void OnHomeButtonPressed()
		{
				UiManager.i.GoHome();
		}

		public void OnTutorialResetButtonPressed()
		{
				UiManager.i.StartTutorial(false);
		}

		public void OnTutorialQuitButtonPressed()
		{
				TutorialManager.i.StopTutorial();
				// The tutorial is stopped and its menu closed before going home.
				UiManager.i.tutorialMenu.gameObject.SetActive(false);
				UiManager.i.GoHome();
		}

		public void ShowHideAnimated(bool show)
		{
			if(show)
			{
				_isShowingImmediate = true;
				
				if(_buttonTween != null)
						_buttonTween.Kill();

				if(_missionsTween != null)
						_missionsTween.Kill();

				Show();

				if(TutorialManager.i.isActive)
				{
						buttons.gameObject.SetActive(false);
						missions.gameObject.SetActive(false);
						tutorialButtons.gameObject.SetActive(true);
						if(ProgressManager.saveFile.finishedTutorial)
								UiManager.i.ingameUI.tutorialBackButton.gameObject.SetActive(true);
						// Reset happens before the y is read, so the slide ends at the reset
						// position; with reset y 0 the bar is moved to -100 and eased back to 0
						// over 0.75 seconds.
						tutorialButtonsReset.ResetLocal();

						float yButtons = tutorialButtons.transform.localPosition.y;
						tutorialButtons.transform.localPosition = tutorialButtons.localPosition.addY(-100f);
						_buttonTween = tutorialButtons.DOLocalMoveY(yButtons, 0.75f).SetEase(Ease.InBack);
				}
				else
				{
						tutorialButtons.gameObject.SetActive(false);
						buttons.gameObject.SetActive(true);
						buttonsReset.ResetLocal();

						float yButtons = buttons.transform.localPosition.y;
						buttons.transform.localPosition = buttons.localPosition.addY(-100f);
						_buttonTween = buttons.DOLocalMoveY(yButtons, 0.75f).SetEase(Ease.InBack).SetDelay(0.25f);

						int missionsInProgress = 0;
						if(!MissionManager.i.isFinished)
						{
								// missionBlocks must have at least as many entries as
								// activeMissions, since both are indexed by i.
								for(int i = 0; i < MissionManager.i.activeMissions.Length; i++)
								{
										string missionDescription = MissionManager.i.GetDescription(i);
										bool isMissionComplete = MissionManager.i.IsComplete(i);
										string missionProgress = MissionManager.i.GetProgressString(i);
										missionBlocks[i].ShowMission(missionDescription, missionProgress,isMissionComplete);
										if(!isMissionComplete)
										{
												++missionsInProgress;
										}
								}
						}

						// With zero incomplete missions, or a finished MissionManager, the list
						// stays hidden and the destination pointer is shown instead.
						if(missionsInProgress > 0)
						{
								missions.gameObject.SetActive(true);
								missionsReset.ResetLocal();
								float yMissions = missions.transform.localPosition.y;
								// Missions enter from 100 units above, opposite to the buttons,
								// which rise from below.
								missions.transform.localPosition = missions.localPosition.addY(100f);
								_missionsTween = missions.DOLocalMoveY(yMissions, 0.75f).SetEase(Ease.InBack);
						}
						else
						{
								missions.gameObject.SetActive(false);
								GameManager.i.destinationPointer.SetActive(true);
						}
				}
			}
			else
			{
				_isShowingImmediate = false;

				if(_buttonTween != null)
						_buttonTween.Kill();

				if(_missionsTween != null)
						_missionsTween.Kill();

				// Buttons drop 100 units over 0.3 seconds while missions rise after a 0.1-second
				// delay; the missions tween ends last, at 0.4 seconds, so its completion
				// deactivates the buttons and hides the element.
				_buttonTween = buttons.DOLocalMoveY(buttons.localPosition.y - 100f, 0.30f).SetEase(Ease.InBack);
				_missionsTween = missions.DOLocalMoveY(missions.localPosition.y + 100f, 0.30f).SetEase(Ease.InCubic)
							.SetDelay(0.10f)
							.OnComplete(() =>{
									buttons.gameObject.SetActive(false);
									GameManager.i.destinationPointer.SetActive(true);
									Hide();
							});
			}
		}

		internal void ForceHide()
		{
				// Hides at once without any slide, and only when isShowing is set.
				if(isShowing) Hide();
		}

	  public void SetDebugText(string text)
		{
				_debugText.text = text;
		}
}
