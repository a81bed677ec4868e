namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClient
{
    /// <summary>
    ///     The start screen as the start sequence reports to it: it shows each step's message until
    ///     the main window has finished loading.
    /// </summary>
    public interface ISplashScreen
    {
        void AddMessage(string message);

        void LoadComplete();
    }
}
