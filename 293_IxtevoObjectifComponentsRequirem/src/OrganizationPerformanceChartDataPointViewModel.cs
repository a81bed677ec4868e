/*
 * Holds one point of the performance chart: a report date and two counts, CreatedRequirements and
 * AcceptedRequirements. CopyFromViewData fills the three values from
 * OrganizationPerformanceChartDataPointViewData through internal setters, and each setter raises a
 * property change only when the value actually differs. GetObservedEntityIds reports the model's
 * own EntityId when it has one.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The view model for 'OrganizationPerformanceChartDataPoint elements'.
	/// </summary>
	[ViewModel(typeof(OrganizationPerformanceChartDataPointViewData))]
	public class OrganizationPerformanceChartDataPointViewModel : ViewModel
	{
		#region Fields

		private DateTime _reportDateTime;
		private long _createdRequirements;
		private long _acceptedRequirements;

		#endregion //Fields

		#region Construction

		/// <summary>
		/// Creates a new instance of the OrganizationPerformanceChartDataPointViewModel class.
		/// </summary>
		public OrganizationPerformanceChartDataPointViewModel()
		{
		}

		#endregion //Construction

		#region Public properties

		public DateTime ReportDateTime
		{
			get
			{
				return _reportDateTime;
			}
			internal set
			{
				// The inequality check makes a repeated value a no-op, so FirePropertyChanged runs
				// only on a real change; the two count setters below follow the same pattern.
				if (_reportDateTime != value)
				{
					_reportDateTime = value;
					FirePropertyChanged("ReportDateTime");
				}
			}
		}

		public long CreatedRequirements
		{
			get
			{
				return _createdRequirements;
			}
			internal set
			{
				if (_createdRequirements != value)
				{
					_createdRequirements = value;
					FirePropertyChanged("CreatedRequirements");
				}
			}
		}

		public long AcceptedRequirements
		{
			get
			{
				return _acceptedRequirements;
			}
			internal set
			{
				if (_acceptedRequirements != value)
				{
					_acceptedRequirements = value;
					FirePropertyChanged("AcceptedRequirements");
				}
			}
		}



		#endregion //Public properties

		#region ViewModel

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other ViewData type; each assignment
			// goes through the internal setter, so bound views are notified of every value that
			// changed.
			var data = (OrganizationPerformanceChartDataPointViewData)viewData;
			ReportDateTime = data.ReportDateTime;
			CreatedRequirements = data.CreatedRequirements;
			AcceptedRequirements = data.AcceptedRequirements;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing while EntityId is null, so a model with no entity observes no
			// entities.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion ViewModel
	}
}
