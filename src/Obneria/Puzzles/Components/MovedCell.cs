namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A picture tile of the moved cells lock, laid out like the three-column barley-break tiles.
    /// </summary>
    public class MovedCell : ButtonBarleyBreak2
    {
    }
}
