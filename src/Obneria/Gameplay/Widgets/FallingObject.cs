/*
 * A dragged object that counts as dropped once it is moved far enough from its start position.
 * Otherwise it reports a failure and glides back, and _playing suppresses repeated fail events
 * during the glide.
 */
using DG.Tweening;
using Extra.Acme.Helpers;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Gameplay.Widgets {
 public class FallingObject : SliderInput
 { [SerializeField] private float _duration;
  [SerializeField] private UnityEvent _failEvent;
  private bool _playing;

  void Start()
  {
   _anchorPosition = transform.localPosition;
  }
  
  public override void CheckTrigger()
  {
   var distance = Vector3.Distance(transform.localPosition, _anchorPosition);
   
   // E.g. a constraint size with magnitude 4 and a _triggerValue of 0.5 needs a distance of more
   // than 2 units.
   if (distance > _constrain.size.magnitude * _triggerValue)
   {
    _event.Invoke();
    SetActive(false);
   }
   else
   {
    if (_playing)
     return;
    _playing = true;
    _failEvent.Invoke();
    transform.DOLocalMove(_anchorPosition, _duration).SetEase(Ease.InQuad).OnComplete(() => {_playing = false;});
   }
  }
 }
}
