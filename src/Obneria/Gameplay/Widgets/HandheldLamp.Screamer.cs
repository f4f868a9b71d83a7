using DG.Tweening;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Gameplay.Widgets {
 public partial class HandheldLamp
 {
  /// <summary>
  /// Once it is dark, the screamer screams and grows out of _color to full view along its curve.
  /// </summary>
  private void AnimateScreamer()
  {
   _screamer.gameObject.Activate();
   _screamerSound.PlaySound();
   _source.Play(_audioClip);
   _screamer.color = _color;
   _screamer.DOColor(Color.white, 1).SetEase(_screamerAnimation);
   _screamer.transform.DOScale(_size, 1).SetEase(_screamerAnimation);
  }
 }
}
