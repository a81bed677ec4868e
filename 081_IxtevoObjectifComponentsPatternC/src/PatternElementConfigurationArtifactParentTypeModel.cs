/*
 * Holds a parent type string and a list of child root-stereotype models, and mirrors both to and
 * from a view data object. The child list lives in a private ViewModelCollection and is exposed
 * only through a read-only observable wrapper. Callers add items with
 * CreateItemInArtifactParentRootStereoTypes and drop them with
 * RemoveItemFromArtifactParentRootStereoTypes. Children can also arrive through AddChild by
 * property name. GetChildren reports them to the framework after the base children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternElementConfigurationArtifactParentTypeData))]
    public class PatternElementConfigurationArtifactParentTypeModel : ValidatingViewModel
    {
        public ReadOnlyObservableCollection<PatternElementConfigurationArtifactParentRootStereoTypeModel> ArtifactParentRootStereoTypes { get; private set; }

        private readonly ViewModelCollection<PatternElementConfigurationArtifactParentRootStereoTypeModel> _artifactParentRootStereoTypes = new ViewModelCollection<PatternElementConfigurationArtifactParentRootStereoTypeModel>();
        private string _parentType;

        public PatternElementConfigurationArtifactParentTypeModel()
        {
            // The wrapper is a live view over the private collection, so items added or removed
            // there raise change events through this property without any copying.
            ArtifactParentRootStereoTypes = new ReadOnlyObservableCollection<PatternElementConfigurationArtifactParentRootStereoTypeModel>(_artifactParentRootStereoTypes);
        }

        public string ParentType
        {
            get => _parentType;
            set
            {
                if (_parentType == value)
                    return;
                _parentType = value;

                Validate();
                FirePropertyChanged("ParentType");
            }
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // This case string must match the public collection property name; any other name
                // falls through to the base class.
                case "ArtifactParentRootStereoTypes":
                    _artifactParentRootStereoTypes.Add((PatternElementConfigurationArtifactParentRootStereoTypeModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set for every child, including those handled by the base class in
            // the default branch.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternElementConfigurationArtifactParentTypeData patternElementConfigurationArtifactParentTypeData = (PatternElementConfigurationArtifactParentTypeData)viewData;

            ParentType = patternElementConfigurationArtifactParentTypeData.ParentType;
            // ParentType is set first, so its Validate pass runs before the child list is
            // synchronized.
            _artifactParentRootStereoTypes.CopyFromViewDataCollection(this, patternElementConfigurationArtifactParentTypeData.ArtifactParentRootStereoTypes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PatternElementConfigurationArtifactParentTypeData patternElementConfigurationArtifactParentTypeData = (PatternElementConfigurationArtifactParentTypeData)viewData;

            patternElementConfigurationArtifactParentTypeData.ParentType = ParentType;
            // Replaces the view data's collection reference with one built from the current child
            // models.
            patternElementConfigurationArtifactParentTypeData.ArtifactParentRootStereoTypes = _artifactParentRootStereoTypes.GetViewDataCollection<PatternElementConfigurationArtifactParentRootStereoTypeData>();
        }

        public PatternElementConfigurationArtifactParentRootStereoTypeModel CreateItemInArtifactParentRootStereoTypes(bool localInitialization)
        {
            PatternElementConfigurationArtifactParentRootStereoTypeModel item;
            // With local initialization the item is built here and gets this model's EntityId;
            // otherwise ViewModelService creates and initializes it with this model as parent.
            if (localInitialization)
            {
                item = new PatternElementConfigurationArtifactParentRootStereoTypeModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PatternElementConfigurationArtifactParentRootStereoTypeModel>(this);
            }

            // Both branches end here, so every created item joins the list before it is returned.
            _artifactParentRootStereoTypes.Add(this, item);
            return item;
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Child items come after whatever the base class reports.
            children.AddRange(_artifactParentRootStereoTypes.Cast<ViewModel>());
            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public void RemoveItemFromArtifactParentRootStereoTypes(PatternElementConfigurationArtifactParentRootStereoTypeModel item)
        {
            // Only removes the item from the list; nothing else is done to it here.
            _artifactParentRootStereoTypes.Remove(item);
        }

        /// <summary>
        /// Both checks pass a null error, so a pass only clears errors stored under these two
        /// names.
        /// </summary>
        protected override void Validate()
        {
            ValidateParentType();
            ValidateArtifactParentRootStereoTypes();
        }

        private void ValidateArtifactParentRootStereoTypes()
        {
            string newValidationError = null;

            SetValidationError("ArtifactParentRootStereoTypes", newValidationError);
        }

        private void ValidateParentType()
        {
            string newValidationError = null;

            SetValidationError("ParentType", newValidationError);
        }
    }
}
