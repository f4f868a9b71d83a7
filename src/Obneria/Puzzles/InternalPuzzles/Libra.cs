/*
 * Tracks an integer weight for each of two pans and lowers each pan from a shared start height in
 * proportion to its weight. After each move ends it checks for a win, which needs both weights to
 * be non-zero and equal.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Obneria.Puzzles.InternalPuzzles
{
  public class Libra : MonoBehaviour
  {
    [SerializeField] private Transform[] _libra;

    [SerializeField] private float _maxWeight;

    [SerializeField] private float _timeToMove;

    [SerializeField] private UnityEvent _onWin;
    
    private int[] _weights;
    private Vector3 _startPosition;
    
    private void Start()
    {
      _weights = new int[2];
      
      // The second pan's start height is also taken from the first pan, so both pans are measured
      // from the same level.
      _startPosition = _libra[0].position;
    }

    public void AddWeightForLibra1(int weight)
    {
      AddWeightForLibra(0, weight);
    }
    
    public void AddWeightForLibra2(int weight)
    {
      AddWeightForLibra(1, weight);
    }

    private void AddWeightForLibra(int index, int weight)
    {
      _weights[index] += weight;
      MoveLibra(index);
    }
    
    public void RemoveWeightForLibra1(int weight)
    {
      RemoveWeightForLibra(0, weight);
    }

    public void RemoveWeightForLibra2(int weight)
    {
      RemoveWeightForLibra(1, weight);
    }
    
    private void RemoveWeightForLibra(int index, int weight)
    {
      _weights[index] -= weight;
      MoveLibra(index);
    }

    private void MoveLibra(int index)
    {
      // A weight of _maxWeight drops the pan 4 world units; e.g. weight 5 with _maxWeight 10
      // lowers it by 2. Only y is applied, and a negative weight raises the pan.
      var newPosition = _startPosition - new Vector3(0, 4f * _weights[index] / _maxWeight, 0);

      _libra[index].DOMoveY(newPosition.y, _timeToMove).OnComplete(CheckWin);
    }

    private void CheckWin()
    {
      D.Plain(_weights[0], _weights[1]).Red.Log();
      // Empty pans never win, even though 0 equals 0.
      if (_weights[0] == 0 || _weights[1] == 0)
      {
        return;
      }
      if (_weights[0] != _weights[1])
      {
        return;
      }
      _onWin.Invoke();
    }
  }
}
