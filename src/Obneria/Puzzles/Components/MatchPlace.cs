using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A drop place for matches, number cells and dominoes. Index is its position in the view's
    /// array of places; its Collider2D is the area a dropped piece must be over.
    /// </summary>
    public class MatchPlace : MonoBehaviour
    {
        public int Index;
    }
}
