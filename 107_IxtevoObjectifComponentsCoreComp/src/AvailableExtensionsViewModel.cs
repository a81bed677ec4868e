/*
 * Manages a list of extension entries as child view models: callers read them through a read-only
 * collection, while creation, removal and view-data copying go through this class. Items arrive
 * either through CreateItemInAvailableExtensions, which builds one locally or through
 * ViewModelService, or through the AddChild override when the framework supplies a child under the
 * "AvailableExtensions" property name. GetChildren reports the items after the base children. On
 * each copy the whole collection is rebuilt from the view data or written back to it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(AvailableExtensionsViewData))]
    public class AvailableExtensionsViewModel : ValidatingViewModel
    {
        #region Properties

        private readonly ViewModelCollection<AvailableExtensionViewModel> _availableExtensions
                    = new ViewModelCollection<AvailableExtensionViewModel>();
        public ReadOnlyObservableCollection<AvailableExtensionViewModel> AvailableExtensions { get; private set; }
        #endregion Properties

        #region Constructor

        public AvailableExtensionsViewModel()
        {
            // The read-only wrapper sits over the same private collection, so items added or
            // removed later show through without reassigning this property.
            AvailableExtensions = new ReadOnlyObservableCollection<AvailableExtensionViewModel>(_availableExtensions);
        }
        #endregion Constructor

        #region Collection Functions

        public AvailableExtensionViewModel CreateItemInAvailableExtensions(bool localInitialization)
        {
            AvailableExtensionViewModel createdItem;
            // With local initialization the item starts with this parent's EntityId and this model
            // as parent; otherwise ViewModelService builds it.
            if (localInitialization)
            {
                createdItem = new AvailableExtensionViewModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<AvailableExtensionViewModel>(this);
            }
            _availableExtensions.Add(this, createdItem);
            return createdItem;
        }

        public void RemoveItemFromAvailableExtensions(AvailableExtensionViewModel item)
        {
            _availableExtensions.Remove(item);
        }
        #endregion Collection Functions

        #region Validate

        protected override void Validate()
        {
            ValidateAvailableExtensions();
        }

        private void ValidateAvailableExtensions()
        {
            string errorMessage = null;
            // The literal must match the AvailableExtensions property name, the same string that
            // AddChild tests.
            SetValidationError("AvailableExtensions", errorMessage);
        }
        #endregion Validate

        #region GetChildren()

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_availableExtensions.Cast<ViewModel>().ToList());
            return children;
        }
        #endregion GetChildren()

        #region AddChild()

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only children named for this property join the extension list; any other name goes
            // to the base class, and in both cases the child gets this model as parent.
            if (propertyName == "AvailableExtensions")
            {
                _availableExtensions.Add((AvailableExtensionViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion AddChild()

        #region CopyFromViewData()

        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailableExtensionsViewData availableExtensionsViewData = (AvailableExtensionsViewData)viewData;
            _availableExtensions.CopyFromViewDataCollection<AvailableExtensionViewData>(this, availableExtensionsViewData.AvailableExtensions);
        }
        #endregion CopyFromViewData()

        #region CopyToViewData()

        /// <summary>
        /// Assigns a new collection built from the current items to the view data, replacing
        /// whatever collection it held.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((AvailableExtensionsViewData)viewData).AvailableExtensions = _availableExtensions.GetViewDataCollection<AvailableExtensionViewData>();
        }
        #endregion CopyToViewData()

        #region GetObservedEntityIds()

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion GetObservedEntityIds()
    }
}
