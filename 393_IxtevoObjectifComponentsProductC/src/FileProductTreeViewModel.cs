/*
 * Holds one file node of the product tree: its file metadata, check-out details and the references
 * to its stereotype and current state, all filled from a FileProductTreeViewData. Data comes in
 * through CopyFromViewData, which assigns every value through its property setter so that each
 * changed value raises its own notification. Only part of that data goes back out through
 * CopyToViewData. Most public setters run Validate and then fire both the property name and
 * "Item[]", so bindings made through the string indexer refresh as well. The indexer looks in the
 * additional values dictionary first and only then at the named properties. The constructor chains
 * derived notifications onto the object's own PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Element of the product tree. This element represents a file in the
    /// tree (version history). 
    /// </summary>
    [ViewModel(typeof (FileProductTreeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic |
					SupportedExtendedViewModelCommandKind.Generic |
					SupportedExtendedViewModelCommandKind.Dynamic)]
	public class FileProductTreeViewModel : ValidatingViewModel, ICheckOutFileProductView
	{
		#region Private Fields

		private DateTime _fileCreationDate;
		private DateTime _fileModificationDate;
		private DateTime _fileAccessDate;
		private Int64 _fileSizeInBytes;
		private Int64 _fileAttributes;
		private String _checkOutPath;
		private DateTime? _checkOutDate;
		private String _checkOutComputer;
		private String _name;
		private String _checkOutUserName;
		/// <summary>
		/// A null id means nobody holds the file; IsLocked and IsLockedByCurrentUser are computed
		/// from this field alone.
		/// </summary>
		private EntityId _checkOutUserId;
		/// <summary>
		/// Stays null until CopyFromViewData assigns a dictionary or the indexer setter stores a
		/// name it does not know.
		/// </summary>
		private Dictionary<String, Object> _additionalValues;
		private DateTime _timeStamp;
		/// <summary>
		/// Filled only by CopyFromViewData. It is exposed read-only through AdditionalChildRows and
		/// as a copied list through GetTreeGridChildRows.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
		private DateTime _checkOutUserTimeStamp;
		private Boolean _currentUserIsAdminForFile;
		private String _stereoTypeName;
		private Byte[] _currentStateIcon;
		private String _currentStateName;
		private EntityId _stereoTypeId;
		private EntityId _currentStateId;      
        #endregion

        #region Construction

		#region FileProductTreeViewModel
		public FileProductTreeViewModel() : base()
		{
			// Listens to this object's own event. Because the CheckOutUserId setter fires
			// "CheckOutUserId" only when the id really changes (ignoring version), IsLocked and
			// IsLockedByCurrentUser are re-announced under the same rule.
			PropertyChanged += delegate(object sender, PropertyChangedEventArgs e) {
				if (e.PropertyName == "CheckOutUserId")
				{
					FirePropertyChanged("IsLocked");
					FirePropertyChanged("IsLockedByCurrentUser");
				}
			} ;
			// CheckOutUserFullName just returns CheckOutUserName, so a change to the name is
			// passed on under the full-name property as well.
			PropertyChanged += delegate(object sender, PropertyChangedEventArgs e) {
				if (e.PropertyName == "CheckOutUserName")
				{
					FirePropertyChanged("CheckOutUserFullName");
				}
			} ;
		}
		#endregion

		#endregion

		#region Public Properties
		/// <summary>
		/// DateTime value of DateCreated ( creation date )
		/// </summary>
		public DateTime FileCreationDate
		{
			get { return _fileCreationDate; }
			set { 
				// The guard skips validation and notifications when the same value is assigned
				// again, so CopyFromViewData stays silent for fields that did not change.
				if (_fileCreationDate != value)
				{
					DateTime oldValue = _fileCreationDate;
					_fileCreationDate = value; 
					Validate(); 
					FirePropertyChanged("FileCreationDate");
					// "Item[]" is the property name that WPF/Silverlight bindings use for an
					// indexer. Firing it refreshes any binding written as
					// this["FileCreationDate"], which reads the same field.
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// DateTime value of DateModified
		/// </summary>
		public DateTime FileModificationDate
		{
			get { return _fileModificationDate; }
			set { 
				if (_fileModificationDate != value)
				{
					DateTime oldValue = _fileModificationDate;
					_fileModificationDate = value; 
					Validate(); 
					FirePropertyChanged("FileModificationDate");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// DateTime value of DateAccessed
		/// </summary>
		public DateTime FileAccessDate
		{
			get { return _fileAccessDate; }
			set { 
				if (_fileAccessDate != value)
				{
					DateTime oldValue = _fileAccessDate;
					_fileAccessDate = value; 
					Validate(); 
					FirePropertyChanged("FileAccessDate");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Int64 value of file's size
		/// </summary>
		public Int64 FileSizeInBytes
		{
			get { return _fileSizeInBytes; }
			set { 
				if (_fileSizeInBytes != value)
				{
					Int64 oldValue = _fileSizeInBytes;
					_fileSizeInBytes = value; 
					Validate(); 
					FirePropertyChanged("FileSizeInBytes");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Int64 value of file's attributes
		/// </summary>
		public Int64 FileAttributes
		{
			get { return _fileAttributes; }
			set { 
				if (_fileAttributes != value)
				{
					Int64 oldValue = _fileAttributes;
					_fileAttributes = value; 
					Validate(); 
					FirePropertyChanged("FileAttributes");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// String value of CheckOutPath
		/// </summary>
		public String CheckOutPath
		{
			get { return _checkOutPath; }
			set { 
				// String inequality in C# compares content, so a new string instance holding the
				// same text does not count as a change.
				if (_checkOutPath != value)
				{
					String oldValue = _checkOutPath;
					_checkOutPath = value; 
					Validate(); 
					FirePropertyChanged("CheckOutPath");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// DateTime nullable value of CheckOutDate
		/// </summary>
		public DateTime? CheckOutDate
		{
			get { return _checkOutDate; }
			set { 
				// Nullable comparison: null against a date counts as a change, while two nulls or
				// two equal dates do not.
				if (_checkOutDate != value)
				{
					DateTime? oldValue = _checkOutDate;
					_checkOutDate = value; 
					Validate(); 
					FirePropertyChanged("CheckOutDate");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// String value of CheckOutComputer (Name of computer, where the file was checked out)
		/// </summary>
		public String CheckOutComputer
		{
			get { return _checkOutComputer; }
			set { 
				if (_checkOutComputer != value)
				{
					String oldValue = _checkOutComputer;
					_checkOutComputer = value; 
					Validate(); 
					FirePropertyChanged("CheckOutComputer");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// String value of name
		/// </summary>
		public String Name
		{
			get { return _name; }
			set { 
				if (_name != value)
				{
					String oldValue = _name;
					_name = value; 
					Validate(); 
					FirePropertyChanged("Name");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// String value of the person who has checked out the file
		/// </summary>
		public String CheckOutUserName
		{
			get { return _checkOutUserName; }
			set { 
				if (_checkOutUserName != value)
				{
					String oldValue = _checkOutUserName;
					_checkOutUserName = value; 
					Validate(); 
					FirePropertyChanged("CheckOutUserName");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// ID of the person who has checked out the file
		/// </summary>
		public EntityId CheckOutUserId
		{
			get { return _checkOutUserId; }
			// Unlike the plain setters, this one has no early exit. The field, Validate and
			// "Item[]" always run, and only the id notification depends on the comparison below.
			set {
				EntityId oldValue = _checkOutUserId;
				_checkOutUserId = value; 
				Validate(); 
				// Examples: null to an id fires the event, and null to null does not. The same
				// entity at another version stores the new id but fires no "CheckOutUserId", and
				// so it raises no IsLocked notifications either.
				if (oldValue == null && _checkOutUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_checkOutUserId))
				{
					FirePropertyChanged("CheckOutUserId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
		/// Dictionary with additional values. A DataController can provide additional values upon
		/// the request of a ViewModel.
		/// </summary>
		public Dictionary<String, Object> AdditionalValues
		{
			get { return _additionalValues; }
			// Only CopyFromViewData assigns this property. The comparison is by reference, so
			// passing the same dictionary instance again raises nothing, even if its contents
			// changed.
			private set {
				if (_additionalValues != value)
				{
					Dictionary<String, Object> oldValue = _additionalValues;
					_additionalValues = value; 
					Validate(); 
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}
		#endregion

		#region Item Overwrites
		
		#region this[String]
		/// <summary>
		/// Gets or sets the the value for the given index.
		/// </summary>
		/// <param name="index">The name of the property.</param>
		public object this[String index]
		{
			get
			{
				// Support for accessing the AdditionalValues property by indexes like ViewData0 or ViewData13
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				switch(index)
				{
					case "FileCreationDate":
						return this.FileCreationDate;
					case "FileModificationDate":
						return this.FileModificationDate;
					case "FileAccessDate":
						return this.FileAccessDate;
					case "FileSizeInBytes":
						return this.FileSizeInBytes;
					case "FileAttributes":
						return this.FileAttributes;
					case "CheckOutPath":
						return this.CheckOutPath;
					case "CheckOutDate":
						return this.CheckOutDate;
					case "CheckOutComputer":
						return this.CheckOutComputer;
					case "Name":
						return this.Name;
					case "CheckOutUserName":
						return this.CheckOutUserName;
					case "CheckOutUserId":
						return this.CheckOutUserId;
					case "TimeStamp":
						return this.TimeStamp;
					case "CheckOutUserTimeStamp":
						return this.CheckOutUserTimeStamp;
					case "CurrentUserIsAdminForFile":
						return this.CurrentUserIsAdminForFile;
					case "StereoTypeName":
						return this.StereoTypeName;
					case "CurrentStateIcon":
						return this.CurrentStateIcon;
					case "CurrentStateName":
						return this.CurrentStateName;
					case "StereoTypeId":
						return this.StereoTypeId;
					case "CurrentStateId":
						return this.CurrentStateId;
					// An unknown name and a stored null value both read as null, so a caller
					// cannot tell them apart.
					default:
						return null;
				}
			}
			// Each case unboxes or casts the object it is given. A value of the wrong type throws
			// InvalidCastException, and null for a DateTime, Int64 or Boolean case throws
			// NullReferenceException.
			set
			{
				// TimeStamp, StereoTypeName, CurrentStateIcon and CurrentStateName have no case
				// here. Writing them through the indexer therefore falls to default and stores a
				// dictionary entry, and the getter then returns that entry instead of the
				// property.
				switch(index)
				{
					case "FileCreationDate":
						this.FileCreationDate = (System.DateTime)value; break;
					case "FileModificationDate":
						this.FileModificationDate = (System.DateTime)value; break;
					case "FileAccessDate":
						this.FileAccessDate = (System.DateTime)value; break;
					case "FileSizeInBytes":
						this.FileSizeInBytes = (System.Int64)value; break;
					case "FileAttributes":
						this.FileAttributes = (System.Int64)value; break;
					case "CheckOutPath":
						this.CheckOutPath = (System.String)value; break;
					case "CheckOutDate":
						this.CheckOutDate = (Nullable<System.DateTime>)value; break;
					case "CheckOutComputer":
						this.CheckOutComputer = (System.String)value; break;
					case "Name":
						this.Name = (System.String)value; break;
					case "CheckOutUserName":
						this.CheckOutUserName = (System.String)value; break;
					case "CheckOutUserId":
						this.CheckOutUserId = (Ixtevo.RiaFramework.RiaViewData.EntityId)value; break;
					case "CheckOutUserTimeStamp":
						this.CheckOutUserTimeStamp = (System.DateTime)value; break;
					case "CurrentUserIsAdminForFile":
						this.CurrentUserIsAdminForFile = (System.Boolean)value; break;
					case "StereoTypeId":
						this.StereoTypeId = (Ixtevo.RiaFramework.RiaViewData.EntityId)value; break;
					case "CurrentStateId":
						this.CurrentStateId = (Ixtevo.RiaFramework.RiaViewData.EntityId)value; break;
					// Unknown names are stored in the additional values and read back first by the
					// getter. When AdditionalValues is null the dictionary is created first.
					default:
						if (_additionalValues == null)
						{
							_additionalValues = new Dictionary<String, Object>();
						}
						_additionalValues[index] = value;
						// Entries written here fire only "Item[]". They neither run Validate nor
						// fire "AdditionalValues", because the dictionary reference stays the
						// same.
						FirePropertyChanged("Item[]");
						break;
				}
			}
		}
		#endregion
		#endregion

		#region AdditionalChildRows
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
		{
			// Each read wraps the same live collection in a new read-only wrapper. Changes to the
			// rows are still observable, but two reads return different objects.
			get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
		}
		#endregion

		#region Validation
		/// <summary>
		/// Called from most public setters after the field is written. Every check below passes a
		/// null error for its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateFileCreationDate();
			ValidateFileModificationDate();
			ValidateFileAccessDate();
			ValidateFileSizeInBytes();
			ValidateFileAttributes();
			ValidateCheckOutPath();
			ValidateCheckOutDate();
			ValidateCheckOutComputer();
			ValidateName();
			ValidateCheckOutUserName();
			ValidateCheckOutUserId();
			ValidateAdditionalValues();
			ValidateTimeStamp();
			ValidateCheckOutUserTimeStamp();
			ValidateCurrentUserIsAdminForFile();
			ValidateStereoTypeName();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
		}
		private void ValidateFileCreationDate()
		{
			String error = null;
			SetValidationError("FileCreationDate", error);
		}
		private void ValidateFileModificationDate()
		{
			String error = null;
			SetValidationError("FileModificationDate", error);
		}
		private void ValidateFileAccessDate()
		{
			String error = null;
			SetValidationError("FileAccessDate", error);
		}
		private void ValidateFileSizeInBytes()
		{
			String error = null;
			SetValidationError("FileSizeInBytes", error);
		}
		private void ValidateFileAttributes()
		{
			String error = null;
			SetValidationError("FileAttributes", error);
		}
		private void ValidateCheckOutPath()
		{
			String error = null;
			SetValidationError("CheckOutPath", error);
		}
		private void ValidateCheckOutDate()
		{
			String error = null;
			SetValidationError("CheckOutDate", error);
		}
		private void ValidateCheckOutComputer()
		{
			String error = null;
			SetValidationError("CheckOutComputer", error);
		}
		private void ValidateName()
		{
			String error = null;
			SetValidationError("Name", error);
		}
		private void ValidateCheckOutUserName()
		{
			String error = null;
			SetValidationError("CheckOutUserName", error);
		}
		private void ValidateCheckOutUserId()
		{
			String error = null;
			SetValidationError("CheckOutUserId", error);
		}
		private void ValidateAdditionalValues()
		{
			String error = null;
			SetValidationError("AdditionalValues", error);
		}
		#endregion

		#region Copy Functions
    	/// <summary>
    	/// The cast throws InvalidCastException when given any other ViewData type. Assigning
    	/// through setters rather than fields means each changed value is validated and notified,
    	/// and a changed CheckOutUserId also re-announces IsLocked.
    	/// </summary>
    	protected override void CopyFromViewData(ViewData viewData)
		{
			FileProductTreeViewData viewData_ = (FileProductTreeViewData) viewData;
		    this.FileCreationDate = viewData_.FileCreationDate;
		    this.FileModificationDate = viewData_.FileModificationDate;
		    this.FileAccessDate = viewData_.FileAccessDate;
		    this.FileSizeInBytes = viewData_.FileSizeInBytes;
		    this.FileAttributes = viewData_.FileAttributes;
		    this.CheckOutPath = viewData_.CheckOutPath;
		    this.CheckOutDate = viewData_.CheckOutDate;
		    this.CheckOutComputer = viewData_.CheckOutComputer;
		    this.Name = viewData_.Name;
		    this.CheckOutUserName = viewData_.CheckOutUserName;
		    this.CheckOutUserId = viewData_.CheckOutUserId;
		    this.TimeStamp = viewData_.TimeStamp;
		    this.CheckOutUserTimeStamp = viewData_.CheckOutUserTimeStamp;
		    this.CurrentUserIsAdminForFile = viewData_.CurrentUserIsAdminForFile;
		    this.StereoTypeName = viewData_.StereoTypeName;
		    this.CurrentStateIcon = viewData_.CurrentStateIcon;
		    this.CurrentStateName = viewData_.CurrentStateName;
		    this.StereoTypeId = viewData_.StereoTypeId;
		    this.CurrentStateId = viewData_.CurrentStateId;
		   	// Child rows are copied before AdditionalValues is replaced, and this view model is
		   	// passed in as the owner of the rows.
		   	_additionalChildRows.CopyFromViewDataCollection(this, viewData_.AdditionalChildRows);
		    // AdditionalValues goes last, so indexer reads made during the earlier notifications
		    // still see the previous dictionary.
		    this.AdditionalValues = viewData_.AdditionalValues;
		}
		
		/// <summary>
		/// Only part of the state is written back. TimeStamp, CurrentUserIsAdminForFile,
		/// StereoTypeName, CurrentStateIcon, CurrentStateName and the child rows are left unchanged
		/// in the target.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			FileProductTreeViewData viewData_ = (FileProductTreeViewData) viewData;
		    viewData_.FileCreationDate = this.FileCreationDate;
		    viewData_.FileModificationDate = this.FileModificationDate;
		    viewData_.FileAccessDate = this.FileAccessDate;
		    viewData_.FileSizeInBytes = this.FileSizeInBytes;
		    viewData_.FileAttributes = this.FileAttributes;
		    viewData_.CheckOutPath = this.CheckOutPath;
		    viewData_.CheckOutDate = this.CheckOutDate;
		    viewData_.CheckOutComputer = this.CheckOutComputer;
		    viewData_.Name = this.Name;
		    viewData_.CheckOutUserName = this.CheckOutUserName;
		    viewData_.CheckOutUserId = this.CheckOutUserId;
		    viewData_.CheckOutUserTimeStamp = this.CheckOutUserTimeStamp;
		    viewData_.StereoTypeId = this.StereoTypeId;
		    viewData_.CurrentStateId = this.CurrentStateId;
		    viewData_.AdditionalValues = this.AdditionalValues;
		}
		#endregion

        #region Observed Entity Ids

        /// <summary>
        /// Gets the ids of the observed entities.
        /// </summary>
        /// <returns>
        /// Returns an enumeration of all ids of the observed entities or
        /// an empty enumeration when there are no observed entities. 
        /// This enumeration may contain the same ids multiple times, e.g. one time for each property where this 
        /// entity is held for observing.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields in a fixed order (own entity, check-out user, stereotype, current state) and
            // skips nulls. For example, a locked file with no stereotype or state yields two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (CheckOutUserId != null)
            {
                yield return CheckOutUserId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        #endregion

        #region Child Nodes

        /// <summary>
        /// Add any child ViewModels for this ViewModel that are not utilised by the bases implementation.
        /// </summary>
        /// <returns>
        /// List of child ViewModels.
        /// </returns>
        public List<ViewModel> GetTreeGridChildRows()
        {
            // Builds a fresh list on each call, so adding to or removing from the result leaves
            // _additionalChildRows unchanged.
            List<ViewModel> childViewModels = new List<ViewModel>();
            childViewModels.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childViewModels;
        }

        #endregion

        /// <summary>
        /// Last time the data controller updated this view model
        /// </summary>
        public DateTime TimeStamp
		{
			get { return _timeStamp; }
			// Internal setter without a Validate call. Only assembly code such as CopyFromViewData
			// can set it, and it cannot be set through the indexer.
			internal set
			{
				if (_timeStamp != value)
				{
					_timeStamp = value;
					FirePropertyChanged("TimeStamp");
					   FirePropertyChanged("Item[]");
				}
			}
		}
		
		private void ValidateTimeStamp()
		{
			String error = null;
			SetValidationError("TimeStamp", error);
		}
		/// <summary>
		/// TimeStamp of the checked out user entity
		/// </summary>
		public DateTime CheckOutUserTimeStamp
		{
			get { return _checkOutUserTimeStamp; }
			set { 
				if (_checkOutUserTimeStamp != value)
				{
					DateTime oldValue = _checkOutUserTimeStamp;
					_checkOutUserTimeStamp = value; 
					Validate(); 
					FirePropertyChanged("CheckOutUserTimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private void ValidateCheckOutUserTimeStamp()
		{
			String error = null;
			SetValidationError("CheckOutUserTimeStamp", error);
		}
		/// <summary>
		/// Set from the view data on load but never copied back by CopyToViewData.
		/// </summary>
		public Boolean CurrentUserIsAdminForFile
		{
			get { return _currentUserIsAdminForFile; }
			set { 
				if (_currentUserIsAdminForFile != value)
				{
					Boolean oldValue = _currentUserIsAdminForFile;
					_currentUserIsAdminForFile = value; 
					Validate(); 
					FirePropertyChanged("CurrentUserIsAdminForFile");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private void ValidateCurrentUserIsAdminForFile()
		{
			String error = null;
			SetValidationError("CurrentUserIsAdminForFile", error);
		}

		public bool IsLocked
		{
			// True for any non-null user id, whatever its version.
			get { return CheckOutUserId != null; }
		}

		public bool IsLockedByCurrentUser
		{
			// False when there is no session info. Otherwise the session is cast to
			// ObjectifSessionInfo, and the check-out id is compared with the session's database
			// user id ignoring version, so the same user at another version still counts as a
			// match.
			get { return CheckOutUserId != null && ViewModelService.Instance.SessionInfo != null && CheckOutUserId.EqualsIgnoreVersion(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId); }
		}
		/// <summary>
		/// Display name of the state type
		/// </summary>
		public String StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
					   FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Icon of the current state
		/// </summary>
		public Byte[] CurrentStateIcon
		{
			get { return _currentStateIcon; }
			internal set
			{
				// Arrays are compared by reference, so a new array with identical bytes still
				// fires both notifications.
				if (_currentStateIcon != value)
				{
					_currentStateIcon = value;
					FirePropertyChanged("CurrentStateIcon");
					   FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Value of the name property of the CurrentState in the curent language.
		/// </summary>
		public String CurrentStateName
		{
			get { return _currentStateName; }
			internal set
			{
				if (_currentStateName != value)
				{
					_currentStateName = value;
					FirePropertyChanged("CurrentStateName");
					   FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Reference to the state type
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			// Same rule as CheckOutUserId. The field and "Item[]" always update, and
			// "StereoTypeId" fires only when the id differs ignoring version.
			set { 
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value; 
				Validate(); 
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
		/// Reference to the current state
		/// </summary>
		public EntityId CurrentStateId
		{
			get { return _currentStateId; }
			// Same rule as StereoTypeId: a version-only change stores the new id but does not fire
			// "CurrentStateId".
			set { 
				EntityId oldValue = _currentStateId;
				_currentStateId = value; 
				Validate(); 
				if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
				{
					FirePropertyChanged("CurrentStateId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
		/// Returns CheckOutUserName as it stands. Its change notification comes from the second
		/// handler in the constructor.
		/// </summary>
		public string CheckOutUserFullName
		{
			get { return CheckOutUserName; }
		}
		private void ValidateStereoTypeName()
		{
			String error = null;
			SetValidationError("StereoTypeName", error);
		}
		private void ValidateCurrentStateIcon()
		{
			String error = null;
			SetValidationError("CurrentStateIcon", error);
		}
		private void ValidateCurrentStateName()
		{
			String error = null;
			SetValidationError("CurrentStateName", error);
		}
		private void ValidateStereoTypeId()
		{
			String error = null;
			SetValidationError("StereoTypeId", error);
		}
		private void ValidateCurrentStateId()
		{
			String error = null;
			SetValidationError("CurrentStateId", error);
		}
    }
}
