/*
 * Holds the scroll position, scroll scale and view uuid of one organization road map chart
 * instance. It copies them to and from an OrganizationRoadMapChartInstanceSettingsViewData through
 * setters that skip equal values, revalidate and notify.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// Both copy methods cast to OrganizationRoadMapChartInstanceSettingsViewData, the type named
	/// here.
	/// </summary>
	[ViewModel(typeof(OrganizationRoadMapChartInstanceSettingsViewData))]
	public class OrganizationRoadMapChartInstanceSettingsViewModel : ValidatingViewModel
	{
		public OrganizationRoadMapChartInstanceSettingsViewModel() : base()
		{
		
		}
		#region ViewUuid
		string _viewUuid;
		public string ViewUuid
		{
			get { return _viewUuid; }
			set
			{
				if (_viewUuid != value)
				{
					var oldValue = _viewUuid;
					_viewUuid = value;
					Validate();
					FirePropertyChanged(nameof(ViewUuid));
				}
			}
		}

		#endregion
		#region ScrollPosition
		double _scrollPosition;
		public double ScrollPosition
		{
			get { return _scrollPosition; }
			set
			{
				// Exact double comparison: any difference, however small, counts as a change and
				// revalidates.
				if (_scrollPosition != value)
				{
					var oldValue = _scrollPosition;
					_scrollPosition = value;
					Validate();
					FirePropertyChanged(nameof(ScrollPosition));
				}
			}
		}

		#endregion
		#region ScrollScale
		double _scrollScale;
		public double ScrollScale
		{
			get { return _scrollScale; }
			set
			{
				if (_scrollScale != value)
				{
					var oldValue = _scrollScale;
					_scrollScale = value;
					Validate();
					FirePropertyChanged(nameof(ScrollScale));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Each setter reruns all three validators; each records a null error for its property.
		/// </summary>
		protected override void Validate()
		{
			ValidateViewUuid();
			ValidateScrollPosition();
			ValidateScrollScale();
		}

		private void ValidateViewUuid()
		{
			const string propertyName = nameof(ViewUuid);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateScrollPosition()
		{
			const string propertyName = nameof(ScrollPosition);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateScrollScale()
		{
			const string propertyName = nameof(ScrollScale);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion
		/// <summary>
		/// The cast throws for any other ViewData type. Assigning through the setters means only
		/// changed values raise events, in the order position, scale, uuid.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var GanttViewSettingsData = (OrganizationRoadMapChartInstanceSettingsViewData)viewData;
			ScrollPosition = GanttViewSettingsData.ScrollPosition;
			ScrollScale = GanttViewSettingsData.ScrollScale;
			ViewUuid = GanttViewSettingsData.ViewUuid;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var GanttViewSettingsData = (OrganizationRoadMapChartInstanceSettingsViewData)viewData;
			GanttViewSettingsData.ScrollPosition = ScrollPosition;
			GanttViewSettingsData.ScrollScale = ScrollScale;
			GanttViewSettingsData.ViewUuid = ViewUuid;
		}

		/// <summary>
		/// Yields this model's own EntityId when set; otherwise the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}
