/*
 * Holds one road map chart instance as a name plus a stereotype reference with its display name
 * and hierarchy, loaded from and saved to view data. Every validator passes null, so Validate only
 * clears errors. Only Name and StereoTypeId are written back to the view data. Besides the model's
 * own entity id, it also observes the stereotype's id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(OrganizationRoadMapChartInstanceViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class OrganizationRoadMapChartInstanceViewModel : ValidatingViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;

		public OrganizationRoadMapChartInstanceViewModel()
		{
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// Only code inside the same assembly can set this. It changes without validation.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				// The value is always stored and validated, but the notification is raised only
				// for a change from null to an id, or from an id to one that differs beyond its
				// version. A new version of the same id stays silent.
				EntityId before = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((before == null && _stereoTypeId != null) ||
					(before != null && !before.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
		}

		private void ValidateName()
		{
			string errorMessage = null;

			SetValidationError(nameof(Name), errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;

			SetValidationError(nameof(StereoTypeName), errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;

			SetValidationError(nameof(StereoTypeId), errorMessage);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;

			SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
		}

		/// <summary>
		/// StereoTypeName and StereoTypeHierarchy are loaded here but not written back by
		/// CopyToViewData.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			OrganizationRoadMapChartInstanceViewData typedViewData = (OrganizationRoadMapChartInstanceViewData)viewData;
			Name = typedViewData.Name;
			StereoTypeName = typedViewData.StereoTypeName;
			StereoTypeId = typedViewData.StereoTypeId;
			StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			OrganizationRoadMapChartInstanceViewData typedViewData = (OrganizationRoadMapChartInstanceViewData)viewData;
			typedViewData.Name = Name;
			typedViewData.StereoTypeId = StereoTypeId;
		}

		/// <summary>
		/// Yields the model's own id first and then the stereotype id, skipping either one when it
		/// is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}
}
