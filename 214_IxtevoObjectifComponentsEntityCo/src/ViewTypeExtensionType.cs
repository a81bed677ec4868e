namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// The kind of extension a view type is (ViewType.ExtensionType); a view type that is none has null.
	/// </summary>
	public enum ViewTypeExtensionType
	{
		/// <summary>
		/// A collection view: its rows are shown with the view type's CollectionViewLevelViewType.
		/// </summary>
		CollectionView
	}
}
