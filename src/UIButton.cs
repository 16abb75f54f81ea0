/*
 * Extends Unity's Button with a shrink-on-press effect using DOTween and a single Action callback
 * that is throttled by a cooldown. Awake records the resting and pressed scales. Pointer down
 * tweens toward the pressed scale, and pointer up or exit tweens back. A click runs the callback
 * and clears canClick, and Update counts time until the cooldown sets it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
public class UIButton : Button, IPointerDownHandler,IPointerExitHandler,IPointerUpHandler
{
    public bool isZoom = true;
    protected float scaleDuration = 0.2f;
    protected float clickCooldown = 1f;

    private bool canClick = true;
    private Vector3 pressedScale;
    private Vector3 normalScale;
    private Action _clickAction;
    private float clickTime;

    protected override void Awake()
    {
        base.Awake();
        normalScale = transform.localScale;
        // The pressed scale is 0.1 smaller on every axis, not a ratio of the resting scale:
        // (1,1,1) becomes (0.9,0.9,0.9), and (2,2,2) becomes (1.9,1.9,1.9).
        pressedScale = transform.localScale - Vector3.one*0.1f;
    }
    protected void Update()
    {
            if(!canClick)
            {
                // The check runs before the increment, so taps stay ignored for about clickCooldown
                // seconds (1 by default) after a click.
                if(clickTime >= clickCooldown)
                {
                    canClick = true;
                    clickTime = 0f;   
                }
                clickTime+=Time.deltaTime;
            }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if(isZoom)
        {
            transform.DOScale(pressedScale, scaleDuration);
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if(isZoom)
        {
            transform.DOScale(normalScale, scaleDuration);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if(isZoom)
        {
            transform.DOScale(normalScale, scaleDuration);
        }
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // The callback fires with the Button's own onClick: a release on the button while it is
        // interactable.
        if(canClick && IsActive() && IsInteractable())
        {
            OnClickEvent();
        }
    }
    public void AddListener(Action value)
    {
        // This is an assignment, so each call replaces the earlier callback, and only the last
        // Action passed in runs.
        _clickAction = value;
    }
    private void OnClickEvent()
    {
        _clickAction?.Invoke();
        // Cleared after the callback returns, which starts the cooldown that Update counts.
        canClick = false;
    }
}
