/*
 * Describes the backstage view model: its current content view model, its user board editing state
 * and which board is visible.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
	using RiaFramework.RiaViewModel;

	public interface IBackstage
	{
		long InstanceId { get; }

		ViewModel BackstageContent { get; set; }

		bool IsEditingUserBoard { get; set; }

		bool IsDashBoardVisible { get; }

		bool IsUserBoardVisible { get; }
	}
}
