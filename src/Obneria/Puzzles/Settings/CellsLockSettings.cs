/*
 * Inspector-set integers for the cells of a lock puzzle.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class CellsLockSettings : MonoBehaviour 
  {
    public int[] NumbersForCells;
  }
}
