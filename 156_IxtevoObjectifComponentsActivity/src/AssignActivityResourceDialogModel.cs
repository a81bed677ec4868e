/*
 * Binds a dialog to its view data type, but it has no properties, so validation and both copy
 * directions do nothing beyond the type cast, and the only observed entity is its own id when it
 * is set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region Generated class ViewModel ActivityReport.AssignActivityResourceDialog

	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( AssignActivityResourceDialogData ) )]
	public class AssignActivityResourceDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region Variables

		#endregion

		#region Constructor

		public AssignActivityResourceDialogModel()
		{
		}

		#endregion

		#region Public properties

		#endregion

		protected override void Validate()
		{
		}
		/// <summary>
		/// The cast is the only effect here. It throws InvalidCastException if the framework passes
		/// a view data of another type.
		/// </summary>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			AssignActivityResourceDialogData data = (AssignActivityResourceDialogData)viewData;
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			AssignActivityResourceDialogData data = (AssignActivityResourceDialogData)viewData;
		}

		/// <summary>
		/// Yields its own EntityId when it is set and nothing otherwise.
		/// </summary>
		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
			
		}
	}
	#endregion
}
