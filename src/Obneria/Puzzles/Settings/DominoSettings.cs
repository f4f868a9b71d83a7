/*
 * Inspector data for a domino puzzle: the domino prefab and the starting Numbers entries for the
 * corner and center dominoes.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class DominoSettings : MonoBehaviour
  {
    public Obneria.Puzzles.Components.Domino DominoPrefab;
    public Obneria.Puzzles.Components.Domino.Numbers[] StartDominoInCorners;
    public Obneria.Puzzles.Components.Domino.Numbers[] StartDominoInCenter;

  }
}
