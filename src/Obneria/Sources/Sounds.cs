namespace Obneria.Sources
{
    /// <summary>
    /// Sound sources; HelpUx names it and nothing in it is used yet.
    /// </summary>
    public static class Sounds
    {
    }
}
