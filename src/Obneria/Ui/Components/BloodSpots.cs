/*
 * Animates a trail of spot sprites from a starting point. Flow resets the state and makes the
 * first spot. Each spot's move and scale tweens call NewSpot again when they finish, which chains
 * the next spot. A spot is made only while the index is below _size. While the trail is above the
 * parent by more than _deltaY, it drifts down. Otherwise it spreads sideways and fades an earlier
 * spot, oldest first.
 */
using DG.Tweening;
using UnityEngine;

namespace Obneria.Ui.Components
{
	public class BloodSpots : MonoBehaviour
	{
		[SerializeField] private int _size;
		[SerializeField] private float _deltaY;
		[SerializeField] private GameObject _spot;
		[SerializeField] private int _orderInGameLayer = 7;

		/// <summary>
		/// Fixed-size pool of clones; Flow allocates it again, so every Flow call starts an empty
		/// trail.
		/// </summary>
		private GameObject[] _spots;
		/// <summary>
		/// Starts at -1 so the first NewSpot increments it to slot 0.
		/// </summary>
		private int _currentSpot;
		/// <summary>
		/// Index of the next spot to fade; it stops at _size - 1 so it stays inside the array.
		/// </summary>
		private int _clearSpot;
		private Vector3 _lastPosition;

		private void Start()
		{
			_spot.GetComponent<SpriteRenderer>().sortingOrder = _orderInGameLayer;
		}

		public void Flow(Vector3 position)
		{
			_currentSpot = -1;
			_clearSpot = 0;
			_spots = new GameObject[_size];
			_lastPosition = position;
			NewSpot();
		}

		public void Flow()
		{
			Flow(transform.position);
		}

		public void NewSpot()
		{
			_currentSpot++;
			// Stops the chain once the pool is full, for example after 10 spots when _size is 10.
			if (_currentSpot >= _size) return;
			_spots[_currentSpot] = Instantiate(_spot, transform, true);
			_spots[_currentSpot].transform.position = _lastPosition;
			var t = Random.Range(0.25f, 0.4f);
			Vector3 destination;
			// Compares against the parent's Y plus _deltaY to choose between falling and spreading
			// sideways.
			if (_lastPosition.y > transform.position.y + _deltaY)
			{
				destination = _lastPosition + new Vector3(Random.Range(-0.35f, 0.35f),
					0.0001f * _currentSpot + Random.Range(-0.14f, -0.19f), 0.0f);
			}
			else
			{
				destination = _lastPosition + new Vector3(Random.Range(-0.6f, 0.6f), 0.0f, 0.0f);
				_spots[_clearSpot].GetComponent<SpriteRenderer>().DOColor(new Color(1.0f, 0.0f, 0.0f, 0.0f),
					4.0f + _clearSpot * 0.001f);
				if (_clearSpot < _size - 1) _clearSpot++;
			}

			_spots[_currentSpot].transform.DOMove(destination, t).OnComplete(NewSpot);
			// The origin for the next spot moves to this destination only about one time in three,
			// so most spots branch from the same point.
			if (Random.Range(0, 3) == 0) _lastPosition = destination;
			_spots[_currentSpot].transform
				.DOScale(Random.Range(2.0f, 3.2f + 0.06f * _currentSpot), t).OnComplete(NewSpot);
		}

		/// <summary>
		/// Only hides the spots; it does not destroy them or stop their tweens. It needs a prior
		/// Flow call, because _spots is null until then.
		/// </summary>
		public void Clear()
		{
			for (var i = 0; i < _spots.Length; i++)
			{
				if (_spots[i] != null)
					_spots[i].gameObject.SetActive(false);
			}
		}
	}
}
