/*
 * Backs a pane that lists extension commands and other child view models, and shows both through
 * one merged SubElements list. Two private ViewModelCollections own the children. The constructor
 * wraps them in read-only views, builds the composite list from those views and hands the private
 * collections to ObserveChildren. Children arrive through AddChild, CopyFromViewData or
 * CreateItemInExtensionCommands. IsReadOnly and SubElementsSortCriteria are flags that notify only
 * when their value changes. Every validator here records a null error text.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ConfigurableCommandsPaneData))]
    public class ConfigurableCommandsPaneModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the extension command children. Only this class adds or removes items; outside
        /// code sees them through ExtensionCommands.
        /// </summary>
        private readonly ViewModelCollection<ExtensionCommandViewModel> _extensionCommands = new ViewModelCollection<ExtensionCommandViewModel>();
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private bool _isReadOnly;
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PackageChildPositionAndStereotype;

        #endregion

        public ConfigurableCommandsPaneModel()
        {
            // The read-only wrappers must be assigned before InitSubElements runs, because that
            // method adds these two properties to the composite list and would otherwise receive
            // null. A ReadOnlyObservableCollection wraps its source rather than copying it, so
            // items added to the private collections show up in these properties.
            ExtensionCommands = new ReadOnlyObservableCollection<ExtensionCommandViewModel>(_extensionCommands);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            InitSubElements();

            // The private collections are observed, not the wrappers, because AddChild,
            // CopyFromViewData and the create and remove methods change the private ones.
            ObserveChildren(_extensionCommands);
            ObserveChildren(_additionalChildren);
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
        public ReadOnlyObservableCollection<ExtensionCommandViewModel> ExtensionCommands { get; private set; }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        public ObservableCompositeList SubElements => _subElements;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Routes a child by the property it belongs to. ExtensionCommands children are cast and
        /// appended, and the cast throws for any other type. AdditionalChildren accepts any view
        /// model. Any other name goes to the base class. The parent is set afterwards in every
        /// case, including the base path.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ExtensionCommands))
            {
                _extensionCommands.Add((ExtensionCommandViewModel)childViewModel);
            }
            else if (propertyName == nameof(AdditionalChildren))
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Rebuilds both child collections from the incoming data. The cast throws if a different
        /// ViewData type is passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var tViewData = (ConfigurableCommandsPaneData)viewData;
            _extensionCommands.CopyFromViewDataCollection(this, tViewData.ExtensionCommands);
            _additionalChildren.CopyFromViewDataCollection(this, tViewData.AdditionalChildren);
        }
        /// <summary>
        /// Writes the extension commands back as a collection of ExtensionCommandViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var tViewData = (ConfigurableCommandsPaneData)viewData;
            tViewData.ExtensionCommands = _extensionCommands.GetViewDataCollection<ExtensionCommandViewData>();
        }

        /// <summary>
        /// With localInitialization set, the command is built here and initialized as new under
        /// this pane's EntityId; otherwise ViewModelService creates it. In both cases it is added
        /// through the Add overload that also takes this pane, and then returned so the caller can
        /// set it up further.
        /// </summary>
        public ExtensionCommandViewModel CreateItemInExtensionCommands(bool localInitialization)
        {
            ExtensionCommandViewModel addedExtensionCommandViewModel;

            if (localInitialization)
            {
                addedExtensionCommandViewModel = new ExtensionCommandViewModel();
                addedExtensionCommandViewModel.InitNew(EntityId, this);
            }
            else
            {
                addedExtensionCommandViewModel = ViewModelService.InitViewModel<ExtensionCommandViewModel>(this);
            }

            _extensionCommands.Add(this, addedExtensionCommandViewModel);

            return addedExtensionCommandViewModel;
        }

        /// <summary>
        /// Base children come first, then the extension commands, then the additional children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_extensionCommands.Cast<ViewModel>());
            children.AddRange(_additionalChildren.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Yields nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public void RemoveItemFromExtensionCommands(ExtensionCommandViewModel item)
        {
            _extensionCommands.Remove(item);
        }
        
        private void ValidateAdditionalChildren()
        {
            string errorText = null;

            SetValidationError(nameof(AdditionalChildren), errorText);
        }

        /// <summary>
        /// Each of the four validators passes a null error text for its own property.
        /// </summary>
        protected override void Validate()
        {
            ValidateExtensionCommands();
            ValidateIsReadOnly();
            ValidateAdditionalChildren();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateExtensionCommands()
        {
            string errorText = null;

            SetValidationError(nameof(ExtensionCommands), errorText);
        }

        private void ValidateIsReadOnly()
        {
            string errorText = null;

            SetValidationError(nameof(IsReadOnly), errorText);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string errorText = null;

            SetValidationError(nameof(SubElementsSortCriteria), errorText);
        }

        /// <summary>
        /// AdditionalChildren is added to the composite list before ExtensionCommands, in that
        /// order.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(AdditionalChildren);
            _subElements.AddList(ExtensionCommands);
        }
    }
}
