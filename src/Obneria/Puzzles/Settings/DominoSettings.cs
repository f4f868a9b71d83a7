using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  /// <summary>
  /// Starting domino values for the corner and center slots.
  /// </summary>
  public class DominoSettings : MonoBehaviour
  {
    public global::Obneria.Puzzles.Components.Domino DominoPrefab;
    public global::Obneria.Puzzles.Components.Domino.Numbers[] StartDominoInCorners;
    public global::Obneria.Puzzles.Components.Domino.Numbers[] StartDominoInCenter;

  }
}
