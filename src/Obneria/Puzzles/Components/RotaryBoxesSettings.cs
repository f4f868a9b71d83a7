/*
 * Holds inspector-set starting cell values and returns that same array on request.
 */
using UnityEngine;

namespace Obneria.Puzzles.Components
{
  public class RotaryBoxesSettings : MonoBehaviour
  {
    [SerializeField] private int[] _startRotateCells;

    public int[] GetStartRotateCells()
    {
      return _startRotateCells;
    }
  }
}
