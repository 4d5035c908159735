namespace Prototype
{
    /// <summary>
    /// A static link stays open when the player comes back; the others are closed.
    /// </summary>
    public interface IExternalLink : IExternalLinkView
    {
        bool IsStatic { get; }
    }
}
