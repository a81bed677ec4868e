/*
 * Holds the settings stored for one hierarchical query: an identifier string and two grid settings
 * strings, one for the standard layout and one for the mobile layout. Each setter compares by
 * string value, re-validates and notifies only when the value differs. CopyFromViewData and
 * CopyToViewData copy the three strings unchanged in each direction. The grid settings are handled
 * as opaque text and are not parsed here.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(HierarchicalQuerySettingsViewData))]
	public class HierarchicalQuerySettingsViewModel : ValidatingViewModel
	{
		private string _hierarchicalQueryUuid;

		public string HierarchicalQueryUuid
		{
			get => _hierarchicalQueryUuid;
			set
			{
				if (_hierarchicalQueryUuid != value)
				{
					string old = _hierarchicalQueryUuid;
					_hierarchicalQueryUuid = value;
					Validate();
					FirePropertyChanged(nameof(HierarchicalQueryUuid));
				}
			}
		}

		private string _gridSettings;

		/// <summary>
		/// String != compares content ordinally, so the same text in a different string instance
		/// causes no notification, while a change only in letter case does.
		/// </summary>
		public string GridSettings
		{
			get => _gridSettings;
			set
			{
				if (_gridSettings != value)
				{
					string old = _gridSettings;
					_gridSettings = value;
					Validate();
					FirePropertyChanged(nameof(GridSettings));
				}
			}
		}

		private string _gridSettingsMobile;

		public string GridSettingsMobile
		{
			get => _gridSettingsMobile;
			set
			{
				if (_gridSettingsMobile != value)
				{
					string old = _gridSettingsMobile;
					_gridSettingsMobile = value;
					Validate();
					FirePropertyChanged(nameof(GridSettingsMobile));
				}
			}
		}

		/// <summary>
		/// Each check passes a null error for its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateHierarchicalQueryUuid();
			ValidateGridSettings();
			ValidateGridSettingsMobile();
		}

		private void ValidateHierarchicalQueryUuid()
		{
			string validationError = null;
			SetValidationError(nameof(HierarchicalQueryUuid), validationError);
		}

		private void ValidateGridSettings()
		{
			string validationError = null;
			SetValidationError(nameof(GridSettings), validationError);
		}

		private void ValidateGridSettingsMobile()
		{
			string validationError = null;
			SetValidationError(nameof(GridSettingsMobile), validationError);
		}

		/// <summary>
		/// Assigned through the setters, so loading notifies for each string that differs from the
		/// current value.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			HierarchicalQuerySettingsViewData data = (HierarchicalQuerySettingsViewData)viewData;
			HierarchicalQueryUuid = data.HierarchicalQueryUuid;
			GridSettings = data.GridSettings;
			GridSettingsMobile = data.GridSettingsMobile;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			HierarchicalQuerySettingsViewData data = (HierarchicalQuerySettingsViewData)viewData;
			data.HierarchicalQueryUuid = HierarchicalQueryUuid;
			data.GridSettings = GridSettings;
			data.GridSettingsMobile = GridSettingsMobile;
		}

		/// <summary>
		/// Only the model's own entity is observed; the query identifier string is not resolved to
		/// an entity.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
	}
}
