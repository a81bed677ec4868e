/*
 * Dialog model for choosing a database user from a list of SelectDatabaseUserViewModel items. The
 * same items also feed a composite list for tree display, alongside a sort criterion, a
 * reset-disabled flag and a preloaded id. Data flows both ways: CopyFromViewData loads the users
 * and CopyToViewData writes the current collection back. The selection is not stored; it is read
 * from and written to the children's IsSelected flags through GetSelectedChildren. Validate runs
 * five per-property checks, each of which passes a null message to SetValidationError.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectDatabaseUserDialogData"/> view data.
    /// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectDatabaseUserDialogData))]
public class SelectDatabaseUserDialogModel
		: ValidatingViewModel
	{
		/// <summary>
		/// Sole mutable user store; DatabaseUsers, SubElements and the child tree all read this
		/// same collection.
		/// </summary>
		private readonly ViewModelCollection<SelectDatabaseUserViewModel> _databaseUsers = new ViewModelCollection<SelectDatabaseUserViewModel>();
		public ReadOnlyObservableCollection<SelectDatabaseUserViewModel> DatabaseUsers { get; private set; }           
		public SelectDatabaseUserViewModel CreateItemInDatabaseUsers(bool localInitialization)
		{
			SelectDatabaseUserViewModel item;
			// True creates and InitNews the item here with this dialog's EntityId and this as
			// parent. False hands creation to ViewModelService. Both paths add it with this as
			// owner.
			if (localInitialization)
			{
				item = new SelectDatabaseUserViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<SelectDatabaseUserViewModel>(this);
			}
			this._databaseUsers.Add(this, item);
			return item;
		}
		
		public void RemoveItemFromDatabaseUsers(SelectDatabaseUserViewModel item)
		{
			this._databaseUsers.Remove(item);
		}   
			
		private EntityId _preloadedEntityId;
	public EntityId PreloadedEntityId
		{
			get { return _preloadedEntityId; }
			internal set
			{
				// Always stores the new id, but raises change only when it differs ignoring
				// version, or when it goes from null to set.
				var oldValue = _preloadedEntityId;
				_preloadedEntityId = value;
				if ((oldValue == null && _preloadedEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId)))
				{
					FirePropertyChanged("PreloadedEntityId");
				}
			}
		}

		/// <summary>
		/// Built once in the constructor and has no setter, so it never raises a change event.
		/// </summary>
		private ObservableCompositeList _subElements;
		public ObservableCompositeList SubElements
		{
			get { return this._subElements; }
		}

			
		/// <summary>
		/// Starts as Name. The setter is public and raises change only on a real change.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
	public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

        public SelectDatabaseUserDialogModel()
        {
            // Order matters: InitSubElements adds the DatabaseUsers wrapper, so the wrapper must
            // exist first or a null list would be added.
            this.DatabaseUsers = new ReadOnlyObservableCollection<SelectDatabaseUserViewModel>(this._databaseUsers);
            this.InitSubElements();
        }

		protected override void Validate()
		{
			// Runs each property check in this fixed order.
			this.ValidateDatabaseUsers();
			this.ValidatePreloadedEntityId();
			this.ValidateSubElementsSortCriteria();
			this.ValidateSelectedElement();
			this.ValidateIsResetDisabled();
		}

		/// <summary>
		/// A null message is passed for DatabaseUsers, so no condition here ever sets an error
		/// text.
		/// </summary>
		void ValidateDatabaseUsers()
		{
			string message = null;
			this.SetValidationError("DatabaseUsers", message);
		}
		
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(this._databaseUsers.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return children;
		}

		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "DatabaseUsers":
					this._databaseUsers.Add((SelectDatabaseUserViewModel)childViewModel);
					break;
				default: base.AddChild(childViewModel, propertyName); break;
			}
			childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectDatabaseUserDialogData)viewData;
            // Only the user list is read; the sort criterion, preloaded id and reset flag are not
            // touched by loading.
            this._databaseUsers.CopyFromViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectDatabaseUserViewData>(this, vd.DatabaseUsers);
        }

        protected override void
			CopyToViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd =
				(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.
					SelectDatabaseUserDialogData)viewData;

			// Replaces the view data's DatabaseUsers with a collection built from the current
			// items, so added and removed users are written back.
			vd.DatabaseUsers =
				this._databaseUsers.GetViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectDatabaseUserViewData>();
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		private void InitSubElements()
		{
			// The composite list takes the read-only wrapper rather than the private collection,
			// so changes to users show through it.
			var subElements = new ObservableCompositeList();
			subElements.AddList(DatabaseUsers);
			this._subElements = subElements;
		}

		public bool SelectionIsValid
		{
			// True exactly when SelectedElement finds a selected child.
			get { return this.SelectedElement != null; }
		}

		public void ForceValidityCheck()
		{
			// Raises the change without altering any state, so bindings re-read SelectionIsValid
			// after IsSelected was changed by some path other than the SelectedElement setter.
			this.FirePropertyChanged("SelectionIsValid");
		}

		public ViewModel SelectedElement
		{
			// Returns the first child that GetSelectedChildren(true) yields, or null when none is
			// selected.
			get { return this.GetSelectedChildren(true).FirstOrDefault(); }
			set
			{
				// Every currently selected child is cleared before the new value is set. After a
				// set, value is the only child still flagged among those GetSelectedChildren(true)
				// yields.
				foreach (var selectedChild in this.GetSelectedChildren(true))
				{
					selectedChild.IsSelected = false;
				}
				// Null just clears the selection, so SelectionIsValid becomes false.
				if (value != null)
				{
					value.IsSelected = true;
				}
				// Both events are raised on every set, even when the same element is assigned
				// again.
				this.FirePropertyChanged("SelectedElement");
				this.FirePropertyChanged("SelectionIsValid");
			}
		}   
			
		private bool _isResetDisabled = false;
	public bool IsResetDisabled
		{
			get { return _isResetDisabled; }
			set
			{
				// Raises change only when the flag actually flips.
				if (_isResetDisabled != value) { _isResetDisabled = value; FirePropertyChanged("IsResetDisabled"); }
			}
		}
		/// <summary>
		/// These checks follow the same pattern as ValidateDatabaseUsers: each passes a null
		/// message for its property.
		/// </summary>
		void ValidatePreloadedEntityId()
		{
			string message = null;
			this.SetValidationError("PreloadedEntityId", message);
		}

		void ValidateSubElementsSortCriteria()
		{
			string message = null;
			this.SetValidationError("SubElementsSortCriteria", message);
		}

		void ValidateSelectedElement()
		{
			string message = null;
			this.SetValidationError("SelectedElement", message);
		}

		void ValidateIsResetDisabled()
		{
			string message = null;
			this.SetValidationError("IsResetDisabled", message);
		}
	}
}
