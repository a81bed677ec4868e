/*
 * Backs the PowerPoint generation dialog: the chosen file product by name and id, an ordered
 * collection of file references, a collection of bookmark mappings, and a current selection for
 * each. The constructor wraps both private collections in read-only views and subscribes to them,
 * so a mapping whose BookmarkKind changes refreshes the three Has...Bookmarks flags. Children are
 * created through the CreateItemIn methods, loaded by CopyFromViewData or attached by AddChild,
 * and GetChildren exposes both collections to the base class. Every setter reruns the whole
 * validation pass, covering scalars, selections and both collections.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	[ViewModel(typeof(PowerPointGenerationDialogData))]
	public class PowerPointGenerationDialogModel : ValidatingViewModel
	{
		#region FileProductName

		private string _fileProductName;
		public string FileProductName
		{
			get { return _fileProductName; }
			set
			{
				if(_fileProductName != value)
				{
					var oldFileProductNameValue = _fileProductName;
					_fileProductName = value;
					Validate();
					FirePropertyChanged(nameof(FileProductName));
				}
			}
		}

		#endregion

		#region FileProductId

		private EntityId _fileProductId;
		public EntityId FileProductId
		{
			get { return _fileProductId; }
			set
			{
				// Always stores and validates. Notification fires only for a new id where there
				// was none, or for one that differs from the old id ignoring version.
				var oldFileProductIdValue = _fileProductId;
				_fileProductId = value;
				Validate();
				if((oldFileProductIdValue == null && _fileProductId != null)
					|| (oldFileProductIdValue != null && !oldFileProductIdValue.EqualsIgnoreVersion(_fileProductId)))
				{
					FirePropertyChanged(nameof(FileProductId));
				}
			}
		}

		#endregion

		#region PowerPointFileReferences Collection

		/// <summary>
		/// Owns the file reference children. Other code sees them only through the read-only
		/// PowerPointFileReferences view set in the constructor, and changes them through the
		/// create and remove methods.
		/// </summary>
		private readonly ViewModelCollection<PowerPointFileReferenceViewModel> _powerPointFileReferences = new ViewModelCollection<PowerPointFileReferenceViewModel>();
		public ReadOnlyObservableCollection<PowerPointFileReferenceViewModel> PowerPointFileReferences { get; private set; }
		public PowerPointFileReferenceViewModel CreateItemInPowerPointFileReferences(bool localInitialization)
		{
			PowerPointFileReferenceViewModel item;
			// A local item is created directly and initialized as new with this dialog's EntityId;
			// otherwise ViewModelService builds it. Either way it is then added to the collection
			// with this dialog as owner.
			if (localInitialization)
			{
				item = new PowerPointFileReferenceViewModel();
				item.InitNew(EntityId, this);
			}
			else 
			{
				item = ViewModelService.InitViewModel<PowerPointFileReferenceViewModel>(this);
			}
			_powerPointFileReferences.Add(this, item);
			return item;
		}

		public void RemoveItemFromPowerPointFileReferences(PowerPointFileReferenceViewModel item)
		{
			_powerPointFileReferences.Remove(item);
		}

		internal void UpdateFileReferencePositions()
		{
			// Renumbers references to consecutive positions from zero while keeping their relative
			// order; for example, positions 2, 5 and 9 become 0, 1 and 2. OrderBy is stable, so
			// equal positions keep collection order. The list is materialized before reassigning,
			// so the sort is complete before any position changes.
			var orderedList = PowerPointFileReferences.OrderBy(r => r.Position).ToList();

			for (int i = 0; i < orderedList.Count; i++)
			{
				// The setter ignores an unchanged position, so only items that actually move
				// validate and notify.
				orderedList[i].Position = i;
			}
		}

		#endregion
		
		protected override void Validate()
		{
			ValidateFileProductName();
			ValidateFileProductId();
			ValidatePowerPointFileReferences();
			ValidateSelectedFileReference();
			ValidatePowerPointBookmarkMappings();
			ValidateSelectedTextPropertyBookmarkMapping();
			ValidateSelectedTableBookmarkMapping();
			ValidateSelectedImageBookmarkMapping();
		}

		private void ValidateFileProductName()
		{
			string validationMessage = null;
			SetValidationError("FileProductName", validationMessage);
		}

		private void ValidateFileProductId()
		{
			string validationMessage = null;
			SetValidationError("FileProductId", validationMessage);
		}

		private void ValidatePowerPointFileReferences()
		{
			string validationMessage = null;
			SetValidationError("PowerPointFileReferences", validationMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// Both collections are appended to the base list, so callers of GetChildren see file
			// references and bookmark mappings alongside any base children.
			children.AddRange(_powerPointFileReferences.Cast<ViewModel>());
			children.AddRange(_powerPointBookmarkMappings.Cast<ViewModel>());
			return children;
		}
		
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routing depends on literal property-name strings. Any other name falls through to
			// the base implementation.
			if (propertyName == "PowerPointFileReferences")
				_powerPointFileReferences.Add((PowerPointFileReferenceViewModel)childViewModel);
			else if (propertyName == "PowerPointBookmarkMappings")
				_powerPointBookmarkMappings.Add((PowerPointBookmarkMappingViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			// Runs after every branch, including the base case, so each added child ends up with
			// this dialog as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PowerPointGenerationDialogData)viewData;
			FileProductName = data.FileProductName;
			FileProductId = data.FileProductId;
			// Scalar values go through their setters, while both collections are rebuilt from the
			// data's collections with this dialog as owner.
			_powerPointFileReferences.CopyFromViewDataCollection(this, data.PowerPointFileReferences);
			_powerPointBookmarkMappings.CopyFromViewDataCollection(this, data.PowerPointBookmarkMappings);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PowerPointGenerationDialogData)viewData;
			data.FileProductName = FileProductName;
			data.FileProductId = FileProductId;
			// Both collection properties on the data are replaced with collections built from the
			// current children.
			data.PowerPointFileReferences = _powerPointFileReferences.GetViewDataCollection<PowerPointFileReferenceViewData>();
			data.PowerPointBookmarkMappings = _powerPointBookmarkMappings.GetViewDataCollection<PowerPointBookmarkMappingViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			if (FileProductId != null) yield return FileProductId;
		}
		#region SelectedFileReference

		private PowerPointFileReferenceViewModel _selectedFileReference;
		public PowerPointFileReferenceViewModel SelectedFileReference
		{
			get { return _selectedFileReference; }
			set
			{
				if(_selectedFileReference != value)
				{
					_selectedFileReference = value;
					Validate();
					FirePropertyChanged(nameof(SelectedFileReference));
				}
			}
		}

		private void ValidateSelectedFileReference()
		{
			string validationMessage = null;
			SetValidationError("SelectedFileReference", validationMessage);
		}

		#endregion

		private readonly ViewModelCollection<PowerPointBookmarkMappingViewModel> _powerPointBookmarkMappings = new ViewModelCollection<PowerPointBookmarkMappingViewModel>();
		public ReadOnlyObservableCollection<PowerPointBookmarkMappingViewModel> PowerPointBookmarkMappings { get; private set; }
		public PowerPointBookmarkMappingViewModel CreateItemInPowerPointBookmarkMappings(bool localInitialization)
		{
			PowerPointBookmarkMappingViewModel item;
			if (localInitialization)
			{
				item = new PowerPointBookmarkMappingViewModel();
				item.InitNew(EntityId, this);
			}
			else 
			{
				item = ViewModelService.InitViewModel<PowerPointBookmarkMappingViewModel>(this);
			}
			_powerPointBookmarkMappings.Add(this, item);
			return item;
		}

		public void RemoveItemFromPowerPointBookmarkMappings(PowerPointBookmarkMappingViewModel item)
		{
			_powerPointBookmarkMappings.Remove(item);
		}

		private void ValidatePowerPointBookmarkMappings()
		{
			string validationMessage = null;
			SetValidationError("PowerPointBookmarkMappings", validationMessage);
		}

		public PowerPointGenerationDialogModel()
		{
			PowerPointFileReferences = new ReadOnlyObservableCollection<PowerPointFileReferenceViewModel>(_powerPointFileReferences);
			PowerPointBookmarkMappings = new ReadOnlyObservableCollection<PowerPointBookmarkMappingViewModel>(_powerPointBookmarkMappings);
			// Watches the BookmarkKind property of each mapping, so changing a mapping's kind
			// refreshes the flags derived from the mappings.
			_powerPointBookmarkMappings.Observe(this, OnBookmarkMappingsChanged, nameof(PowerPointBookmarkMappingViewModel.BookmarkKind));
			ObserveChildren(_powerPointFileReferences);
			ObserveChildren(_powerPointBookmarkMappings);
		}

		#region SelectedTextPropertyBookmarkMapping

		private PowerPointBookmarkMappingViewModel _selectedTextPropertyBookmarkMapping;
		public PowerPointBookmarkMappingViewModel SelectedTextPropertyBookmarkMapping
		{
			get { return _selectedTextPropertyBookmarkMapping; }
			set
			{
				if(_selectedTextPropertyBookmarkMapping != value)
				{
					_selectedTextPropertyBookmarkMapping = value;
					Validate();
					FirePropertyChanged(nameof(SelectedTextPropertyBookmarkMapping));
				}
			}
		}

		private void ValidateSelectedTextPropertyBookmarkMapping()
		{
			string validationMessage = null;
			SetValidationError("SelectedTextPropertyBookmarkMapping", validationMessage);
		}

		#endregion

		#region SelectedTableBookmarkMapping

		private PowerPointBookmarkMappingViewModel _selectedTableBookmarkMapping;
		public PowerPointBookmarkMappingViewModel SelectedTableBookmarkMapping
		{
			get { return _selectedTableBookmarkMapping; }
			set
			{
				if(_selectedTableBookmarkMapping != value)
				{
					_selectedTableBookmarkMapping = value;
					Validate();
					FirePropertyChanged(nameof(SelectedTableBookmarkMapping));
				}
			}
		}

		private void ValidateSelectedTableBookmarkMapping()
		{
			string validationMessage = null;
			SetValidationError("SelectedTableBookmarkMapping", validationMessage);
		}

		#endregion

		#region SelectedImageBookmarkMapping

		private PowerPointBookmarkMappingViewModel _selectedImageBookmarkMapping;
		public PowerPointBookmarkMappingViewModel SelectedImageBookmarkMapping
		{
			get { return _selectedImageBookmarkMapping; }
			set
			{
				if(_selectedImageBookmarkMapping != value)
				{
					_selectedImageBookmarkMapping = value;
					Validate();
					FirePropertyChanged(nameof(SelectedImageBookmarkMapping));
				}
			}
		}

		private void ValidateSelectedImageBookmarkMapping()
		{
			string validationMessage = null;
			SetValidationError("SelectedImageBookmarkMapping", validationMessage);
		}

		#endregion

		/// <summary>
		/// True only when this dialog's base result holds and every file reference and bookmark
		/// mapping reports SelfAndChildrenAreValid. Empty collections pass.
		/// PropagateDialogValidation is not called here.
		/// </summary>
		public bool SelfAndChildrenAreValid =>
			base.IsValid &&
			PowerPointFileReferences.All(m => m.SelfAndChildrenAreValid) &&
			PowerPointBookmarkMappings.All(m => m.SelfAndChildrenAreValid);
		
		public override bool IsValid
			{
				get {
					// Runs dialog propagation on every read, before the base result is taken.
					PropagateDialogValidation();
					return base.IsValid; }
			}

		/// <summary>
		/// The three flags are computed rather than stored, so their notifications must be raised
		/// explicitly whenever the observed mappings change.
		/// </summary>
		private void OnBookmarkMappingsChanged()
		{
			FirePropertyChanged(nameof(PowerPointBookmarkMappings));
			FirePropertyChanged(nameof(HasTextPropertyBookmarks));
			FirePropertyChanged(nameof(HasTableBookmarks));
			FirePropertyChanged(nameof(HasImageBookmarks));
		}
		/// <summary>
		/// Each flag scans the mappings on every read. It is false when the collection is empty or
		/// holds no mapping of that kind.
		/// </summary>
		public bool HasTextPropertyBookmarks =>
			PowerPointBookmarkMappings.Any(m => m.BookmarkKindAsEnum == PowerPointBookmarkKind.TextProperty);
		public bool HasTableBookmarks =>
			PowerPointBookmarkMappings.Any(m => m.BookmarkKindAsEnum == PowerPointBookmarkKind.Table);
		public bool HasImageBookmarks =>
			PowerPointBookmarkMappings.Any(m => m.BookmarkKindAsEnum == PowerPointBookmarkKind.Image);
	}
}
