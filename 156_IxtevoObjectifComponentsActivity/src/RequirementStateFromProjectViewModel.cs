using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// View model for one requirement state that is offered for selection. Only its name is copied
	/// from the view data.
	/// </summary>
	[ViewModel(typeof(RequirementStateFromProjectViewData))]
	public  class RequirementStateFromProjectViewModel : ViewModel
	{
		/// <summary>
		/// Plain constructor.<br />
		/// Used during the MVVM-Framework view model creation process.
		/// </summary>
		public RequirementStateFromProjectViewModel()
		{
			// nothing to do here.
		}

		/// <summary>
		/// Copies the data from a particular view data object to the corresponding view model instance.
		/// </summary>
		/// <param name="viewData">The source view data object.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (RequirementStateFromProjectViewData)viewData;

			// The internal setter raises Name change only when the text differs.
			Name = typedViewData.Name;
		}
		
		/// <summary>
		/// Retrieves the ids of the model entities, which should be observed by the Notification-Framework automatically.<br />
		/// If an update notification is received for one of these entities, the view model is refreshed.
		/// </summary>
		/// <returns>The list of observed model entity ids.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The state is refreshed on updates of its own entity only. It observes nothing while
			// it has no id.
			if (null != EntityId)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Gets the name of the particular requirement state
		/// </summary>
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}
	}
}
