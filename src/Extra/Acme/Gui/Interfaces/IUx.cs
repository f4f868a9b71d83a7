namespace Extra.Acme.Gui.Interfaces
{
    /// <summary>
    /// A screen or popup the window manager can open: shown, then listened; unlistened, then hidden.
    /// </summary>
    public interface IUx
    {
        void Listen();
        void Unlisten();
        void Show();
        void Hide();
    }
}
