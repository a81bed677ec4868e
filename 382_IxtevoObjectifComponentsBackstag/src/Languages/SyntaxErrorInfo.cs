/*
 * Holds one syntax error: its message, line, character, text span and message type.
 */
using Infragistics.Documents;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Languages
{
	public class SyntaxErrorInfo
	{
		public string Message { get; set; }

		public int Line { get; set; }

		public int Character { get; set; }

		public SnapshotSpan Span { get; set; }

		public MessageType Type { get; set; }
	}
}
