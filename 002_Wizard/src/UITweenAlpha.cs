/*
 * Fades the alpha of a panel or widget on this object along an animation curve, advanced frame by
 * frame in Update. Awake picks the target rect, adding a widget when the object has neither.
 * PlayForward and PlayReverse set the direction and restart the timer, Update writes the value
 * once the delay has passed, and Cancel stops it. When a non-looping run ends, or a play call
 * finds the alpha already at its end value, the finish callback fires on the next Update.
 */
using GSTools;
using UnityEngine;

public class UITweenAlpha : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve _curve;
    public float _from;
    public float _to;
    public float _delayTime;
    public float _endTime;
    public bool _loop;
        
    private UIPanel _panel;
    private UIWidget _uiWidget;
    private UIRect _rect;
    private bool _isPlay;
    private bool _isEnd;

    private bool _isPlayFoward;
    private float _timer;

    public delegate void FinishCallBack (UITweenAlpha in_FadeObject);
    public FinishCallBack _finishCallBack { get; set; }

    public float _value { get; private set; }

    private void Awake ()
    {
        _panel = gameObject.GetComponent<UIPanel>();

        if (_panel != null)
        {
            _rect = _panel;
        }
        else
        {
            _uiWidget = gameObject.GetComponent<UIWidget>();
            if (_uiWidget == null && _panel == null)
                _uiWidget = gameObject.AddComponent<UIWidget>();

            _rect = _uiWidget;
        }
        
    }

    void Update()
    {
        if (_isPlay){
            _timer += Time.deltaTime;

            if (_timer >= _delayTime)
            {
                // Progress is the time past the delay over the curve's last key time times
                // _endTime: with a last key at 1 and _endTime 2, one second past the delay gives
                // 0.5.
                float _time = (_timer - _delayTime) / (_curve.keys[_curve.length -1].time * _endTime);

                _time = Mathf.Min(_curve.keys[_curve.length - 1].time, _time);

                if(_isPlayFoward)
                    _value = _from + ((_to - _from) * _curve.Evaluate(_time));
                else
                    _value = _from + ((_to - _from) * _curve.Evaluate(_curve.keys[_curve.length - 1].time - _time));


                _rect.alpha = _value;
                                    
                // On reaching the last key time the alpha is set to the exact end value, dropping
                // any curve overshoot.
                if (_time >= _curve.keys[_curve.length - 1].time)
                {
                    if(_isPlayFoward)
                        _rect.alpha = _to;
                    else
                        _rect.alpha = _from;

                    if (!_loop)
                    {
                        _isPlay = false;
                        _isEnd = true;
                    }
                    else
                    {
                        _timer = 0;
                    }
                }
            }
            
        }


        // This check sits outside the playing branch, so an end flagged by a play call that needed
        // no tween still reaches the callback.
        if (_isEnd)
        {
            if (_finishCallBack != null)
            {
                _finishCallBack(this);                
            }
            _isEnd = false;
        }
    }

    //Stop Play
    public void Cancel(bool isFrom = false, bool isTo = false)
    {
        _isPlay = false;

        // isFrom wins over isTo; with neither set, the alpha stays where the tween stopped.
        if (isFrom)
            _rect.alpha = _from;
        else if (isTo)
            _rect.alpha = _to;
    }

    //Play Forward Infomation
    public void PlayForward(bool isReset = false)
    {
        if (_curve == null)
            return;

        _isPlayFoward = true;

        if (isReset)
        {
            _rect.alpha = _from;
        }

        if (!_loop)
        {
            // Exact float comparison: the tween is skipped only when alpha already equals _to.
            if (_rect.alpha != _to || isReset)
            {
                _isPlay = true;
                _timer = 0;
            }
            else
                _isEnd = true;
        }
        else
        {
            _isPlay = true;
            _timer = 0;
        }
    }

    //palay Reverse Infomation
    public void PlayReverse(bool isReset = false)
    {
        if (_curve == null)
            return;

        _isPlayFoward = false;

        if (isReset)
        {
            _rect.alpha = _to;
        }

        if (!_loop)
        {
            if (_rect.alpha != _from || isReset)
            {
                _isPlay = true;
                _timer = 0;
            }
            else
                _isEnd = true;
        }
        else
        {
            _isPlay = true;
            _timer = 0;
        }
    }
}
