using DG.Tweening;
using UnityEngine;


namespace Obneria.Gameplay.Widgets {
 public class LampOnCeiling : MonoBehaviour
 {
  [SerializeField] private SpriteRenderer _lamp1;
  [SerializeField] private SpriteRenderer _lamp2;
  [SerializeField] private AnimationCurve _curve1;
  [SerializeField] private float _duration;

  private bool _endLamp;
 
  // Start is called before the first frame update
  void Start()
  {
   _endLamp = false;
   ShowLamps();
  }

  /// <summary>
  /// Loops through the OnComplete callback until End sets _endLamp.
  /// </summary>
  private void ShowLamps()
  {
   if (_endLamp)
    return;
   
   _lamp1.color = new Color(1, 1, 1, 0.0f);
   _lamp2.color = new Color(1, 1, 1, 0.85f);
   
   _lamp2.DOColor(new Color(1, .9f, .5f, 1), _duration)
    .SetEase(_curve1);
   _lamp1.DOColor(new Color(1, .9f, .5f, 0.4f), _duration)
    .SetEase(_curve1).OnComplete(ShowLamps);
  }

  /// <summary>
  /// The second assignment overrides the first; the second lamp's tween is stopped first, while the
  /// first lamp's still finishes its cycle before the loop stops.
  /// </summary>
  public void End()
  {
   _lamp2.DOKill();
   _lamp2.color = new Color(1, .9f, .5f, 0.9f);
   _lamp2.color = new Color(1, .9f, .5f, 0.1f);
   _endLamp = true;
  }
 }
}
