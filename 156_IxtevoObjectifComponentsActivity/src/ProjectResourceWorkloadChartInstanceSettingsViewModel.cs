/*
 * Holds the view uuid and the horizontal window position and scale of one project resource
 * workload chart instance. CopyFromViewData and CopyToViewData move the values between this model
 * and a ProjectResourceWorkloadChartInstanceSettingsViewData. Each setter skips an equal value;
 * otherwise it reruns the full validation pass and raises its change event.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// Both copy methods cast to ProjectResourceWorkloadChartInstanceSettingsViewData, the type
	/// named here.
	/// </summary>
	[ViewModel(typeof(ProjectResourceWorkloadChartInstanceSettingsViewData))]
	public class ProjectResourceWorkloadChartInstanceSettingsViewModel : ValidatingViewModel
	{
		public ProjectResourceWorkloadChartInstanceSettingsViewModel() : base()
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
		#region WindowPositionHorizontal
		double _windowPositionHorizontal;
		public double WindowPositionHorizontal
		{
			get { return _windowPositionHorizontal; }
			set
			{
				// Exact double comparison, so any difference, even a rounding one, revalidates and
				// notifies.
				if (_windowPositionHorizontal != value)
				{
					var oldValue = _windowPositionHorizontal;
					_windowPositionHorizontal = value;
					Validate();
					FirePropertyChanged(nameof(WindowPositionHorizontal));
				}
			}
		}

		#endregion
		#region WindowScaleHorizontal
		double _windowScaleHorizontal;
		public double WindowScaleHorizontal
		{
			get { return _windowScaleHorizontal; }
			set
			{
				if (_windowScaleHorizontal != value)
				{
					var oldValue = _windowScaleHorizontal;
					_windowScaleHorizontal = value;
					Validate();
					FirePropertyChanged(nameof(WindowScaleHorizontal));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Reruns all three validators on every tracked change; each records a null error for its
		/// own property.
		/// </summary>
		protected override void Validate()
		{
			ValidateViewUuid();
			ValidateWindowPositionHorizontal();
			ValidateWindowScaleHorizontal();
		}

		private void ValidateViewUuid()
		{
			const string propertyName = nameof(ViewUuid);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateWindowPositionHorizontal()
		{
			const string propertyName = nameof(WindowPositionHorizontal);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateWindowScaleHorizontal()
		{
			const string propertyName = nameof(WindowScaleHorizontal);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion
		/// <summary>
		/// The cast throws InvalidCastException for any other ViewData type. Going through the
		/// setters means events fire only for values that differ from the current ones.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var ProjectResourceWorkloadChartInstanceSettingsViewData = (ProjectResourceWorkloadChartInstanceSettingsViewData)viewData;
			ViewUuid = ProjectResourceWorkloadChartInstanceSettingsViewData.ViewUuid;
			WindowPositionHorizontal = ProjectResourceWorkloadChartInstanceSettingsViewData.WindowPositionHorizontal;
			WindowScaleHorizontal = ProjectResourceWorkloadChartInstanceSettingsViewData.WindowScaleHorizontal;
		}

		/// <summary>
		/// Writes the three values straight into the data object with no conversion.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var ProjectResourceWorkloadChartInstanceSettingsViewData = (ProjectResourceWorkloadChartInstanceSettingsViewData)viewData;
			ProjectResourceWorkloadChartInstanceSettingsViewData.ViewUuid = ViewUuid;
			ProjectResourceWorkloadChartInstanceSettingsViewData.WindowPositionHorizontal = WindowPositionHorizontal;
			ProjectResourceWorkloadChartInstanceSettingsViewData.WindowScaleHorizontal = WindowScaleHorizontal;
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
