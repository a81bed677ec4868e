/*
 * View model for one calculated-property chart item holding a name and a numeric color, loaded
 * from and written back to CalculatedPropertyChartItemConfigurationPropertyData. Each setter acts
 * only on a real change. It stores the value, reruns the validation pass, and then raises the
 * notification, so listeners see the refreshed validation state.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	[ViewModel(typeof(CalculatedPropertyChartItemConfigurationPropertyData))]
	public class CalculatedPropertyChartItemConfigurationPropertyModel : ValidatingViewModel
	{
		#region Properties

		#region Name

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if(_name != value)
				{
					var oldNameValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		#endregion

		#region Color

		private long _color;
		public long Color
		{
			get { return _color; }
			set
			{
				if(_color != value)
				{
					var oldColorValue = _color;
					_color = value;
					Validate();
					FirePropertyChanged(nameof(Color));
				}
			}
		}
		
		#endregion

		#endregion Properties
		
		protected override void Validate()
		{
			ValidateName();
			ValidateColor();
		}

		private void ValidateName()
		{
			string validationMessage = null;
			// No rule is applied here. The key is a literal string, so renaming the property does
			// not update it.
			SetValidationError("Name", validationMessage);
		}

		private void ValidateColor()
		{
			string validationMessage = null;
			SetValidationError("Color", validationMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (CalculatedPropertyChartItemConfigurationPropertyData)viewData;
			// Loading goes through the setters, so each changed value reruns Validate and raises
			// its own notification. A ViewData of any other type throws InvalidCastException at
			// the cast.
			Name = data.Name;
			Color = data.Color;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (CalculatedPropertyChartItemConfigurationPropertyData)viewData;
			data.Name = Name;
			data.Color = Color;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
	}
}
