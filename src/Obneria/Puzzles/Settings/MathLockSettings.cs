/*
 * Inspector data for a lock: a Signs object, numbers and fixed positions.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class MathLockSettings : MonoBehaviour 
  {
    public GameObject Signs;
    public int[] Numbers;

    public int[] FixedPositions;
  }
}
