namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
	/// <summary>
	/// Marks a command that creates a new entry in the configurable commands pane.
	/// </summary>
	public interface IConfigurableCommandsPaneCreateCommand
	{
	}
}
