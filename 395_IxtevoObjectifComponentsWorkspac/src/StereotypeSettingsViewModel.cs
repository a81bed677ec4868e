using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Holds a stereotype's custom colour and its description templates. The collection is used as
    /// a single slot: CurrentDescriptionTemplate reads only its first entry.
    /// </summary>
    [ViewModel(typeof(StereotypeSettingsViewData))]
    public class StereotypeSettingsViewModel
        : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the custom color.
        /// </summary>
        /// <value>
        /// The custom color.
        /// </value>
        public long? CustomColor
        {
            get
            {
                return _customColor;
            }
            set
            {
                if (_customColor != value)
                {
                    var oldValue = _customColor;
                    _customColor = value;
                    Validate();
                    FirePropertyChanged("CustomColor");
                }
            }
        }

        private long? _customColor;

        /// <summary>
        /// Gets the description template.
        /// </summary>
        /// <value>
        /// The description template
        /// </value>
        public ReadOnlyObservableCollection<StereotypeDescriptionTemplateViewModel> DescriptionTemplates { get; private set; }

        /// <summary>
        /// This is the private, writable store; callers only see the read-only wrapper
        /// DescriptionTemplates, so all changes go through the methods of this class.
        /// </summary>
        private readonly ViewModelCollection<StereotypeDescriptionTemplateViewModel> _descriptionTemplates = new ViewModelCollection<StereotypeDescriptionTemplateViewModel>();

        /// <summary>
        /// Creates new element in collection DescriptionTemplates.
        /// </summary>
        /// <param name="localInitialization">if set to <c>true</c> item will be initialized locally; else item will be initialized remotely.</param>
        /// <returns>
        /// Returns created item of type StereotypeDescriptionTemplateViewModel.
        /// </returns>
        public StereotypeDescriptionTemplateViewModel CreateItemInDescriptionTemplates(bool localInitialization)
        {
            StereotypeDescriptionTemplateViewModel vm;
            // Local initialisation builds the item here under this view model's EntityId;
            // otherwise the view model service initialises it.
            if (localInitialization)
            {
                vm = new StereotypeDescriptionTemplateViewModel();
                vm.InitNew(this.EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel<StereotypeDescriptionTemplateViewModel>(this);
            }
            // Adding with this instance as owner attaches the new item to this parent.
            _descriptionTemplates.Add(this, vm);
            return vm;
        }

        /// <summary>
        /// Removes existing item from collection DescriptionTemplates.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveItemFromDescriptionTemplates(StereotypeDescriptionTemplateViewModel item)
        {
            _descriptionTemplates.Remove(item);
        }

        #endregion

        #region Public methods
        public StereotypeSettingsViewModel()
        {
            // The wrapper has to be created here, in the constructor, because DescriptionTemplates
            // has a private setter and nothing else assigns it.
            DescriptionTemplates = new ReadOnlyObservableCollection<StereotypeDescriptionTemplateViewModel>(_descriptionTemplates);
            // Observing the children lets changes inside template items reach this parent.
            ObserveChildren(_descriptionTemplates);
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            ValidateCustomColor();
            ValidateDescriptionTemplates();
            // StereoTypeCustomColor is validated here although it is a plain auto-property that
            // never triggers validation itself.
            ValidateStereoTypeCustomColor();

        }

        /// <summary>
        /// Validates the color.
        /// </summary>
        private void ValidateColor()
        {
            string error = null;

            SetValidationError("Color", error);
        }

        /// <summary>
        /// Validates the CollectionDescriptionTemplatesName.
        /// </summary>
        private void ValidateDescriptionTemplates()
        {
            string error = null;

            SetValidationError("DescriptionTemplates", error);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <returns>The children of the view model</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_descriptionTemplates.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Adds a dependant ViewModel.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">Name of the collection property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "DescriptionTemplates":
                    _descriptionTemplates.Add((StereotypeDescriptionTemplateViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent link is set in every case, including property names handled by the base
            // class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the view model from the specified ViewData.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (StereotypeSettingsViewData)viewData;
            CustomColor = typedViewData.CustomColor;
            // After the templates are reloaded, CurrentDescriptionTemplate is raised by hand
            // because it is computed and has no setter of its own.
            _descriptionTemplates.CopyFromViewDataCollection<StereotypeDescriptionTemplateViewData>(this, typedViewData.DescriptionTemplates);
            FirePropertyChanged("CurrentDescriptionTemplate");
        }

        /// <summary>
        /// Copies the view model to the specified ViewData.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (StereotypeSettingsViewData)viewData;
            typedViewData.CustomColor = CustomColor;
            typedViewData.DescriptionTemplates = _descriptionTemplates.GetViewDataCollection<StereotypeDescriptionTemplateViewData>();
        }

        /// <summary>
        /// Gets the observed entity ids.
        /// </summary>
        /// <returns>The <see cref="EntityId" />s to observe</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region CurrentDescriptionTemplate Helper Methods
        /// <summary>
        /// Replaces the single template slot: the first entry is removed, then one entry is added
        /// for documentTemplate. Passing null just clears the slot.
        /// </summary>
        internal void AddOrUpdateDescriptionTemplate(ViewModel documentTemplate)
        {
            ReadOnlyObservableCollection<StereotypeDescriptionTemplateViewModel> templateCollection = DescriptionTemplates;

            // DescriptionTemplates is set in the constructor, so this guard only matters if that
            // assignment changes.
            if (templateCollection == null)
            {
                return;
            }

            //Remove 
            StereotypeDescriptionTemplateViewModel removeItem = templateCollection.FirstOrDefault();
            // Only the first entry is removed; any further entries would stay, but
            // CurrentDescriptionTemplate would then show the next one.
            if (removeItem != null)
            {
                RemoveItemFromDescriptionTemplates(removeItem);
            }

            // Add new            
            if(documentTemplate != null)
            {
                // The item is created locally and takes the document template's EntityId and name
                // as a reference, not this stereotype's values.
                StereotypeDescriptionTemplateViewModel toAdd = CreateItemInDescriptionTemplates(true);
                toAdd.DescriptionDocumentTemplateId = documentTemplate.EntityId;
                toAdd.DescriptionDocumentTemplateName = documentTemplate.TryGetName();
            }

            // Raised even when nothing was added, so bindings pick up the now-empty slot.
            FirePropertyChanged("CurrentDescriptionTemplate");
        }

        /// <summary>
        /// Gets the current document collection.
        /// </summary>
        /// <value>
        /// The current document collection.
        /// </value>
        public StereotypeDescriptionTemplateViewModel CurrentDescriptionTemplate
        {
            get
            {
                // Returns null when no template is assigned.
                return DescriptionTemplates?.FirstOrDefault();
            }
        }
        #endregion

        private void ValidateCustomColor()
        {
            string error = null;

            SetValidationError("CustomColor", error);
        }
        public long? StereoTypeCustomColor
        {
            get;
            set;
        }
        /// <summary>
        /// Validates the stereo type custom color.
        /// </summary>

        private void ValidateStereoTypeCustomColor()
        {
            string error = null;

            SetValidationError("StereoTypeCustomColor", error);
        }
    }
}
