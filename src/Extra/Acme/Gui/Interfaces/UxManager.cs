namespace Extra.Acme.Gui.Interfaces
{
    /// <summary>
    /// Controller over one view. The constructor only stores the view, so a controller can also be
    /// built by hand outside the window manager.
    /// </summary>
    public abstract class UxManager : IUx
    {
        private readonly Prefab _prefab;

        protected UxManager(Prefab view)
        {
            _prefab = view;
        }

        public abstract void Listen();

        public virtual void Unlisten()
        {
            _prefab.Unlisten();
        }

        public virtual void Show()
        {
            _prefab.Show();
        }

        public virtual void Hide()
        {
            _prefab.Hide();
        }
    }
}
