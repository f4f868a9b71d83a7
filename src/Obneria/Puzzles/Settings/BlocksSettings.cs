using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  /// <summary>
  /// Inspector data for the block puzzle.
  /// </summary>
  public class BlocksSettings : MonoBehaviour 
  {
    public int DestinationY;
    public Obneria.Puzzles.Components.ButtonBlocks BlockPrefab;
    public Block[] Blocks;

    public int BlocksSize()
    {
      return Blocks.Length;
    }
  }
}
