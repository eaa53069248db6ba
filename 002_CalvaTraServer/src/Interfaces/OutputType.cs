namespace CalvaTra.Server.Interfaces
{
    public enum OutputType
    {
        Command,
        Record,
        // Records are set as Record and read as Data: one value under both names.
        Data = Record,
        PrintData
    }
}
