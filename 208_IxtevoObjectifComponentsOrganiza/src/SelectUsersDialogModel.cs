#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    //-----------------------------------------------------------------------------------------------------------
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(SelectUsersDialogData))]
    public class SelectUsersDialogModel : ViewModel
    {
        #region Constructors

        //-------------------------------------------------------------------------------------------------------
        public SelectUsersDialogModel()
        {
            // Users is a read-only view over _users, so items only change through AddChild,
            // CreateItemInUsers, RemoveItemFromUsers or CopyFromViewData.
            Users = new ReadOnlyObservableCollection<UserViewModel>(_users);
        }

        #endregion
        #region Properties

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private string _name;

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private bool? _allElementsAreChecked = false;

        // https://social.msdn.microsoft.com/Forums/vstudio/en-US/67488abd-8fd2-47a8-a6b9-48d0c076758b/tristate-checkbox-toggling-on-click-?forum=wpf
        public bool? AllElementsAreChecked
        {
            get
            {
                return _allElementsAreChecked;
            }
            set
            {
                // Setting the value it already holds does nothing: no toggling of users and no
                // change notification.
                if (value != _allElementsAreChecked)
                {
                    // A tri-state checkbox clicked while fully checked goes to null. Turning that
                    // into false makes the click clear every user instead of leaving the box
                    // indeterminate.
                    if (value == null && _allElementsAreChecked == true)
                    {
                        value = false;
                    }
                    else if (value == null)
                    {
                        if (_allElementsAreChecked == false)
                        {
                            value = true;
                        }
                    }
                    // The new state is stored before the users are toggled. Each user's IsSelected
                    // change then re-enters User_PropertyChanged, which recomputes this field from
                    // the users.
                    _allElementsAreChecked = value;
                    // Only true or false is pushed to the users. Null leaves each user's selection
                    // as it is.
                    ToggleAllElements(_allElementsAreChecked);
                    FirePropertyChanged(nameof(AllElementsAreChecked));
                }
            }
        }

        /// <summary>
        /// Sets IsSelected on every user to the same value. Each assignment raises a user
        /// PropertyChanged, so the summary state is recomputed once per user.
        /// </summary>
        private void ToggleAllElements(bool? selected)
        {
            if (selected == null) return;

            bool newIsSelectedValue = (bool)selected;
            foreach (var user in Users)
            {
                user.IsSelected = newIsSelectedValue;
            }
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// The selected elements in the user grid.
        /// If no element is selected this collection is empty.
        /// If multi-select is allowed, the collection will contain more than one entry.
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                return GetSelectedChildren(true);
            }

            // Everything selected is cleared before the new set is marked, so the result is
            // exactly the given elements. A null value throws after the old selection has already
            // been cleared.
            set
            {
                foreach (var child in GetSelectedChildren(true))
                {
                    child.IsSelected = false;
                }

                foreach (var child in value)
                {
                    child.IsSelected = true;
                }

                FirePropertyChanged(nameof(SelectedElements));
            }
        }

        //-------------------------------------------------------------------------------------------------------
        public bool IsValidViewModel(ViewModel viewModel)
        {
            // Only users count as valid elements, so the dialog's own view model and other
            // children are rejected.
            return viewModel is UserViewModel;
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// The name of the dialog.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------
        private readonly ViewModelCollection<UserViewModel> _users = new ViewModelCollection<UserViewModel>();

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// All UserViewModels available within user grid are direct sub elements of the dialog.
        /// </summary>
        public ReadOnlyObservableCollection<UserViewModel> Users { get; private set; }

        #endregion
        #region Methods

        //-------------------------------------------------------------------------------------------------------
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Users are reported as children so that child traversal, including
            // GetSelectedChildren, reaches them.
            children.AddRange(_users);
            return children;
        }

        //-------------------------------------------------------------------------------------------------------
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children delivered under the Users property go into the user list. Every other
            // property falls back to the base handling. The parent link is set in both cases.
            if (propertyName == nameof(Users))
            {
                // The cast throws if a child of another type arrives under the Users property
                // name.
                _users.Add((UserViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        //-------------------------------------------------------------------------------------------------------
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData = (SelectUsersDialogData)viewData;
            Name = specificViewData.Name;
            // Handlers are attached only after the collection is filled, so only users present at
            // this point are observed.
            _users.CopyFromViewDataCollection(this, specificViewData.Users);
            AttachToAvailableUsers();
        }

        private void AttachToAvailableUsers()
        {
            foreach (var user in Users)
            {
                user.PropertyChanged += User_PropertyChanged;
            }
        }

        /// <summary>
        /// Recomputes the tri-state box from the users whenever one user's selection changes. Other
        /// property changes are ignored.
        /// </summary>
        private void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(UserViewModel.IsSelected)) return;

            // With an empty user list both checks are true. Because the all-selected branch is
            // tested first, the box then shows checked.
            bool allIsSelected = Users.All(cur => cur.IsSelected);
            bool allIsUnselected = Users.All(cur => !cur.IsSelected);
            if (allIsSelected)
            {
                // The backing field is written directly rather than through AllElementsAreChecked.
                // Going through the setter would run ToggleAllElements again and overwrite a mixed
                // selection.
                _allElementsAreChecked = true;
            }
            else if (allIsUnselected)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                // A mixed selection, for example 2 of 5 users selected, shows as indeterminate.
                _allElementsAreChecked = null;
            }

            FirePropertyChanged(nameof(AllElementsAreChecked));
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// This method is to be overridden by sub-classes in order to define the
        /// entity ids to observe.
        /// All entities that are taken part in the processing of a view model should be
        /// defined here, in addition to the entities that are part of the view model initialization
        /// One instance of such an EntityId has to be supplied to the plug-in framework when this
        /// view model is initialized.
        /// </summary>
        /// <returns>The list of observed EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
        #region Service methods

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Creates a new UserViewModel instance and appends it to the end of the <c>Users</c> collection.
        /// </summary>
        /// <param name="localInitialization">Flag that controls whether the result shall be initialized local or server side.</param>
        /// <returns>A new instance of UserViewModel</returns>
        public UserViewModel CreateItemInUsers(bool localInitialization)
        {
            UserViewModel newItem;
            if (localInitialization)
            {
                newItem = new UserViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                // The 0 and null arguments are passed through unchanged to
                // ViewModelService.InitViewModel.
                newItem = ViewModelService.InitViewModel<UserViewModel>(this, 0, null);
            }
            // New items are always appended at the end of Users.
            _users.Add(this, newItem);
            return newItem;
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Removes the specified item from the <c>Users</c> collection.
        /// </summary>
        /// <param name="item">The item that shall be removed from collection.</param>
        public void RemoveItemFromUsers(UserViewModel item)
        {
            _users.Remove(item);
        }

        #endregion
    }
}
