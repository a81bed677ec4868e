/*
 * A view model for a single attachment row in a multi-review, holding the file's name, extension,
 * stereotype, check-out user and current state, loaded from a MultiReviewAttachmentViewData.
 * CopyFromViewData fills every property through its setter, so each value that changes raises a
 * property-changed notification. Only FileProductId has a public setter, and it is the only value
 * CopyToViewData writes back. Validate is called only from the FileProductId setter, and every
 * validator clears its error. GetObservedEntityIds supplies the own id plus each non-null related
 * id to the framework's change observation.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(MultiReviewAttachmentViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.GenericDynamic, SupportedExtendedViewModelCommandKind.Dynamic)]
	public class MultiReviewAttachmentViewModel : ValidatingViewModel
	{
		/// <summary>
		/// These fields back the display properties. Their setters are internal, so only code in
		/// this assembly, such as CopyFromViewData, changes them.
		/// </summary>
		private string _fileProductFileExtension;
		private string _checkOutUserFullName;
		private string _fileProductName;
		private string _stereoTypeName;
		private byte[] _currentStateIcon;
		private string _currentStateName;
		private EntityId _fileProductId;
		private EntityId _checkOutUserId;
		private EntityId _stereoTypeId;
		private EntityId _currentStateId;

		public string FileProductFileExtension
		{
			get
			{
				return _fileProductFileExtension;
			}
			internal set
			{
				// A notification is raised only when the value actually changes. Strings compare
				// by content, so assigning an equal string is silent.
				if (_fileProductFileExtension != value)
				{
					_fileProductFileExtension = value;
					FirePropertyChanged("FileProductFileExtension");
				}
			}
		}
		
		public string CheckOutUserFullName
		{
			get
			{
				return _checkOutUserFullName;
			}
			internal set
			{
				if (_checkOutUserFullName != value)
				{
					_checkOutUserFullName = value;
					FirePropertyChanged("CheckOutUserFullName");
				}
			}
		}
		
		public string FileProductName
		{
			get
			{
				return _fileProductName;
			}
			internal set
			{
				if (_fileProductName != value)
				{
					_fileProductName = value;
					FirePropertyChanged("FileProductName");
				}
			}
		}
		
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		
		public byte[] CurrentStateIcon
		{
			get
			{
				return _currentStateIcon;
			}
			internal set
			{
				// Arrays compare by reference. A new array with the same bytes as the old one is
				// stored and still raises CurrentStateIcon.
				if (_currentStateIcon != value)
				{
					_currentStateIcon = value;
					FirePropertyChanged("CurrentStateIcon");
				}
			}
		}
		
		public string CurrentStateName
		{
			get
			{
				return _currentStateName;
			}
			internal set
			{
				if (_currentStateName != value)
				{
					_currentStateName = value;
					FirePropertyChanged("CurrentStateName");
				}
			}
		}
		
		public EntityId FileProductId
		{
			get
			{
				return _fileProductId;
			}
			// This is the only public setter, so it is the one the UI can edit. The new id is
			// stored and Validate runs on every assignment, even one with the same id.
			set
			{
				var oldValue = _fileProductId;
				_fileProductId = value;

				Validate();

				// The change notification fires when going from null to an id, or to an id that
				// differs ignoring version. Null to null, or the same id with only a new version,
				// updates the field silently.
				if ((oldValue == null && _fileProductId != null) || 
					(oldValue != null && ! oldValue.EqualsIgnoreVersion(_fileProductId)))
				{
					FirePropertyChanged("FileProductId");
				}
			}
		}
		
		public EntityId CheckOutUserId
		{
			get
			{
				return _checkOutUserId;
			}
			internal set
			{
				// This uses the same version-insensitive change rule as FileProductId, but without
				// calling Validate.
				var oldValue = _checkOutUserId;
				_checkOutUserId = value;

				if ((oldValue == null && _checkOutUserId != null) || 
					(oldValue != null && ! oldValue.EqualsIgnoreVersion(_checkOutUserId)))
				{
					FirePropertyChanged("CheckOutUserId");
				}
			}
		}
		
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;

				if ((oldValue == null && _stereoTypeId != null) || 
					(oldValue != null && ! oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		public EntityId CurrentStateId
		{
			get
			{
				return _currentStateId;
			}
			internal set
			{
				var oldValue = _currentStateId;
				_currentStateId = value;

				if ((oldValue == null && _currentStateId != null) || 
					(oldValue != null && ! oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
			}
		}
		
		/// <summary>
		/// Each validator below passes a null message for its property, so after this call no
		/// property of this row carries a validation error.
		/// </summary>
		protected override void
		Validate()
		{
			ValidateFileProductFileExtension();
			ValidateCheckOutUserFullName();
			ValidateFileProductName();
			ValidateStereoTypeName();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateFileProductId();
			ValidateCheckOutUserId();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
		}
		
		private void
		ValidateFileProductFileExtension()
		{
			string validationMessage = null;

			SetValidationError("FileProductFileExtension", validationMessage);
		}
		
		private void
		ValidateCheckOutUserFullName()
		{
			string validationMessage = null;

			SetValidationError("CheckOutUserFullName", validationMessage);
		}
		
		private void
		ValidateFileProductName()
		{
			string validationMessage = null;

			SetValidationError("FileProductName", validationMessage);
		}
		
		private void
		ValidateStereoTypeName()
		{
			string validationMessage = null;

			SetValidationError("StereoTypeName", validationMessage);
		}
		
		private void
		ValidateCurrentStateIcon()
		{
			string validationMessage = null;

			SetValidationError("CurrentStateIcon", validationMessage);
		}
		
		private void
		ValidateCurrentStateName()
		{
			string validationMessage = null;

			SetValidationError("CurrentStateName", validationMessage);
		}
		
		private void
		ValidateFileProductId()
		{
			string validationMessage = null;

			SetValidationError("FileProductId", validationMessage);
		}
		
		private void
		ValidateCheckOutUserId()
		{
			string validationMessage = null;

			SetValidationError("CheckOutUserId", validationMessage);
		}
		
		private void
		ValidateStereoTypeId()
		{
			string validationMessage = null;

			SetValidationError("StereoTypeId", validationMessage);
		}
		
		private void
		ValidateCurrentStateId()
		{
			string validationMessage = null;

			SetValidationError("CurrentStateId", validationMessage);
		}
		
		protected override void
		CopyFromViewData(ViewData viewData)
		{
			// The cast throws if the framework hands over a different view data type. Values go
			// through the setters so that bound views are notified of each change.
			MultiReviewAttachmentViewData cViewData = (MultiReviewAttachmentViewData)viewData;
			
			FileProductFileExtension = cViewData.FileProductFileExtension;
			CheckOutUserFullName = cViewData.CheckOutUserFullName;
			FileProductName = cViewData.FileProductName;
			StereoTypeName = cViewData.StereoTypeName;
			CurrentStateIcon = cViewData.CurrentStateIcon;
			CurrentStateName = cViewData.CurrentStateName;
			// Unlike the other assignments here, setting FileProductId also runs Validate.
			FileProductId = cViewData.FileProductId;
			CheckOutUserId = cViewData.CheckOutUserId;
			StereoTypeId = cViewData.StereoTypeId;
			CurrentStateId = cViewData.CurrentStateId;
		}

		protected override void
		CopyToViewData(ViewData viewData)
		{
			MultiReviewAttachmentViewData cViewData = (MultiReviewAttachmentViewData)viewData;
			
			// Only FileProductId travels back. The other fields are display data that the UI
			// cannot change through public setters.
			cViewData.FileProductId = FileProductId;
		}

		protected override IEnumerable<EntityId>
		GetObservedEntityIds()
		{
			// The ids are yielded lazily in a fixed order: own id, file product, check-out user,
			// stereotype, current state. Null ids are skipped, so a row with no check-out user
			// yields one id fewer.
			if (this.EntityId != null)
				yield return this.EntityId;

			if (FileProductId != null)
				yield return FileProductId;
			
			if (CheckOutUserId != null)
				yield return CheckOutUserId;
			
			if (StereoTypeId != null)
				yield return StereoTypeId;
			
			if (CurrentStateId != null)
				yield return CurrentStateId;
			
		}
	}
}
