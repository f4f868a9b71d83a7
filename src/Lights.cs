/*
 * Plays a flash animation on a set of NGUI sprites with DOTween, then runs one or two callbacks.
 * Show fades and shrinks every sprite, activates the object and starts DoAlphaUp. After that,
 * DoAlphaUp and DoAlphaDown call each other only through the completion of the first sprite's
 * tween, and the other sprites just follow in step. _cycle counts fade-ups and ends the chain.
 */
using System;
using DG.Tweening;
using Extra.Acme.Helpers;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

public class Lights : MonoBehaviour
{
    [SerializeField] private float _flashTime;
    [SerializeField] private int _flashNumber;
    [SerializeField] private UISprite[] _lights;

    private int _cycle;
    private Action _action;
    private Action _action2;

    private void DoAlphaDown()
    {
        // With _flashNumber 3 the order is up (cycle 1), down, up (2), down, up (3), and then this
        // check ends it. The sprites stay bright and the object stays active. _action must be
        // non-null; _action2 is optional.
        if (_cycle >= _flashNumber)
        {
            _action.Invoke();
            _action2?.Invoke();
            return;
        }
        
        for (int i = 0; i < _lights.Length; i++)
        {
            if (i == 0)
            {
                _lights[i].DOAlpha(0.1f, _flashTime).OnComplete(DoAlphaUp);
                _lights[i].transform.DOScale(0.1f, _flashTime);
            }
            else
            {
                _lights[i].DOAlpha(0.1f, _flashTime);
                _lights[i].transform.DOScale(0.1f, _flashTime);
            }

        }
    }
    
    private void DoAlphaUp()
    {
        for (int i = 0; i < _lights.Length; i++)
        {
            if (i == 0)
            {
                _cycle++;
                _lights[i].DOAlpha(0.9f, _flashTime).OnComplete(DoAlphaDown);
                _lights[i].transform.DOScale(1f, _flashTime);
            }
            else
            {
                _lights[i].DOAlpha(0.9f, _flashTime);
                _lights[i].transform.DOScale(1f, _flashTime);
            }
        }
    }

    public void Show(Action action)
    {
        _action = action;
        _action2 = null;
        _cycle = 0;
        Init();
        gameObject.SetActive(true);
        DoAlphaUp();
    }



    public void Show(Action action, Action action2)
    {
        Show(action);
        _action2 = action2;
    }

    private void Init()
    {
        for (int i = 0; i < _lights.Length; i++)
        {
            _lights[i].transform.localScale = new Vector3(0.1f, 0.1f, 1f);
            _lights[i].alpha = 0;
        }
    }
}
