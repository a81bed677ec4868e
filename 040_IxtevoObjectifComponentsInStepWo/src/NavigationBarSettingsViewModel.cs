/*
 * Holds one string of expanded view group ids for a navigation bar and moves it to and from its
 * NavigationBarSettingsViewData. Its setter validates and then raises PropertyChanged, but only
 * when the value really changes. The model observes at most one entity id, its own.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.NavigationBarSettingsViewData))]
	public class NavigationBarSettingsViewModel : ValidatingViewModel
	{
		private string _expandedViewGroupUuids;
		public string ExpandedViewGroupUuids
		{
			get { return _expandedViewGroupUuids; }
			set
			{
				// Plain string equality, so assigning the same text does nothing: no validation
				// and no PropertyChanged.
				if (_expandedViewGroupUuids != value)
				{
					var oldValue = _expandedViewGroupUuids;
					_expandedViewGroupUuids = value;
					// Validation runs before the notification, so the error state is already
					// current when listeners react.
					Validate();
					FirePropertyChanged("ExpandedViewGroupUuids");
				}
			}
		}


		public NavigationBarSettingsViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateExpandedViewGroupUuids();
		}

		private void ValidateExpandedViewGroupUuids()
		{
			string errorText = null;

			// errorText is never set here, so this clears any error stored for the property.
			SetValidationError("ExpandedViewGroupUuids", errorText);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// A direct cast, so passing any other ViewData type throws InvalidCastException.
			var data = (NavigationBarSettingsViewData)viewData;
			ExpandedViewGroupUuids = data.ExpandedViewGroupUuids;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (NavigationBarSettingsViewData)viewData;
			data.ExpandedViewGroupUuids = ExpandedViewGroupUuids;
		}

		/// <summary>
		/// An iterator: it yields nothing while EntityId is null and one id otherwise.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ((EntityId != null))
			{
				yield return EntityId;
			}
		}	}
}
