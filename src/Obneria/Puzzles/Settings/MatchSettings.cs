/*
 * Holds one inspector-set string, StartPosition, for a puzzle's setup.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class MatchSettings : MonoBehaviour
  {
    public string StartPosition;
  }
}
