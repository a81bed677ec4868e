/*
 * Carries one layout option for a hierarchical query property, whether an icon is shown, between
 * the view data and the UI. The setter re-validates and notifies only when the flag changes.
 * CopyFromViewData and CopyToViewData map the single flag in each direction, and only the model's
 * own entity is observed.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(HierarchicalQueryPropertyLayoutSettingsViewData))]
    public class HierarchicalQueryPropertyLayoutSettingsViewModel : ValidatingViewModel
	{
		private bool _withIcon;

		public bool WithIcon
		{
			get => _withIcon;
			set
			{
				if (_withIcon != value)
				{
					bool old = _withIcon;
					_withIcon = value;
					Validate();
					FirePropertyChanged(nameof(WithIcon));
				}
			}
		}

		protected override void Validate()
		{
			ValidateWithIcon();
		}

		private void ValidateWithIcon()
		{
			string validationError = null;
			SetValidationError(nameof(WithIcon), validationError);
		}

		/// <summary>
		/// Loading goes through the setter, so a flag that differs from the current value raises a
		/// notification during the load.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			HierarchicalQueryPropertyLayoutSettingsViewData data = (HierarchicalQueryPropertyLayoutSettingsViewData)viewData;
			WithIcon = data.WithIcon;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			HierarchicalQueryPropertyLayoutSettingsViewData data = (HierarchicalQueryPropertyLayoutSettingsViewData)viewData;
			data.WithIcon = WithIcon;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
	}
}
