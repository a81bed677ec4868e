/*
 * View model for a REST API configuration selection: a name plus the referenced stereotype's id,
 * name and hierarchy. Validation never records errors. Only Name and StereoTypeId are written back
 * to the view data, and both the item's own entity and the stereotype entity are observed.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	using Ixtevo.RiaFramework.RiaViewModel.Handler;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Helpers;

	[ViewModel(typeof(SelectRestApiConfigurationViewData))]
	public class SelectRestApiConfigurationViewModel : ValidatingViewModel
	{
		#region Generated Properties

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldValue = _name;

					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Can be set only inside the assembly and, unlike the other setters, does not validate.
		/// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				// The value is always stored and validated; only the notification depends on the
				// comparison below.
				var oldValue = _stereoTypeId;

				_stereoTypeId = value;
				Validate();
				// Notifies when an id appears where there was none, or when the old id differs
				// from the new one ignoring version. For example, the same id at a newer version
				// is stored without a notification.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;

					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion
        private string _name;
        private string _stereoTypeName;

        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        #region Validation

        protected override void Validate()
        {
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
        }

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError("StereoTypeHierarchy", validationError);
		}

		#endregion

		/// <summary>
		/// Loaded through the setters. StereoTypeId runs its setter logic even when the id is
		/// unchanged.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (SelectRestApiConfigurationViewData)viewData;
			Name = castedViewData.Name;
			StereoTypeName = castedViewData.StereoTypeName;
			StereoTypeId = castedViewData.StereoTypeId;
			StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// StereoTypeName and StereoTypeHierarchy are loaded but not written back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (SelectRestApiConfigurationViewData)viewData;
			castedViewData.Name = Name;
			castedViewData.StereoTypeId = StereoTypeId;
		}

		/// <summary>
		/// Both ids are yielded when they are set, so the selected stereotype is observed as well
		/// as this item.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}
}
