/*
 * Extends TextMeshPro's UGUI text with count-up animations and time formatting. Each RollNum
 * overload stores its start and target values, shows the start value, and then runs a DOTween
 * tween that writes the current field and rewrites the text on every update. The long overloads
 * share _currentNum and _targetNum, and the float overloads share _currentNumber and
 * _targetNumber.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class UITextMeshPro : TextMeshProUGUI
{
    private long _targetNum;
    private long _currentNum;

    private float _targetNumber;
    private float _currentNumber;

    public void RollNum(long currNum,long targetNum,float duration)
    {
        _currentNum = currNum;
        _targetNum = targetNum;
        this.text = _currentNum.ToString();
        DOTween.To(()=> _currentNum, x=> _currentNum = x, _targetNum, duration).OnUpdate(()=>{
            this.text = _currentNum.ToString();
        }).OnComplete(()=>{
            // On completion the text shows the target itself, so the final text always equals
            // targetNum.
            this.text = _targetNum.ToString();
        });
    }
    public void RollNum(long currNum,long targetNum,float duration,string format)
    {
        _currentNum = currNum;
        _targetNum = targetNum;
        // The first frame shows the bare number; formatting starts with the first update.
        this.text = _currentNum.ToString();
        DOTween.To(()=> _currentNum, x=> _currentNum = x, _targetNum, duration).OnUpdate(()=>{
            this.text = string.Format(format,_currentNum);
        }).OnComplete(()=>{
            this.text = string.Format(format,_currentNum);
        });
    }

    public void RollNum(float currNum, float targetNum, float duration)
    {
        this._currentNumber = currNum;
        this._targetNumber = targetNum;
        this.text = this._currentNumber.ToString();

        DOTween.To(() => this._currentNumber, (x) => this._currentNumber = x, this._targetNumber, duration).OnUpdate(delegate () {
            // Updates use two decimals, but the start and final texts use plain ToString. For
            // example, rolling 1.5 to 3 shows 1.50 during the roll and 3 at the end.
            this.text = this._currentNumber.ToString("F2");
        }).OnComplete(delegate () {
            this.text = this._targetNumber.ToString();
        });
    }

    public void RollNum(float currNum, float targetNum, float duration,string format)
    {
        this._currentNumber = currNum;
        this._targetNumber = targetNum;
        this.text = this._currentNumber.ToString();

        DOTween.To(() => this._currentNumber, (x) => this._currentNumber = x, this._targetNumber, duration).OnUpdate(delegate () {
            this.text = string.Format(format,this._currentNumber.ToString("F2"));
        }).OnComplete(delegate () {
            this.text = string.Format(format,this._currentNumber.ToString("F2"));
        });
    }

    public void SetTimeText(long time, int type = 2)
    {
        // Any type other than 1, 2 or 3 leaves the text unchanged.
        if(type==1)
        {
            // Shows only the seconds component, so 75 seconds shows 15.
            this.text = TimeSpan.FromSeconds(time).ToString("ss");
        }
        else if(type ==2 )
        {
            // The default type shows minutes and seconds, so 75 becomes 01:15.
            this.text = TimeSpan.FromSeconds(time).ToString("mm\\:ss");
        }
        else if(type == 3)
        {
            // Reads time as milliseconds, not seconds, so 75000 shows 00:01:15 with the prefix.
            this.text = "00:" + TimeSpan.FromMilliseconds(time).ToString("mm\\:ss");
        }
    }
}
