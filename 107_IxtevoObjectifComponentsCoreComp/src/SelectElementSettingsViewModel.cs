/*
 * Holds two settings, a key string and a parent element id, copied both ways between the view
 * model and SelectElementSettingsViewData. Each setter revalidates, and the parent id is observed
 * along with the inherited EntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SelectElementSettingsViewData))]
	public class SelectElementSettingsViewModel : ValidatingViewModel
	{
		private string _settingKey;
		private EntityId _parentElementId;

		public SelectElementSettingsViewModel()
		{
		}

		public string SettingKey
		{
			get
			{
				return _settingKey;
			}
			set
			{
				// Validation runs before the change notice, so listeners are told only after the
				// error for the key is set.
				if (_settingKey != value)
				{
					_settingKey = value;
					Validate();
					FirePropertyChanged("SettingKey");
				}
			}
		}

		public EntityId ParentElementId
		{
			get
			{
				return _parentElementId;
			}
			set
			{
				EntityId oldValue = _parentElementId;
				_parentElementId = value;
				// Unlike SettingKey, validation runs on every assignment, even when
				// EqualsIgnoreVersion treats the ids as equal and no notice is raised.
				Validate();
				if (oldValue == null && _parentElementId != null || oldValue != null && oldValue.EqualsIgnoreVersion(_parentElementId) == false)
				{
					FirePropertyChanged("ParentElementId");
				}
			}
		}

		protected override void Validate()
		{
			ValidateSettingKey();
			ValidateParentElementId();
		}

		private void ValidateSettingKey()
		{
			// The message stays null on every call, whatever the key holds.
			string validationErrorMessage = null;
			SetValidationError("SettingKey", validationErrorMessage);
		}

		private void ValidateParentElementId()
		{
			string validationErrorMessage = null;
			SetValidationError("ParentElementId", validationErrorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectElementSettingsViewData data = (SelectElementSettingsViewData)viewData;
			// Assigning through the setters runs validation and change notices for the loaded
			// values.
			SettingKey = data.SettingKey;
			ParentElementId = data.ParentElementId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			SelectElementSettingsViewData data = (SelectElementSettingsViewData)viewData;
			data.SettingKey = SettingKey;
			data.ParentElementId = ParentElementId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ParentElementId != null)
			{
				yield return ParentElementId;
			}
		}
	}
}
