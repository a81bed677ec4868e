/*
 * Backs a dialog that lists database users as SelectDatabaseUserViewModel children and exposes
 * them read-only, both directly and inside an ObservableCompositeList exposed as SubElements.
 * Children are created by CreateItemInDatabaseUsers or added by the framework through AddChild,
 * are reported by GetChildren, and are synchronized with SelectDatabaseUsersDialogData through the
 * collection's copy helpers. SelectionIsValid is computed on each read from GetSelectedChildren;
 * ForceValidityCheck raises its change event because nothing else does.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectDatabaseUsersDialogData))]
    public class SelectDatabaseUsersDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// The mutable child list; outside code sees it only through DatabaseUsers and changes it
        /// through the create and remove methods.
        /// </summary>
        readonly ViewModelCollection<SelectDatabaseUserViewModel> _databaseUsers = new ViewModelCollection<SelectDatabaseUserViewModel>();
        private ObservableCompositeList _subElements;
        private CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = CoreViewServices.Enumerations.TreeViewSortCriteria.Name;
        private Boolean _isResetDisabled = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDatabaseUsersDialogModel"/> class.
        /// </summary>
        public SelectDatabaseUsersDialogModel()
        {
            // Must come before InitSubElements, which adds DatabaseUsers to the composite list; in
            // the other order DatabaseUsers would still be null at that point.
            DatabaseUsers = new ReadOnlyObservableCollection<SelectDatabaseUserViewModel>(_databaseUsers);

            InitSubElements();
        }

        #region Properties

        public ReadOnlyObservableCollection<SelectDatabaseUserViewModel> DatabaseUsers { get; private set; }

        public SelectDatabaseUserViewModel CreateItemInDatabaseUsers(bool localInitialization)
        {
            SelectDatabaseUserViewModel result;

            // Local initialization builds the child here and calls InitNew with this dialog's
            // EntityId and the dialog itself; otherwise ViewModelService.InitViewModel creates the
            // child, passing this, 0 and null.
            if (localInitialization)
            {
                result = new SelectDatabaseUserViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<SelectDatabaseUserViewModel>(this, 0, null);
            }

            // Both paths end here, adding the child through the collection's Add with this dialog
            // passed in.
            this._databaseUsers.Add(this, result);

            return result;
        }

        public void RemoveItemFromDatabaseUsers(SelectDatabaseUserViewModel item)
        {
            _databaseUsers.Remove(item);
        }

        public Boolean IsResetDisabled
        {
            get
            {
                return _isResetDisabled;
            }
            set
            {
                if (_isResetDisabled != value)
                {
                    _isResetDisabled = value;
                    FirePropertyChanged("IsResetDisabled");
                }
            }
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        public CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        /// <summary>
        /// The read-only wrapper is a live view of _databaseUsers, so the list added here does not
        /// need replacing when users are added or removed.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList listOfTrees = new ObservableCompositeList();
            listOfTrees.AddList(DatabaseUsers);
            _subElements = listOfTrees;
        }
        #endregion

        public bool SelectionIsValid
        {
            // True when GetSelectedChildren returns at least one element; it is evaluated afresh
            // on each read, with no cached field.
            get { return GetSelectedChildren().Any(); }
        }

        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        #region Validation

        protected override void Validate()
        {
            ValidateDatabaseUsers();
            ValidateSubElementsSortCriteria();

            ValidateIsResetDisabled();
        }

        private void ValidateDatabaseUsers()
        {
            string message = null;

            SetValidationError("DatabaseUsers", message);
        }
        #endregion

        #region Hierarchy managment methods

        /// <summary>
        /// Extends the base list with every database user, so the hierarchy includes them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_databaseUsers.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// For the DatabaseUsers key the child is added with the one-argument Add, unlike in
        /// CreateItemInDatabaseUsers; other keys go to the base. In every case the child's parent
        /// is then set to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "DatabaseUsers":
                    _databaseUsers.Add((SelectDatabaseUserViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Copy/Paste

        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectDatabaseUsersDialogData viewDataCasted = (SelectDatabaseUsersDialogData)viewData;

            // Delegates to the collection's CopyFromViewDataCollection, passing this dialog and
            // the view data's user list.
            _databaseUsers.CopyFromViewDataCollection(this, viewDataCasted.DatabaseUsers);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            SelectDatabaseUsersDialogData viewDataCasted = (SelectDatabaseUsersDialogData)viewData;

            // Assigns the collection produced by GetViewDataCollection to the view data's
            // DatabaseUsers.
            viewDataCasted.DatabaseUsers = _databaseUsers.GetViewDataCollection<SelectDatabaseUserViewData>();
        }
        #endregion

        #region Observed entities

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId; // this viewmodel.);
            }
        }

        #endregion

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;

            SetValidationError("SubElementsSortCriteria", message);
        }

        private void ValidateIsResetDisabled()
        {
            string message = null;

            SetValidationError("IsResetDisabled", message);
        }
    }
}
