namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A plug-in that the server starts on Initialize and shuts down on Dispose.
    /// </summary>
    public interface IPlugin
    {
        void Startup();
        void Shutdown();
    }
}
