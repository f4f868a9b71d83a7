using System;
using Obneria.Puzzles.Enums;

namespace Obneria.Puzzles.Settings
{
  /// <summary>
  /// Start shape and cell of one block of the block puzzle.
  /// </summary>
  [Serializable]
  public class Block
  {
    public BlocksType Type;
    public int X;
    public int Y;
  }
}
