using System.Runtime.CompilerServices;

// The tests of the plug-in server (tests/CalvaTra.Legacy.Tests) reach the converters and Web calls.
[assembly: InternalsVisibleTo("CalvaTra.Legacy.Tests")]
