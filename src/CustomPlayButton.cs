/*
 * A three-image push button: on pointer down the top image slides down by its anchors, the middle
 * image shrinks and the top darkens, and releasing tweens everything back. OnButtonDown fires on
 * pointer up only when a press began on the button and the pointer is still over it. Tweens use
 * SetUpdate(true), so they run independently of Time.timeScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class CustomPlayButton : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	/// <summary>
	/// Top image colour at rest; pressing lowers its HSV value by darkenWhenPressedPercentage.
	/// </summary>
	public Color color;
	public Color bottomColor;
	public Image top;
	public Image bottom;
	public Image middle;

	/// <summary>
	/// Share of the lift kept while pressed; at the default of 1 the top image keeps its rest
	/// height, and at 0 it drops onto anchors 0 to 1.
	/// </summary>
	[Range(0, 1)]
	public float pressPercentage = 1f;
	/// <summary>
	/// Lift of the top image in anchor units; 0.1 places it on anchors 0.1 to 1.1.
	/// </summary>
	[Range(0, 1)]
	public float heightPercentage = 0.1f;
	[Range(0,1)]
	public float darkenWhenPressedPercentage = 0.25f;
	private float duration = 0.15f;
	
	public UnityEvent OnButtonDown;

	Tween moveTween;
	Tween scaleTween;
	
	bool isHovering;
	bool isPressing;

    protected override void OnEnable()
    {
        base.OnEnable();

	    // Replaces any inspector value with this GameObject's own Image.
	    bottom = GetComponent<Image>();
    }

    void Update()
    {
        // Outside play mode the colours and anchors are reapplied every frame.
        if (!Application.isPlaying)
        {
	        RefreshStyle();
        }
    }

    public void SetTopImage(Sprite top)
    {
		this.top.sprite = top;
    }
    
    public void SetBottomImage(Sprite bottom)
    {
		this.bottom.sprite = bottom;
    }

    public void RefreshStyle()
    {
		if (bottom != null && top != null)
		{
			top.color = color;
			bottom.color = bottomColor;
		}
		
		if (top != null)
		{
			// Keeps the top image one parent-height tall, raised by heightPercentage.
			top.rectTransform.anchorMax = top.rectTransform.anchorMax.withY(1 + heightPercentage);
			top.rectTransform.anchorMin = top.rectTransform.anchorMin.withY(heightPercentage);
		}
	}

    public void Toggle (bool down) 
    {
		if (down)
			DoAnimateDown();
		else
			DoAnimateUp(false);
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
		isHovering = true;
		if (isPressing)
			DoAnimateDown();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isHovering = false;
		if (isPressing)
			DoAnimateUp(false);
	}

	public void OnPointerDown(PointerEventData eventData)
    {
		DoAnimateDown();
		isPressing = true;
	}

	public void OnPointerUp(PointerEventData eventData)
    {
		// Releasing outside the button invokes nothing, and isPressing is cleared in every case.
		if (isHovering)
		{
			if(isPressing)
				OnButtonDown?.Invoke();
			DoAnimateUp(true);
		}
		isPressing = false;
	}

	public void DoAnimateDown()
	{
		// Stops running tweens so a down animation and an up animation do not fight.
		if (moveTween != null)
			moveTween.Kill ();
		if (scaleTween != null)
			scaleTween.Kill ();
		
		moveTween = DOTween.To (delegate(float y) {
			top.rectTransform.anchorMin = top.rectTransform.anchorMin.withY (y - 1);
			top.rectTransform.anchorMax = top.rectTransform.anchorMax.withY (y);
		}, top.rectTransform.anchorMax.y, 1 + pressPercentage * heightPercentage, duration).SetUpdate (true);
		scaleTween = DOTween.To (delegate(float y) {
            middle.rectTransform.sizeDelta = middle.rectTransform.sizeDelta.withY (y);
		}, middle.rectTransform.sizeDelta.y, -middle.transform.parent.GetComponent<RectTransform>().sizeDelta.y * .15f, duration).SetUpdate (true);
		
		// With a colour value of 0.9 and the default 0.25, the pressed top goes to a value of
		// 0.65.
		DOTween.To(()=> top.color, c => top.color = c, color.SetV(color.GetV() - darkenWhenPressedPercentage), duration).SetUpdate (true);
	}

	public void DoAnimateUp(bool execute = true)
	{
		if (moveTween != null)
			moveTween.Kill ();

		// Returns the anchors to 1 + heightPercentage, the middle image to sizeDelta 0 and the top
		// to its original colour.
		moveTween = DOTween.To (delegate(float y) {
			top.rectTransform.anchorMin = top.rectTransform.anchorMin.withY (y - 1);
			top.rectTransform.anchorMax = top.rectTransform.anchorMax.withY (y);
		}, top.rectTransform.anchorMax.y, 1 + heightPercentage, duration).SetUpdate (true);
		if (scaleTween != null)
			scaleTween.Kill ();
		scaleTween = DOTween.To (delegate(float y) {
            middle.rectTransform.sizeDelta = middle.rectTransform.sizeDelta.withY (y);
		}, middle.rectTransform.sizeDelta.y, 0, duration).SetUpdate (true);
		
		DOTween.To(()=> top.color, c => top.color = c, color, duration).SetUpdate (true);
	}

	public virtual void OnShow() {}
	public virtual void OnHide() {}
	public virtual void OnToggle() {}
}
