namespace CalvaTra.Server.IO
{
    /// <summary>
    /// Takes the bytes printed to a port, one at a time.
    /// </summary>
    interface IHandler
    {
        void Handle(byte b);
    }
}
