/*
 * Inspector data for a pipe puzzle: field size, button prefab, and the win path as cell
 * coordinates, each paired with a figure number.
 */
using System;
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class PlumberSettings : MonoBehaviour 
  {
    public int FieldSize;
    public Obneria.Puzzles.Components.ButtonPlumber ButtonPlumber;
    public PlumberWinPath[] WinPath;
  }

  [Serializable]
  public class PlumberWinPath 
  {
    public int XplaceCell;
    public int YplaceCell;
    public int Figure;
  }
}
