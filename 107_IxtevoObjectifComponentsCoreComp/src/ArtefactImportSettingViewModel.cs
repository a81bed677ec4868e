/*
 * Holds the three editable values of an artefact import setting (a setting key, a parent element
 * id and an artefact name) and moves them to and from an ArtefactImportSettingViewData. Each
 * setter stores the new value, calls Validate, and then raises a change notification, so every
 * edit is validated before listeners hear of it. GetObservedEntityIds reports the model's own id
 * and the parent id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(ArtefactImportSettingViewData))]
	public class ArtefactImportSettingViewModel : ValidatingViewModel
	{
		#region SettingKey

		private string _settingKey;

		public string SettingKey
		{
			get { return _settingKey; }
			set
			{
				if (_settingKey != value)
				{
					var oldValue = _settingKey;
					_settingKey = value;
					Validate();
					FirePropertyChanged(nameof(SettingKey));
				}
			}
		}
		#endregion SettingKey

		#region ParentElementId

		private EntityId _parentElementId;

		public EntityId ParentElementId
		{
			get { return _parentElementId; }
			set
			{
				var oldValue = _parentElementId;
				_parentElementId = value;
				Validate();
				// The value is always stored and validated, but the notification fires only when
				// the id really changes. Setting null over null raises nothing, and an id that
				// differs from the old one only in its version is stored silently.
				if ((oldValue == null && _parentElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_parentElementId)))
				{
					FirePropertyChanged(nameof(ParentElementId));
				}
			}
		}
		#endregion ParentElementId

		#region ArtefactName

		private string _artefactName;

		public string ArtefactName
		{
			get { return _artefactName; }
			set
			{
				if (_artefactName != value)
				{
					var oldValue = _artefactName;
					_artefactName = value;
					Validate();
					FirePropertyChanged(nameof(ArtefactName));
				}
			}
		}
		#endregion ArtefactName

		/// <summary>
		/// Runs the check for each property in turn. Each check passes its message, here null, to
		/// SetValidationError under that property's name.
		/// </summary>
		protected override void Validate()
		{
			ValidateSettingKey();
			ValidateParentElementId();
			ValidateArtefactName();
		}

		private void ValidateSettingKey()
		{
			string errorMessage = null;

			SetValidationError(nameof(SettingKey), errorMessage);
		}

		private void ValidateParentElementId()
		{
			string errorMessage = null;

			SetValidationError(nameof(ParentElementId), errorMessage);
		}

		private void ValidateArtefactName()
		{
			string errorMessage = null;

			SetValidationError(nameof(ArtefactName), errorMessage);
		}


		/// <summary>
		/// Assigning through the setters rather than the fields means each changed value is
		/// validated and announced.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (ArtefactImportSettingViewData)viewData;
			SettingKey = typedViewData.SettingKey;
			ParentElementId = typedViewData.ParentElementId;
			ArtefactName = typedViewData.ArtefactName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (ArtefactImportSettingViewData)viewData;
			typedViewData.SettingKey = SettingKey;
			typedViewData.ParentElementId = ParentElementId;
			typedViewData.ArtefactName = ArtefactName;
		}

		/// <summary>
		/// Yields the own id first and then the parent id, skipping nulls, so zero, one or two ids
		/// come back.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (ParentElementId != null)
				yield return ParentElementId;
		}
	}
	
 }
