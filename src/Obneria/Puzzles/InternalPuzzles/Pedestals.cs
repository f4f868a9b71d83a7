/*
 * Runs a puzzle in which numbered weights are placed onto pedestals that sink by each weight's
 * number. Clicking a weight selects it. Clicking a second weight swaps the two, and clicking a
 * pedestal places a weight still in its start slot onto an empty pedestal. When a move finishes,
 * every pedestal's level is recomputed from its starting level. When all levels reach zero, the
 * puzzle is won, every weight light turns on and weight selection stops.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Obneria.Puzzles.InternalPuzzles
{
	public class Pedestals : MonoBehaviour
	{
		[System.Serializable]
		public class Pedestal
		{
			public GameObject[] Positions;
		}
	
		[SerializeField] private int[] _initPositionsPedestals;
		[SerializeField] private UnityEvent _onWin;

		[SerializeField] private GameObject[] _weights;
		[SerializeField] private GameObject[] _lightsForWeight;
		[SerializeField] private Transform[] _targetsForWeight;
		[SerializeField] private Transform[] _startPosWeights;
		[SerializeField] private Pedestal[] _pedestals;
	
		/// <summary>
		/// Current level of each pedestal, used as an index into its Positions and into
		/// _targetsForWeight.
		/// </summary>
		private int[] _posPedestals;
		/// <summary>
		/// Pedestal index each weight stands on, or -1 while it sits in its start slot.
		/// </summary>
		private int[] _posWeights;

		private int _selectedWeight;

		private bool _win;
	
		void Start()
		{
			_win = false;
			_selectedWeight = -1;

			UpdateSelectedWeight();

			_posPedestals = new int[_initPositionsPedestals.Length];
			for (int i = 0; i < _initPositionsPedestals.Length; i++)
			{
				_posPedestals[i] = _initPositionsPedestals[i];
			}
			
			_posWeights = new int[_weights.Length];
			for (int i = 0; i < _weights.Length; i++)
			{
				_posWeights[i] = -1;
			}
			
			UpdatePedestals();
		}

		public void SelectWeight(int index)
		{
			if (_win)
			{
				return;
			}
			if (_selectedWeight == index)
			{
				_selectedWeight = -1;
			}
			else if (_selectedWeight != -1)
			{
				_weights[_selectedWeight].transform.DOMove(_weights[index].transform.position, 0.5f);
				_weights[index].transform.DOMove(_weights[_selectedWeight].transform.position, 0.5f).OnComplete(PedestalDown);

				// Swapping pedestal indices also swaps a start-slot weight with a placed one.
				int temp = _posWeights[index];
				_posWeights[index] = _posWeights[_selectedWeight];
				_posWeights[_selectedWeight] = temp;
				
				_selectedWeight = -1;
			}
			else
			{
				_selectedWeight = index;
			}

			UpdateSelectedWeight();
		}

		private void PedestalDown()
		{
			var pedestalFullDown = 0;
			for (int i = 0; i < _posPedestals.Length; i++)
			{
				// Weight index i counts as weight i+1; e.g. a pedestal starting at level 3 holding
				// weight index 1 drops to level 1, and any level below zero clamps to 0.
				_posPedestals[i] = _initPositionsPedestals[i] - GetWeightOnPedestal(i);
				if (_posPedestals[i] <= 0)
				{
					_posPedestals[i] = 0;
					pedestalFullDown++;
				}

				// The count can equal the pedestal total only on the last pass, so Win runs at
				// most once per call.
				if (pedestalFullDown == _posPedestals.Length)
				{
					Win();
				}
			}

			UpdatePedestals();
		}

		private void Win()
		{
			_win = true;

			for (int i = 0; i < _lightsForWeight.Length; i++)
			{
				_lightsForWeight[i].SetActive(true);
			}
			
			_onWin.Invoke();
		}

		private int GetWeightOnPedestal(int pedestal)
		{
			for (int i = 0; i < _posWeights.Length; i++)
			{
				if (_posWeights[i] == pedestal)
				{
					// Returns the first matching weight's number (index + 1), or 0 when the
					// pedestal is empty.
					return i + 1;
				}
			}

			return 0;
		}

		public void ClickPedestal(int index)
		{
			if (_selectedWeight == -1)
			{
				return;
			}

			// Only a weight still in its start slot can be placed, on a pedestal that holds none;
			// weights already on a pedestal move only by swapping.
			if (_posWeights[_selectedWeight] == -1 && GetWeightOnPedestal(index) == 0)
			{
				_posWeights[_selectedWeight] = index;

				// The weight lands at the height of the pedestal's current level; PedestalDown
				// then lowers the pedestal, and UpdatePedestals snaps the weight to the new
				// height.
				_weights[_selectedWeight].transform
					.DOMove(new Vector3(_pedestals[index].Positions[0].transform.position.x,
						_targetsForWeight[_posPedestals[index]].position.y), 0.5f).OnComplete(PedestalDown);
				_selectedWeight = -1;
			}
		}

		private void UpdateSelectedWeight()
		{
			for (int i = 0; i < _lightsForWeight.Length; i++)
			{
				_lightsForWeight[i].SetActive(i == _selectedWeight);
			}
		}

		private void UpdatePedestals()
		{
			for (int i = 0; i < _pedestals.Length; i++)
			{
				// The Positions count of the first pedestal is used for all pedestals, so each one
				// needs at least that many entries.
				for (int j = 0; j < _pedestals[0].Positions.Length; j++)
				{
					_pedestals[i].Positions[j].SetActive(_posPedestals[i] == j);
				}
			}

			for (int i = 0; i < _weights.Length; i++)
			{
				if (_posWeights[i] == -1)
				{
					_weights[i].transform.position = _startPosWeights[i].position;
				}
				else
				{
					_weights[i].transform.position = new Vector2(
						_pedestals[_posWeights[i]].Positions[0].transform.position.x,
						_targetsForWeight[_posPedestals[_posWeights[i]]].position.y);
				}
			}
		}
	}
}
