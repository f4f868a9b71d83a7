/*
 * Inspector data for a connection puzzle: block and screw prefabs, field width and height, and
 * preset blocks in _dynamiteBlocks.
 */
using UnityEngine;

namespace Obneria.Puzzles.Settings
{
  public class ConnectionSettings : MonoBehaviour
  {
    [Header("Graphic Elements")]
    public Obneria.Puzzles.Components.ConnectionBlock BlockPrefab;
    public GameObject ScrewPrefab;

    [Header("Field")]
    public int FieldWidth;
    public int FieldHeight;
    public Obneria.Puzzles.Components.ConnectionBlock.Block[] _dynamiteBlocks;
  }
}
