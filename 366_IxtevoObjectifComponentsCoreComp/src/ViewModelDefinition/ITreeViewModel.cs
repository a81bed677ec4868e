using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
	/// <summary>
	/// Interface for a StereoType of a view model that represents an element in a tree or table that uses <see cref="ITreeViewModelTreeItemProvider"/> and provides own icon data
	/// </summary>
	public interface ITreeViewModel
	{
		/// <summary>
		/// Gets the icon data of this tree item
		/// </summary>
		byte[] Icon { get; }

		/// <summary>
		/// Gets the stereo type hierarchy name of the view model
		/// </summary>
		string StereoTypeHierarchy { get; }
	}
}
