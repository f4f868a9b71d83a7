/*
 * Full-screen black sprite for transitions. FadeIn goes from black to clear over 1.5 s, runs its
 * callback and hides itself. FadeOut goes from clear to black over 0.5 s, stays visible and then
 * runs its callback.
 */
using System;
using DG.Tweening;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Gameplay.Widgets {
  [RequireComponent(typeof(SpriteRenderer))]
  public class Fade : MonoBehaviour {
    private SpriteRenderer _renderer;
    // Start is called before the first frame update
    void Start() {
    }

    public void FadeIn(Action callback) {
      _renderer = GetComponent<SpriteRenderer>();
      _renderer.color = Color.black;
      _renderer.gameObject.Activate();
      _renderer.color = Color.black;
      _renderer.DOColor(new Color(0, 0, 0, 0), 1.5f)
        .SetEase(Ease.OutSine)
        .OnComplete(() => {
          DeactivateFade(callback);
          
        });
      
    }

    /// <summary>
    /// Uses the renderer that FadeIn caches, so FadeIn must have run at least once before this is
    /// called.
    /// </summary>
    public void FadeOut(Action callback) {
      _renderer.gameObject.Activate();
      _renderer.color = new Color(0, 0, 0, 0);
      _renderer.DOColor(Color.black, 0.5f)
        .SetEase(Ease.InSine)
        .OnComplete(() => {
          callback.Invoke();
        });
    }

    void DeactivateFade(Action action)
    {
      action.Invoke();
      _renderer.gameObject.Deactivate();
    }
  }
}
