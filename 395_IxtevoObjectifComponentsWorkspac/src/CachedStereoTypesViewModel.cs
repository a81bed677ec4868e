/*
 * Holds a read-only list of cached stereotype view models, together with context details: an
 * element id and project and organization names. Only code in the same assembly can set those
 * context details. Items enter the list through CreateItemInStereoTypes, which builds and attaches
 * one, or through AddChild when children are restored by property name. GetChildren hands the same
 * items back as children. CopyFromViewData fills the context properties first and then syncs the
 * list from the view data. GetObservedEntityIds names the ids this model tracks.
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
    [ViewModel(typeof(CachedStereoTypesViewData))]
    public class CachedStereoTypesViewModel : ViewModel {

        private EntityId _contextElementId;

        /// <summary>
        /// Backing list for StereoTypes. Every add and remove goes through this collection; the
        /// public wrapper can only read it.
        /// </summary>
        private readonly ViewModelCollection<CachedStereoTypeViewModel> _stereoTypes = new ViewModelCollection<CachedStereoTypeViewModel>();

        public EntityId ContextElementId {
            get { return _contextElementId; }
            // The setter is internal, so code outside this assembly cannot assign the value.
            // Inside the assembly, CopyFromViewData sets it.
            internal set {
                EntityId oldValue = _contextElementId;
                _contextElementId = value;
                // Notifies on a change from null to an id, or when ids differ ignoring version. A
                // version-only change is stored without a notification.
                if (oldValue == null && _contextElementId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_contextElementId))) {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        /// <summary>
        /// Read-only view over _stereoTypes. Because it wraps the backing list rather than copying
        /// it, it reflects every later add or remove.
        /// </summary>
        public ReadOnlyObservableCollection<CachedStereoTypeViewModel> StereoTypes {
            get;
            private set;
        }

        public CachedStereoTypeViewModel CreateItemInStereoTypes(bool localInitialization) {
            CachedStereoTypeViewModel item;
            // When true, the item is built here and initialized with this model's EntityId and
            // this model as its parent. When false, ViewModelService creates and initializes the
            // item against this model.
            if (localInitialization) {
                item = new CachedStereoTypeViewModel();
                item.InitNew(EntityId, this);
            } else {
                item = ViewModelService.InitViewModel<CachedStereoTypeViewModel>(this);
            }
            // Both branches end here, so the item is already in the list when the caller receives
            // it.
            _stereoTypes.Add(this, item);
            return item;
        }

        public void RemoveItemFromStereoTypes(CachedStereoTypeViewModel item) {
            // Removal affects only the backing list; the read-only StereoTypes view follows it.
            _stereoTypes.Remove(item);
        }

        public CachedStereoTypesViewModel() {
            // The only assignment of StereoTypes, since its setter is private. Before this line
            // runs, the property is null.
            StereoTypes = new ReadOnlyObservableCollection<CachedStereoTypeViewModel>(_stereoTypes);
        }

        protected override List<ViewModel> GetChildren() {
            // Starts from the base children and appends every stereotype item, so walks over the
            // children also reach the list entries.
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_stereoTypes.Cast<ViewModel>());
            return result;
        }
        
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // Matches the property name against the literal "StereoTypes". Any other name falls
            // back to the base implementation.
            if ("StereoTypes" == propertyName) {
                _stereoTypes.Add((CachedStereoTypeViewModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after both branches, so every child added here gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var vd = (CachedStereoTypesViewData)viewData;
            ContextElementId = vd.ContextElementId;
            ContextProjectName = vd.ContextProjectName;
            ContextProjectShortName = vd.ContextProjectShortName;
            ContextOrganizationShortName = vd.ContextOrganizationShortName;
            ContextOrganizationName = vd.ContextOrganizationName;
            // The list is synced only after the five scalar context values have been set.
            _stereoTypes.CopyFromViewDataCollection<CachedStereoTypeViewData>(this, vd.StereoTypes);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) { yield return EntityId; }
            // Yields up to two ids, skipping whichever is null.
            if (ContextElementId != null) { yield return ContextElementId; }
        }

        private String _contextProjectName;

        public String ContextProjectName {
            get { return _contextProjectName; }
            internal set {
                // Compares contents, so the same project name assigned again raises no
                // notification. The other context name setters below follow the same rule.
                if (_contextProjectName != value) {
                    _contextProjectName = value;
                    FirePropertyChanged(nameof(ContextProjectName));
                }
            }
        }

        private String _contextProjectShortName;

        public String ContextProjectShortName {
            get { return _contextProjectShortName; }
            internal set {
                if (_contextProjectShortName != value) {
                    _contextProjectShortName = value;
                    FirePropertyChanged(nameof(ContextProjectShortName));
                }
            }
        }

        private String _contextOrganizationShortName;

        public String ContextOrganizationShortName {
            get { return _contextOrganizationShortName; }
            internal set {
                if (_contextOrganizationShortName != value) {
                    _contextOrganizationShortName = value;
                    FirePropertyChanged(nameof(ContextOrganizationShortName));
                }
            }
        }

        private String _contextOrganizationName;

        public String ContextOrganizationName {
            get { return _contextOrganizationName; }
            internal set {
                if (_contextOrganizationName != value) {
                    _contextOrganizationName = value;
                    FirePropertyChanged(nameof(ContextOrganizationName));
                }
            }
        }



    }
}
