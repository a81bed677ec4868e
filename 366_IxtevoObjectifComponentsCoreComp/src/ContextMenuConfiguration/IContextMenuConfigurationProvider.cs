namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration
{
	/// <summary>
	/// Implemented by view models that want to restrict which commands a control's context menu
	/// shows.
	/// </summary>
	public interface IContextMenuConfigurationProvider
	{
		/// <summary>
		/// Gets a configuration that may be used to filter the displayed commands that are appearing
		/// in a control's context menu.
		/// </summary>
		ContextMenuConfiguration ContextMenuFilterConfiguration { get; }
	}
}
