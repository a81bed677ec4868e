/*
 * Exposes one configurable command to a commands pane: its root stereotype, function context, name
 * and delete-access flag. It also offers an edit attempt that reports success as a bool.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
	/// <summary>
	/// Diese Schnittstelle repräsentiert einen Dialogbefehl.
	/// </summary>
	public interface IConfigurableCommandsPaneCommandView
	{
		string CommandRootStereoType { get; }
		IConfigurableCommandsPaneCommandFunctionView Function { get; }
		string Name { get; }
		bool HasDeleteAccessKind { get; }
		bool TryExecuteEditCommand();
	}
}
