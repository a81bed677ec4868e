/*
 * Holds the query parameters for a workload chart: an optional date range, a data point interval
 * and a chart instance number, copied both ways with the view data. Every setter changes the value
 * only when it differs, then revalidates and raises a change event named after the property. The
 * model observes only its own entity id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region Generated class ViewModel ActivityReport.QueryProjectResourceWorkloadChartViewInfo

	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( QueryProjectResourceWorkloadChartViewInfoData ) )]
	public class QueryProjectResourceWorkloadChartViewInfoModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region Variables

		// Variables for this viewmodel's properties
		private DateTime? _reportMinDate;

		private DateTime? _reportMaxDate;

		private Int64 _dataPointInterval;

		private Int64 _chartInstanceId;

		#endregion

		#region Constructor

		public QueryProjectResourceWorkloadChartViewInfoModel()
		{
		}

		#endregion

		#region Public properties

		public DateTime? ReportMinDate
		{
			get
			{
				return _reportMinDate;
			}
			set
			{
				// Lifted nullable comparison treats two nulls as equal and null against a date as
				// different. So going from null to null does nothing, while going from null to a
				// date stores it and fires the event.
				DateTime? oldValue = _reportMinDate;
				DateTime? newValue = value;
				if( oldValue != newValue )
				{
					_reportMinDate = value;
					Validate();					FirePropertyChanged( "ReportMinDate" );
				}
			}
		}

		public DateTime? ReportMaxDate
		{
			get
			{
				return _reportMaxDate;
			}
			set
			{
				DateTime? oldValue = _reportMaxDate;
				DateTime? newValue = value;
				if( oldValue != newValue )
				{
					_reportMaxDate = value;
					Validate();					FirePropertyChanged( "ReportMaxDate" );
				}
			}
		}

		public Int64 DataPointInterval
		{
			get
			{
				return _dataPointInterval;
			}
			set
			{
				// Plain value comparison, so setting the same number again, for example 0 to 0,
				// fires no event.
				if( _dataPointInterval != value )
				{
					_dataPointInterval = value;
					Validate();					FirePropertyChanged( "DataPointInterval" );
				}
			}
		}



		#endregion

		/// <summary>
		/// Every validator sets a null error, so this pass clears any recorded errors for these
		/// four names. Nothing here checks that the minimum date is before the maximum date.
		/// </summary>
		protected override void Validate()
		{
			ValidateReportMinDate();
			ValidateReportMaxDate();
			ValidateDataPointInterval();
			ValidateChartInstanceId();
		}
		
		private void ValidateReportMinDate()
		{
			string error = null;
			SetValidationError( "ReportMinDate", error );
		}
		
		private void ValidateReportMaxDate()
		{
			string error = null;
			SetValidationError( "ReportMaxDate", error );
		}
		
		private void ValidateDataPointInterval()
		{
			string error = null;
			SetValidationError( "DataPointInterval", error );
		}
		/// <summary>
		/// Each assignment goes through its setter, so a full copy can run Validate up to four
		/// times and fire one event per changed value.
		/// </summary>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			QueryProjectResourceWorkloadChartViewInfoData data = (QueryProjectResourceWorkloadChartViewInfoData)viewData;
			ReportMinDate = data.ReportMinDate;
			ReportMaxDate = data.ReportMaxDate;
			DataPointInterval = data.DataPointInterval;
			ChartInstanceId = data.ChartInstanceId;
		}

		/// <summary>
		/// All four values are written back, so the view data mirrors the model after this call.
		/// </summary>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			QueryProjectResourceWorkloadChartViewInfoData data = (QueryProjectResourceWorkloadChartViewInfoData)viewData;
			data.ReportMinDate = ReportMinDate;
			data.ReportMaxDate = ReportMaxDate;
			data.DataPointInterval = DataPointInterval;
			data.ChartInstanceId = ChartInstanceId;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
			
		}
		#region Public properties

		public Int64 ChartInstanceId
		{
			get
			{
				return _chartInstanceId;
			}
			set
			{
				// Like DataPointInterval, this setter raises no event when the same number is
				// assigned again.
				if( _chartInstanceId != value )
				{
					_chartInstanceId = value;
					Validate();					FirePropertyChanged( "ChartInstanceId" );
				}
			}
		}

		#endregion

		
		private void ValidateChartInstanceId()
		{
			string error = null;
			SetValidationError( "ChartInstanceId", error );
		}
	}
	#endregion
}
