using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	/// <summary>
	/// The viewmodel <see cref="QueryFileProductViewModel"/> contains business logic and state for controlling the behavior of the corresponding view. 
	/// <para>
	/// It is only contained in a certain viewmodel structure. 
	/// The structure is defined in <see cref="ProductViewDatas.QueryFileProductViewData"/>. 
	/// You will notice that the viewmodel looks quite similar as the corresponding viewdata. This is intended.
	/// <see cref="QueryFileProductViewModel"/> can hold references to other viewmodels. 
	/// </para>
	/// <para>
	/// The <see cref="ViewModelAttribute"/> links <see cref="QueryFileProductViewModel"/> to the corresponding <see cref="ProductViewDatas.QueryFileProductViewData"/>,
	/// i.e. <see cref="ViewModel"/> and <see cref="ViewData"/> with the same structure and semantic are linked to each other.
	/// </para>
	/// </summary>
	[ViewModel(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData))]
	public class QueryFileProductViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		/// <summary>
		/// Backing fields are written only through the property setters, so every change runs
		/// validation and raises a change notice.
		/// </summary>
		private System.String _name;
		private System.String _newName;
		private System.String _rootPath;
		private System.String _checksum;
		private System.Int64 _fileAttributes;
		private System.String _workingFolderPath;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _checkOutUserId;
		private System.String _checkOutUserFullName;
		private System.Boolean _isAlreadyCheckedOutByCurrentUser;
		private System.String _checkOutPath;
		private System.String _fullPath;
		private System.Double _fileSize;
		private System.Boolean _isCheckedByCurrentUser;
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public QueryFileProductViewModel()
		{ }
		
		public System.String Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Setting the same value is a no-op, so copying unchanged data in from view data
				// raises no notice and runs no validation.
				if (_name != value)
				{
					_name = value;
					// Validation runs before the notice, so a listener that reacts to the change
					// already sees the refreshed error state.
					this.Validate();
					// The name passed here must match the property name exactly, or bound views
					// will not refresh.
					FirePropertyChanged("Name");
				}
			}
		}
		
		public System.String NewName
		{
			get
			{
				return _newName;
			}
			set
			{
				if (_newName != value)
				{
					_newName = value;
					this.Validate();
					FirePropertyChanged("NewName");
				}
			}
		}
		
		/// <summary>
		/// Every setter calls this, so each field's error is recomputed whenever any field changes.
		/// The order only matters if a later check reads an error an earlier one set.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateNewName();
			ValidateRootPath();
			ValidateChecksum();
			ValidateFileAttributes();
			ValidateWorkingFolderPath();
			ValidateCheckOutUserId();
			ValidateCheckOutUserFullName();
			ValidateIsAlreadyCheckedOutByCurrentUser();
			ValidateCheckOutPath();
			ValidateFullPath();
			ValidateFileSize();
			ValidateIsCheckedByCurrentUser();
		}
		
		private void ValidateName()
		{
			// No rule applies yet, so passing null clears any earlier error on Name.
			string validationError = null;
			SetValidationError("Name", validationError);
		}
		
		private void ValidateNewName()
		{
			string validationError = null;
			SetValidationError("NewName", validationError);
		}

		/// <summary>
		/// The cast throws if the caller passes view data of another type. The attribute on this
		/// class ties it to that one type.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData data = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData)viewData;
			// Assigning through the properties, not the fields, makes each incoming value raise a
			// notice and revalidate if it differs from the current one.
			Name = data.Name;
			NewName = data.NewName;
			RootPath = data.RootPath;
			Checksum = data.Checksum;
			FileAttributes = data.FileAttributes;
			WorkingFolderPath = data.WorkingFolderPath;
			CheckOutUserId = data.CheckOutUserId;
			CheckOutUserFullName = data.CheckOutUserFullName;
			IsAlreadyCheckedOutByCurrentUser = data.IsAlreadyCheckedOutByCurrentUser;
			CheckOutPath = data.CheckOutPath;
			FullPath = data.FullPath;
			FileSize = data.FileSize;
			IsCheckedByCurrentUser = data.IsCheckedByCurrentUser;
		}

		/// <summary>
		/// This writes every field the copy-in reads, so a round trip through view data keeps all
		/// thirteen values.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData data = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData)viewData;
			data.Name = Name;
			data.NewName = NewName;
			data.RootPath = RootPath;
			data.Checksum = Checksum;
			data.FileAttributes = FileAttributes;
			data.WorkingFolderPath = WorkingFolderPath;
			data.CheckOutUserId = CheckOutUserId;
			data.CheckOutUserFullName = CheckOutUserFullName;
			data.IsAlreadyCheckedOutByCurrentUser = IsAlreadyCheckedOutByCurrentUser;
			data.CheckOutPath = CheckOutPath;
			data.FullPath = FullPath;
			data.FileSize = FileSize;
			data.IsCheckedByCurrentUser = IsCheckedByCurrentUser;
		}
		
		/// <summary>
		/// This method shall return all EntityIds of the ViewModel.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Nulls are skipped, so a model with no entity yet and no check-out user yields
			// nothing, and the caller never receives a null id.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// The check-out user's id is observed too, so a change to that user's entity can reach
			// this model as well as a change to the file's own entity.
			if (CheckOutUserId != null)
			{
				yield return CheckOutUserId;
			}
		}

		public System.String RootPath
		{
			get
			{
				return _rootPath;
			}
			set
			{
				if (_rootPath != value)
				{
					_rootPath = value;
					this.Validate();
					FirePropertyChanged("RootPath");
				}
			}
		}
		
		public System.String Checksum
		{
			get
			{
				return _checksum;
			}
			set
			{
				if (_checksum != value)
				{
					_checksum = value;
					this.Validate();
					FirePropertyChanged("Checksum");
				}
			}
		}
		
		/// <summary>
		/// Held as a 64-bit number rather than a flags enum, so it crosses to view data unchanged.
		/// </summary>
		public System.Int64 FileAttributes
		{
			get
			{
				return _fileAttributes;
			}
			set
			{
				if (_fileAttributes != value)
				{
					_fileAttributes = value;
					this.Validate();
					FirePropertyChanged("FileAttributes");
				}
			}
		}
		
		public System.String WorkingFolderPath
		{
			get
			{
				return _workingFolderPath;
			}
			set
			{
				if (_workingFolderPath != value)
				{
					_workingFolderPath = value;
					this.Validate();
					FirePropertyChanged("WorkingFolderPath");
				}
			}
		}
		
		public Ixtevo.RiaFramework.RiaViewData.EntityId CheckOutUserId
		{
			get
			{
				return _checkOutUserId;
			}
			set
			{
				// The old value is kept so the comparison below can run after the field has been
				// overwritten.
				var oldValue = _checkOutUserId;
				_checkOutUserId = value;
				// Unlike the other setters, this one always stores the value and revalidates, even
				// when the id is unchanged.
				this.Validate();
				// Ids are compared without their version. An id that differs only in version is
				// still stored but raises no notice.
				if ((oldValue == null && _checkOutUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_checkOutUserId)))
				{
					FirePropertyChanged("CheckOutUserId");
				}
			}
		}
		
		public System.String CheckOutUserFullName
		{
			get
			{
				return _checkOutUserFullName;
			}
			set
			{
				if (_checkOutUserFullName != value)
				{
					_checkOutUserFullName = value;
					this.Validate();
					FirePropertyChanged("CheckOutUserFullName");
				}
			}
		}
		
		private void ValidateRootPath()
		{
			string validationError = null;
			SetValidationError("RootPath", validationError);
		}
		
		private void ValidateChecksum()
		{
			string validationError = null;
			SetValidationError("Checksum", validationError);
		}
		
		private void ValidateFileAttributes()
		{
			string validationError = null;
			SetValidationError("FileAttributes", validationError);
		}
		
		private void ValidateWorkingFolderPath()
		{
			string validationError = null;
			SetValidationError("WorkingFolderPath", validationError);
		}
		
		private void ValidateCheckOutUserId()
		{
			string validationError = null;
			SetValidationError("CheckOutUserId", validationError);
		}
		
		private void ValidateCheckOutUserFullName()
		{
			string validationError = null;
			SetValidationError("CheckOutUserFullName", validationError);
		}
		public System.Boolean IsAlreadyCheckedOutByCurrentUser
		{
			get
			{
				return _isAlreadyCheckedOutByCurrentUser;
			}
			set
			{
				if (_isAlreadyCheckedOutByCurrentUser != value)
				{
					_isAlreadyCheckedOutByCurrentUser = value;
					this.Validate();
					FirePropertyChanged("IsAlreadyCheckedOutByCurrentUser");
				}
			}
		}
		
		public System.String CheckOutPath
		{
			get
			{
				return _checkOutPath;
			}
			set
			{
				if (_checkOutPath != value)
				{
					_checkOutPath = value;
					this.Validate();
					FirePropertyChanged("CheckOutPath");
				}
			}
		}
		

		private void ValidateIsAlreadyCheckedOutByCurrentUser()
		{
			string validationError = null;
			SetValidationError("IsAlreadyCheckedOutByCurrentUser", validationError);
		}
		
		private void ValidateCheckOutPath()
		{
			string validationError = null;
			SetValidationError("CheckOutPath", validationError);
		}
		public System.String FullPath
		{
			get
			{
				return _fullPath;
			}
			set
			{
				if (_fullPath != value)
				{
					_fullPath = value;
					this.Validate();
					FirePropertyChanged("FullPath");
				}
			}
		}
		
		private void ValidateFullPath()
		{
			string validationError = null;
			SetValidationError("FullPath", validationError);
		}
		/// <summary>
		/// Held as a double, so compare against zero or thresholds, not by exact equality after
		/// arithmetic.
		/// </summary>
		public System.Double FileSize
		{
			get
			{
				return _fileSize;
			}
			set
			{
				if (_fileSize != value)
				{
					_fileSize = value;
					this.Validate();
					FirePropertyChanged("FileSize");
				}
			}
		}
		
		private void ValidateFileSize()
		{
			string validationError = null;
			SetValidationError("FileSize", validationError);
		}
		public System.Boolean IsCheckedByCurrentUser
		{
			get
			{
				return _isCheckedByCurrentUser;
			}
			set
			{
				if (_isCheckedByCurrentUser != value)
				{
					_isCheckedByCurrentUser = value;
					this.Validate();
					FirePropertyChanged("IsCheckedByCurrentUser");
				}
			}
		}

		private void ValidateIsCheckedByCurrentUser()
		{
			string validationError = null;
			SetValidationError("IsCheckedByCurrentUser", validationError);
		}
	}
}
