using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
public class UIButton : Button, IPointerDownHandler,IPointerExitHandler,IPointerUpHandler
{
    public bool isZoom = true;
    protected float distant = 0.2f;
    protected float clickDistant = 1f;

    private bool isClick = true;
    private Vector3 targetVect;
    private Vector3 lastVect;
    private Action _delegate;
    private float clickTime;

    protected override void Awake()
    {
        base.Awake();
        lastVect = transform.localScale;
        // Pressed scale is the resting scale minus 0.1 on each axis, e.g. (1,1,1) becomes
        // (0.9,0.9,0.9). Both are captured once here.
        targetVect = transform.localScale - Vector3.one*0.1f;
    }
    protected void Update()
    {
            if(!isClick)
            {
                // The check runs before the increment, so taps stay ignored for about clickDistant
                // seconds (1 by default) after a click.
                if(clickTime >= clickDistant)
                {
                    isClick = true;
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
            transform.DOScale(targetVect, distant);
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if(isZoom)
        {
            transform.DOScale(lastVect, distant);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if(isZoom)
        {
            transform.DOScale(lastVect, distant);
        }
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // The callback fires with the Button's own onClick: a release on the button while it is
        // interactable.
        if(isClick && IsActive() && IsInteractable())
        {
            OnClickEvent();
        }
    }
    public void AddListener(Action value)
    {
        // This replaces any earlier callback rather than adding to it.
        _delegate = value;
    }
    private void OnClickEvent()
    {
        _delegate?.Invoke();
        isClick = false;
    }
}
