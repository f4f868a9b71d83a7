/*
 * Inspector-set start positions and square prefab for a lock puzzle's setup.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class BarleyLockSettings : MonoBehaviour 
  {
    public int[] StartPosition;
    public GameObject BarleySquarePrefab;
  }
}
