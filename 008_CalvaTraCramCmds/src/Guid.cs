/*
 * Exposes a method returning a newly generated random GUID in its default string form.
 */
namespace CalvaTra.CramCmds
{
    #region using directives

    using System.ComponentModel.Composition;

    #endregion using directives

    [Export]
    public class Guid
    {
        public string NewGuid() { return System.Guid.NewGuid().ToString(); }
    }
}
