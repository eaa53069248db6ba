namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// Marks a CRAM command plug-in (with its PlugInCategory and Guid attributes) for the host.
    /// </summary>
    public interface IPlugIn
    {
    }
}
