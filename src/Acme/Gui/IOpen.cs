namespace Acme.Gui
{
    /// <summary>
    /// A popup that takes an argument; Open runs before the popup is shown and listened.
    /// </summary>
    public interface IOpen<in T>
    {
        void Open(T arg);
    }
}
