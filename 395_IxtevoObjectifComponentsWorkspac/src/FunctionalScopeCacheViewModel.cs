/*
 * Keeps a validating, read-only list of cached hidden command configuration entries and moves it
 * to and from its view data. Entries are added by CreateItemInCachedHiddenCommandConfigurations,
 * or by AddChild when children are restored under the matching property name. They are removed
 * through RemoveItemFromCachedHiddenCommandConfigurations. CopyFromViewData syncs the list from
 * the view data's collection. CopyToViewData replaces the view data's collection with one built
 * from the current entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    [ViewModel(typeof(FunctionalScopeCacheViewData))]
    public class FunctionalScopeCacheViewModel : ValidatingViewModel {

        /// <summary>
        /// Backing list for CachedHiddenCommandConfigurations. Only this class modifies it; outside
        /// code sees it through the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<CachedFunctionalScopeCommandConfigurationViewModel> _cachedHiddenCommandConfigurations = new ViewModelCollection<CachedFunctionalScopeCommandConfigurationViewModel>();

        /// <summary>
        /// Overrides the base flag to true. Its effect is decided in ValidatingViewModel.
        /// </summary>
        protected override bool DisableFirePropertyChanged {
            get { return true; }
        }

        public ReadOnlyObservableCollection<CachedFunctionalScopeCommandConfigurationViewModel> CachedHiddenCommandConfigurations {
            get;
            private set;
        }

        public CachedFunctionalScopeCommandConfigurationViewModel CreateItemInCachedHiddenCommandConfigurations(bool localInitialization) {
            CachedFunctionalScopeCommandConfigurationViewModel item;
            // When true, the entry is constructed here and initialized with this model's EntityId
            // and this model as parent. When false, ViewModelService creates it against this
            // model.
            if (localInitialization) {
                item = new CachedFunctionalScopeCommandConfigurationViewModel();
                item.InitNew(EntityId, this);
            } else {
                item = ViewModelService.InitViewModel<CachedFunctionalScopeCommandConfigurationViewModel>(this);
            }
            // Both creation paths add the entry before returning it, so the caller always gets an
            // entry that is already listed.
            _cachedHiddenCommandConfigurations.Add(this, item);
            return item;
        }

        public void RemoveItemFromCachedHiddenCommandConfigurations(CachedFunctionalScopeCommandConfigurationViewModel item) {
            _cachedHiddenCommandConfigurations.Remove(item);
        }

        public FunctionalScopeCacheViewModel() {
            // Wraps the backing list once, so the public view tracks later adds and removes.
            CachedHiddenCommandConfigurations = new ReadOnlyObservableCollection<CachedFunctionalScopeCommandConfigurationViewModel>(_cachedHiddenCommandConfigurations);
        }

        protected override void Validate() {
            // Validation covers only the collection property, not the individual entries.
            ValidateCachedHiddenCommandConfigurations();
        }

        private void ValidateCachedHiddenCommandConfigurations() {
            // The cause is always null, so no message is passed for the collection.
            String cause = null; SetValidationError(nameof(CachedHiddenCommandConfigurations), cause);
        }

        protected override List<ViewModel> GetChildren() {
            // Base children come first, followed by every configuration entry.
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_cachedHiddenCommandConfigurations.Cast<ViewModel>());
            return result;
        }
        
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // The literal must equal the property name for restored children to land in this list.
            // Any other name goes to the base class.
            if ("CachedHiddenCommandConfigurations" == propertyName) {
                _cachedHiddenCommandConfigurations.Add((CachedFunctionalScopeCommandConfigurationViewModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // Applies to both branches, so each added child points back to this model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var vd = (FunctionalScopeCacheViewData)viewData;
            // Syncs the backing list in place, so the read-only wrapper stays valid.
            _cachedHiddenCommandConfigurations.CopyFromViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>(this, vd.CachedHiddenCommandConfigurations);
        }

        protected override void CopyToViewData(ViewData viewData) {
            var vd = (FunctionalScopeCacheViewData)viewData;
            // Assigns a new collection built from the entries, replacing whatever collection the
            // view data held.
            vd.CachedHiddenCommandConfigurations = _cachedHiddenCommandConfigurations.GetViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Yields this model's own id only when it is set; otherwise the sequence is empty.
            if (EntityId != null) { yield return EntityId; }
        }


    }
}
