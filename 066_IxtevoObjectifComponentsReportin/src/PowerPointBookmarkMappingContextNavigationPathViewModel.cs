/*
 * Holds one step of a bookmark mapping's context navigation path: a navigation property, the
 * entity or wrapper type name, a source property name, a stereotype name and a localization key.
 * Each step may own further steps of its own type, so the path forms a tree. Children live in a
 * private ViewModelCollection and are exposed read-only. They are added through
 * CreateItemInContextNavigationPath or AddChild and removed through
 * RemoveItemFromContextNavigationPath. CopyFromViewData and CopyToViewData move the scalars and
 * the whole child tree to and from the matching view data. GetChildren lets the framework walk the
 * tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof(PowerPointBookmarkMappingContextNavigationPathViewData))]
    public class PowerPointBookmarkMappingContextNavigationPathViewModel : ValidatingViewModel
    {
        private string _navigationProperty;

        public string NavigationProperty
        {
            get { return _navigationProperty; }
            set
            {
                // Assigning an equal value does nothing; a change runs the full Validate and then
                // raises the notification. The other four string properties follow the same
                // pattern.
                if (_navigationProperty != value)
                {
                    var oldValue = _navigationProperty;
                    _navigationProperty = value;
                    Validate();
                    FirePropertyChanged(nameof(NavigationProperty));
                }
            }
        }

        private string _entityOrWrapperTypeFullName;

        public string EntityOrWrapperTypeFullName
        {
            get { return _entityOrWrapperTypeFullName; }
            set
            {
                if (_entityOrWrapperTypeFullName != value)
                {
                    var oldValue = _entityOrWrapperTypeFullName;
                    _entityOrWrapperTypeFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(EntityOrWrapperTypeFullName));
                }
            }
        }

        private string _sourceArtifactPropertyName;

        public string SourceArtifactPropertyName
        {
            get { return _sourceArtifactPropertyName; }
            set
            {
                if (_sourceArtifactPropertyName != value)
                {
                    var oldValue = _sourceArtifactPropertyName;
                    _sourceArtifactPropertyName = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceArtifactPropertyName));
                }
            }
        }

        private string _contextStereoTypeName;

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            set
            {
                if (_contextStereoTypeName != value)
                {
                    var oldValue = _contextStereoTypeName;
                    _contextStereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextStereoTypeName));
                }
            }
        }

        private string _localizationKey;

        public string LocalizationKey
        {
            get { return _localizationKey; }
            set
            {
                if (_localizationKey != value)
                {
                    var oldValue = _localizationKey;
                    _localizationKey = value;
                    Validate();
                    FirePropertyChanged(nameof(LocalizationKey));
                }
            }
        }

        /// <summary>
        /// The only mutable store of child steps. Callers change it through the create and remove
        /// methods or AddChild, never through the exposed collection.
        /// </summary>
        private readonly ViewModelCollection<PowerPointBookmarkMappingContextNavigationPathViewModel> _contextNavigationPath = new ViewModelCollection<PowerPointBookmarkMappingContextNavigationPathViewModel>();

        /// <summary>
        /// Wraps the private collection, so every add or remove on it shows up here and raises
        /// collection change notifications.
        /// </summary>
        public ReadOnlyObservableCollection<PowerPointBookmarkMappingContextNavigationPathViewModel> ContextNavigationPath { get; private set; }

        /// <summary>
        /// With localInitialization the child is built here and initialized with this model's
        /// EntityId and this model as its parent. Otherwise ViewModelService creates it with this
        /// as parent and 0 as the last argument. Either way the child is added with this as owner
        /// and returned for the caller to fill in.
        /// </summary>
        public PowerPointBookmarkMappingContextNavigationPathViewModel CreateItemInContextNavigationPath(bool localInitialization)
        {
            PowerPointBookmarkMappingContextNavigationPathViewModel childViewModel;
            if (localInitialization)
            {
                childViewModel = new PowerPointBookmarkMappingContextNavigationPathViewModel();
                childViewModel.InitNew(this.EntityId, this);
            } else
            {
                childViewModel = ViewModelService.InitViewModel<PowerPointBookmarkMappingContextNavigationPathViewModel>(this, 0);
            }
            _contextNavigationPath.Add(this, childViewModel);
            return childViewModel;
        }

        /// <summary>
        /// Removes only the given child; its own children go with it because they hang off it.
        /// </summary>
        public void RemoveItemFromContextNavigationPath(PowerPointBookmarkMappingContextNavigationPathViewModel item)
        {
            this._contextNavigationPath.Remove(item);
        }
        
        public PowerPointBookmarkMappingContextNavigationPathViewModel()
        {
            // The wrapper has to be created before anything can read ContextNavigationPath.
            ContextNavigationPath = new ReadOnlyObservableCollection<PowerPointBookmarkMappingContextNavigationPathViewModel>(this._contextNavigationPath);
            // Registers the collection with the base class so it watches the children.
            ObserveChildren(_contextNavigationPath);
        }


        /// <summary>
        /// Runs every check on each change of any property, so all errors are refreshed together.
        /// </summary>
        protected override void Validate()
        {
            ValidateNavigationProperty();
            ValidateEntityOrWrapperTypeFullName();
            ValidateSourceArtifactPropertyName();
            ValidateContextStereoTypeName();
            ValidateLocalizationKey();
            ValidateContextNavigationPath();
        }

        private void ValidateNavigationProperty()
        {
            string validationError = null;

            SetValidationError(nameof(NavigationProperty), validationError);
        }

        private void ValidateEntityOrWrapperTypeFullName()
        {
            string validationError = null;

            SetValidationError(nameof(EntityOrWrapperTypeFullName), validationError);
        }

        private void ValidateSourceArtifactPropertyName()
        {
            string validationError = null;

            SetValidationError(nameof(SourceArtifactPropertyName), validationError);
        }

        private void ValidateContextStereoTypeName()
        {
            string validationError = null;

            SetValidationError(nameof(ContextStereoTypeName), validationError);
        }

        private void ValidateLocalizationKey()
        {
            string validationError = null;

            SetValidationError(nameof(LocalizationKey), validationError);
        }

        private void ValidateContextNavigationPath()
        {
            string validationError = null;

            SetValidationError(nameof(ContextNavigationPath), validationError);
        }
        
        protected override List<ViewModel> GetChildren()
        {
            // Appends this step's direct children after whatever the base class reports. Deeper
            // levels are reached through each child's own GetChildren.
            List<ViewModel> res = base.GetChildren();
            res.AddRange(this._contextNavigationPath.Cast<ViewModel>());
            return res;
        }

        /// <summary>
        /// Framework entry point for attaching a child by property name. Only ContextNavigationPath
        /// is handled here, and other names go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ContextNavigationPath):
                    this._contextNavigationPath.Add((PowerPointBookmarkMappingContextNavigationPathViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for both branches, so every attached child points back to this model as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Each scalar goes through its setter, so a changed value revalidates and notifies. The
        /// child tree is then copied from the view data's own ContextNavigationPath collection,
        /// with this model as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var powerPointBookmarkMappingContextNavigationPathViewData = (PowerPointBookmarkMappingContextNavigationPathViewData)viewData;
            NavigationProperty = powerPointBookmarkMappingContextNavigationPathViewData.NavigationProperty;
            EntityOrWrapperTypeFullName = powerPointBookmarkMappingContextNavigationPathViewData.EntityOrWrapperTypeFullName;
            SourceArtifactPropertyName = powerPointBookmarkMappingContextNavigationPathViewData.SourceArtifactPropertyName;
            ContextStereoTypeName = powerPointBookmarkMappingContextNavigationPathViewData.ContextStereoTypeName;
            LocalizationKey = powerPointBookmarkMappingContextNavigationPathViewData.LocalizationKey;
            _contextNavigationPath.CopyFromViewDataCollection(this, powerPointBookmarkMappingContextNavigationPathViewData.ContextNavigationPath);
        }

        /// <summary>
        /// Writes the scalars and then replaces the view data's path collection with one built from
        /// the current children.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
           var powerPointBookmarkMappingContextNavigationPathViewData = (PowerPointBookmarkMappingContextNavigationPathViewData)viewData;
            powerPointBookmarkMappingContextNavigationPathViewData.NavigationProperty = NavigationProperty;
            powerPointBookmarkMappingContextNavigationPathViewData.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
            powerPointBookmarkMappingContextNavigationPathViewData.SourceArtifactPropertyName = SourceArtifactPropertyName;
            powerPointBookmarkMappingContextNavigationPathViewData.ContextStereoTypeName = ContextStereoTypeName;
            powerPointBookmarkMappingContextNavigationPathViewData.LocalizationKey = LocalizationKey;
            powerPointBookmarkMappingContextNavigationPathViewData.ContextNavigationPath = _contextNavigationPath.GetViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when the model is not bound to an entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
