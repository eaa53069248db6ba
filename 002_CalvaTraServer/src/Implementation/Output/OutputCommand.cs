/*
 * Immutable output entry that carries a command name and an arbitrary data object, and always
 * reports its output type as Command.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Output {
	internal class OutputCommand: IOutputCommand {
		public OutputCommand(string name, object data) {
			Name = name;
			Data = data;
		}

		#region IOutputCommand Members
		public string Name { get; private set; }
		public object Data { get; private set; }
		#endregion

		#region IOutput Members

		public OutputType Type { get { return OutputType.Command; } }
		#endregion
	}
}
