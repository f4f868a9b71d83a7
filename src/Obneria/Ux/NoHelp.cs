namespace Obneria.Ux
{
    /// <summary>
    /// When set, help popups are not shown.
    /// </summary>
    public static class NoHelp
    {
        public static bool No;
    }
}
