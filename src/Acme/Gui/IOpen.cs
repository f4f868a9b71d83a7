namespace Acme.Gui
{
    /// <summary>
    /// A popup that takes an argument; Open runs once the popup is shown, before it is listened.
    /// </summary>
    public interface IOpen<in T>
    {
        void Open(T arg);
    }
}
