/*
 * Tweens an object's scale to _endScale and its world Y to _endY over _time seconds. Fall first
 * resets the scale to 0.1. FallAndScale keeps the current scale. FallAndRotate also turns the
 * object back to zero rotation.
 */
using DG.Tweening;
using UnityEngine;

namespace Obneria.Ui.Components
{
	public class PaperFall : MonoBehaviour
	{
		[SerializeField] private float _time;
		[SerializeField] private float _endY;
		[SerializeField] private float _endScale;

		public void Fall()
		{
			gameObject.SetActive(true);
			transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			transform.DOScale(new Vector3(_endScale, _endScale, _endScale), _time);
			transform.DOMoveY(_endY, _time);
		}

		public void FallAndRotate()
		{
			Fall();
			transform.DORotate(new Vector3(0.0f, 0.0f, 0.0f), _time);
		}

		public void FallAndScale()
		{
			gameObject.SetActive(true);
			transform.DOScale(new Vector3(_endScale, _endScale, _endScale), _time);
			transform.DOMoveY(_endY, _time);
		}
	}
}
