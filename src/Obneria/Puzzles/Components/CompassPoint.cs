using System;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A point of the compass lock: the character it adds to the code and the points the ball may
    /// go to from it.
    /// </summary>
    public class CompassPoint : MonoBehaviour
    {
        [SerializeField] private string _character;
        [SerializeField] private CompassPoint[] _neighbours;

        public string Character
        {
            get
            {
                return _character;
            }
        }

        public bool IsNeighbour(CompassPoint point)
        {
            return Array.IndexOf(_neighbours, point) != -1;
        }
    }
}
