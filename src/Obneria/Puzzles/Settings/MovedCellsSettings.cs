/*
 * Inspector-set start positions and square prefab for a moving-cells puzzle.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class MovedCellsSettings : MonoBehaviour 
  {
    public int[] StartPosition;
    public GameObject SquarePrefab;
  }
}
