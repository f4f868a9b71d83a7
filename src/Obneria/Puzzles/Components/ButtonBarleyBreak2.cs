using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A numbered tile of the three-column grid, 206 units apart, from (-310, 310).
    /// </summary>
    public class ButtonBarleyBreak2 : ButtonBarleyBreak
    {
        protected override Vector3 GetSlotPosition(int slot)
        {
            return new Vector3(slot % 3 * 206 - 310, -(slot / 3) * 206 + 310, 0);
        }
    }
}
