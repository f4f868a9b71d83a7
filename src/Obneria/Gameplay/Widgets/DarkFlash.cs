/*
 * Plays a one-shot fade of the attached sprite from transparent to opaque black over one second,
 * shaped by the curve, then hides the object.
 */
using Extra.Acme.Helpers;
using DG.Tweening;
using UnityEngine;

namespace Obneria.Gameplay.Widgets {
 public class DarkFlash : MonoBehaviour
 {
  [SerializeField] AnimationCurve _darknessAnimation;
  
  public void Animate() {
   gameObject.Activate();
   GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
   GetComponent<SpriteRenderer>().DOColor(Color.black, 1).SetEase(_darknessAnimation).OnComplete(EndAnimation);
  }

  private void EndAnimation()
  {
   gameObject.SetActive(false);
  }
 }
}
