namespace Prototype
{
    /// <summary>
    /// A view that can take the player out of the application, e.g. to a store page.
    /// </summary>
    public interface IExternalLinkView
    {
        void Show(bool param);
    }
}
