/*
 * Holds the list of a database user's personal access tokens as child AccessTokenViewModel
 * instances and exchanges it with DatabaseUserAccessTokensViewData. The mutable collection stays
 * private: outside code sees it through a read-only wrapper and changes it through
 * CreateItemInPersonalAccessTokens and RemoveItemFromPersonalAccessTokens. Children enter by
 * loading view data, by AddChild from the framework or by the create method, and GetChildren
 * reports them back alongside the base children.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(DatabaseUserAccessTokensViewData))]
    public class DatabaseUserAccessTokensViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The collection of personal access tokens for this database user.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<AccessTokenViewModel> PersonalAccessTokens { get; private set; }

        /// <summary>
        /// Single backing store for the token children; PersonalAccessTokens is a live read-only
        /// view over it.
        /// </summary>
        private readonly ViewModelCollection<AccessTokenViewModel> _personalAccessTokens = new ViewModelCollection<AccessTokenViewModel>();


        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }

        private bool _isReadOnly;

        public DatabaseUserAccessTokensViewModel()
        {
            // ReadOnlyObservableCollection wraps rather than copies. Additions and removals on the
            // private collection therefore show up in the bound list, with change notifications.
            PersonalAccessTokens = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AccessTokenViewModel>(_personalAccessTokens);
            ObserveChildren(_personalAccessTokens);
        }

        protected override void Validate()
        {
            ValidatePersonalAccessTokens();
            ValidateIsReadOnly();
        }

        private void ValidatePersonalAccessTokens()
        {
            string validationError = null;

            SetValidationError(nameof(PersonalAccessTokens), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            // Appends the token children to whatever the base class returns, so any walk over the
            // children includes every token.
            children.AddRange(_personalAccessTokens);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The literal must match the property name exactly; any other name is handed to the
            // base class.
            if (propertyName == "PersonalAccessTokens")
            {
                _personalAccessTokens.Add((AccessTokenViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for both branches, so every added child gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            DatabaseUserAccessTokensViewData viewDataModel = (DatabaseUserAccessTokensViewData)viewData;

            // Rebuilds the token children from the view data list, passing this model as their
            // owner.
            _personalAccessTokens.CopyFromViewDataCollection(this, viewDataModel.PersonalAccessTokens);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            DatabaseUserAccessTokensViewData viewDataModel = (DatabaseUserAccessTokensViewData)viewData;

            viewDataModel.PersonalAccessTokens = _personalAccessTokens.GetViewDataCollection<AccessTokenViewData>();
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public AccessTokenViewModel CreateItemInPersonalAccessTokens(bool localInitialization)
        {
            AccessTokenViewModel newItem;
            // Local initialization builds the item directly and initializes it as new with this
            // model's EntityId. Otherwise ViewModelService creates and initializes it.
            if (localInitialization)
            {
                newItem = new AccessTokenViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<AccessTokenViewModel>(this);
            }
            // Added with this model as owner, so it appears at once in PersonalAccessTokens.
            _personalAccessTokens.Add(this, newItem);

            return newItem;
        }

        public void RemoveItemFromPersonalAccessTokens(AccessTokenViewModel item)
        {
            _personalAccessTokens.Remove(item);
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError(nameof(IsReadOnly), validationError);
        }
    }
}
