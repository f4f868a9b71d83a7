/*
 * Inspector-set numbers for the circles of a two-ring puzzle.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class TwoRingsSettings : MonoBehaviour 
  {
    public int[] NumberInCircles;
  }
}
