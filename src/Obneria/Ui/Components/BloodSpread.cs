/*
 * Shows a sprite that grows from almost nothing while it fades in, then raises a serialized event.
 * The event fires when the scale tween finishes. Spread takes 2.9 seconds and ends at full scale.
 * FastSpread ends at double scale in 0.9 seconds, with a 0.3-second fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

// ReSharper disable once CheckNamespace

namespace Obneria.Ui.Components
{
	public class BloodSpread : MonoBehaviour
	{
		[SerializeField] private UnityEvent _event;

		public void Spread()
		{
			gameObject.SetActive(true);
			// Scale and alpha are reset first, so calling Spread again restarts the animation from
			// the beginning.
			transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 2.9f).OnComplete(OnComplete);
			transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			transform.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.6862745f), 2.9f);
		}

		public void FastSpread()
		{
			gameObject.SetActive(true);
			transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.9f).OnComplete(OnComplete);
			transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			transform.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.6862745f), 0.3f);
		}

		private void OnComplete()
		{
			_event?.Invoke();
		}
	}
}
