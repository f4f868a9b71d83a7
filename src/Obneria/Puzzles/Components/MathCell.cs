namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A number cell of the math lock, dragged like a match. A cell without an enabled collider
    /// gets no presses, so it stays fixed.
    /// </summary>
    public class MathCell : Match
    {
        public int Number;
    }
}
