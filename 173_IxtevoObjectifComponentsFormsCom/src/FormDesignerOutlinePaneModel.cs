using _HOST_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using _BASE_ = Ixtevo.RiaFramework.RiaViewModel.ViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using _VIEW_MODEL_DATA_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormDesignerOutlinePaneData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// generated preliminaries
	[ViewModel(typeof(_VIEW_MODEL_DATA_))]
	public class FormDesignerOutlinePaneModel : _BASE_
	{
		#region generated members
  	// [[ mutable members
  	// <-- place your mutable members here

  	// mutable members ]]
  	// generated members [.NET] ...

		// ... [.NET] generated members
		#endregion

		// <-- place your nonpersistent members here
		#region generated validators
		// [[ mutable methods
		// <-- place your mutable methods here

		// mutable methods ]]
		// generated validators ...
		#endregion

		#region generated copy methods
		/// <summary>
		///	Copies from view data. Automatically called at InitFrom().
		/// </summary>
		/// <param name="viewData">The ViewData to copy from.</param>
		protected override void CopyFromViewData (ViewData viewData)
		{
			// The data holds no fields. The cast only checks that the right view data type was
			// passed.
			_VIEW_MODEL_DATA_ sourceViewData = (_VIEW_MODEL_DATA_)viewData;
		}

		/// <summary>
		/// Yields at most the model's own id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// [.NET] generated entities...
		}

		// generated copy methods ...
		#endregion
		#region generated messageable methods

		public void UpdateNamesForCultureChange()
		{
			// [[ customized resources
			// customized resources ]]
			// [.NET] generated resources
		}

		// generated messageable methods ...
		#endregion
	}
}
