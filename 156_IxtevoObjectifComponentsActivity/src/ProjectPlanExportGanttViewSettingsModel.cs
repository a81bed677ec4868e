/*
 * Holds the Gantt part of the project plan export, an expand-all flag, a language tag and an
 * optional nested GanttViewSettingsModel, and syncs them with
 * ProjectPlanExportGanttViewSettingsData. Each setter runs Validate and then fires its own change
 * notification. The nested model is made a child of this one, whether it arrives through the
 * property, the framework's AddChild or a copy from view data.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ProjectPlanExportGanttViewSettingsData))]
	public class ProjectPlanExportGanttViewSettingsModel : ValidatingViewModel
	{
		#region Fields
		private bool _expandAllActivities;
		private string _ietfLanguageTag;
		private GanttViewSettingsModel _furtherSettings;
		#endregion

		#region Properties
		public bool ExpandAllActivities
		{
			get
			{
				return _expandAllActivities;
			}
			set
			{
				if (_expandAllActivities != value)
				{
					var oldValue = _expandAllActivities;
					_expandAllActivities = value;
					Validate();
					FirePropertyChanged("ExpandAllActivities");
				}
			}
		}

		public string IetfLanguageTag
		{
			get
			{
				return _ietfLanguageTag;
			}
			set
			{
				if (_ietfLanguageTag != value)
				{
					var oldValue = _ietfLanguageTag;
					_ietfLanguageTag = value;
					Validate();
					FirePropertyChanged("IetfLanguageTag");
				}
			}
		}

		/// <summary>
		/// Assigning a new nested model parents it to this one; assigning null clears the reference
		/// and parents nothing.
		/// </summary>
		public GanttViewSettingsModel FurtherSettings
		{
			get
			{
				return _furtherSettings;
			}
			set
			{
				if (_furtherSettings != value)
				{
					_furtherSettings = value;
					if (_furtherSettings != null)
					{
						_furtherSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("FurtherSettings");
				}
			}
		}
		#endregion

		#region Constructors
		public ProjectPlanExportGanttViewSettingsModel()
		{
		}
		#endregion

		#region ValidatingViewModel override
		protected override void Validate()
		{
			ValidateExpandAllActivities();
			ValidateIetfLanguageTag();
			ValidateFurtherSettings();
		}
			
			
		private void ValidateExpandAllActivities()
		{
			string validationError = null;
			SetValidationError("ExpandAllActivities", validationError);
		}
		private void ValidateIetfLanguageTag()
		{
			string validationError = null;
			SetValidationError("IetfLanguageTag", validationError);
		}
		private void ValidateFurtherSettings()
		{
			string validationError = null;
			SetValidationError("FurtherSettings", validationError);
		}
		#endregion

		#region ViewModel override
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_furtherSettings);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "FurtherSettings":
					// Stores the child straight into the field, so unlike the FurtherSettings
					// setter this path runs no validation and fires no notification.
					_furtherSettings = (GanttViewSettingsModel) childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ProjectPlanExportGanttViewSettingsData) viewData;
			
			ExpandAllActivities = data.ExpandAllActivities;
			IetfLanguageTag = data.IetfLanguageTag;
			// ViewModelFactory.GetOrCreate supplies the nested model for the given data. A null
			// nested data entry clears FurtherSettings through the setter.
			FurtherSettings =  data.FurtherSettings != null ? ViewModelFactory.GetOrCreate<GanttViewSettingsModel>(this, data.FurtherSettings) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ProjectPlanExportGanttViewSettingsData) viewData;
			
			data.ExpandAllActivities = ExpandAllActivities;
			data.IetfLanguageTag = IetfLanguageTag;
			// The nested view data is written only when a nested model exists; otherwise the data
			// gets null.
			data.FurtherSettings = FurtherSettings != null ? FurtherSettings.GetViewData<GanttViewSettingsData>() : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
	}
}
