namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	/// <summary>
	/// Marks a generic command that a user may pick for a configured command item; the
	/// ConfigurableCommandFactory registers every command of the command service that carries it.
	/// </summary>
	public interface IConfigurableCommand
	{
	}
}
