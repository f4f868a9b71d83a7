using UnityEngine;

namespace Obneria.Puzzles.Settings.Obneria.Puzzles.Settings
{
  /// <summary>
  /// Inspector data for the block puzzle; the namespace repeats its own path.
  /// </summary>
  public class BlocksSettings : MonoBehaviour 
  {
    public int DestinationY;
    public global::Obneria.Puzzles.Components.ButtonBlocks BlockPrefab;
    public Block[] Blocks;

    public int BlocksSize()
    {
      return Blocks.Length;
    }
  }
}
