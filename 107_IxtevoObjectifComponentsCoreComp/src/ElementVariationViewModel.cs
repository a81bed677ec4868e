/*
 * Holds the variation asset children assigned to one element and mirrors them to and from an
 * ElementVariationViewData. New items come from CreateItemInAssignedVariations, from AddChild when
 * the tree is rebuilt by property name, or from CopyFromViewData. All of these write the private
 * collection, and AssignedVariations exposes that collection read-only. CopyToViewData writes the
 * items back as a new collection, and GetChildren puts them after the base children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ElementVariationViewData))]
    public class ElementVariationViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing store for every assigned variation; all additions and removals in this class go
        /// through this field.
        /// </summary>
        private readonly ViewModelCollection<VariationAssetViewModel> _assignedVariations = 
            new ViewModelCollection<VariationAssetViewModel>();
       #endregion Fields

        #region Constructors

        public ElementVariationViewModel()
        {
            // Live read-only wrapper. Later additions to _assignedVariations show through it, but
            // callers cannot change the list directly.
            AssignedVariations = new ReadOnlyObservableCollection<VariationAssetViewModel>(_assignedVariations);

            // If a child is added/removed the parent has to be notified...
            ObserveChildren(_assignedVariations);
        }
        #endregion Constructors

        #region Methods

        #region AssignedVariations
        
        public ReadOnlyObservableCollection<VariationAssetViewModel> AssignedVariations { get; private set; }

        /// <summary>
        /// Creates an item in the related element and adds it to the VariationAssetCollection collection.
        /// </summary>
        /// <param name="localInitialization">true, if the initialization of the VariationAssetCollection items should not call a server method; otherwise, false.</param>
        /// <returns>
        /// The created and added item.
        /// </returns>
                        
        public VariationAssetViewModel CreateItemInAssignedVariations(bool localInitialization)
        {
            VariationAssetViewModel variationAssetViewModel;

            // True builds the item locally with InitNew, passing this view model's EntityId and
            // this view model as parent. False lets ViewModelService create and initialize it with
            // this view model as the first argument.
            if (localInitialization)
            {
                variationAssetViewModel = new VariationAssetViewModel();
                variationAssetViewModel.InitNew(EntityId, this);
            }
            else
            {
                variationAssetViewModel = ViewModelService.InitViewModel<VariationAssetViewModel>(this, 0);
            }

            // The item is added only after it has been initialized; the two-argument Add also
            // hands over this view model.
            _assignedVariations.Add(this, variationAssetViewModel);

            return variationAssetViewModel;
        }

        /// <summary>
        /// Removes the passed item from the VariationAssetCollection collection.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveItemFromAssignedVariations(VariationAssetViewModel item)
        {
            // Removes only from the local collection; no ViewModelService call is made here.
            _assignedVariations.Remove(item);
        }

        #endregion AssignedVariations
        #endregion Methods
        
        #region Validation

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {            ValidateAssignedVariations();        }

        #endregion Validation
        
       
        #region ViewModelTree

        /// <summary>
        /// Order of the result: the base class children, then the assigned variations in collection
        /// order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_assignedVariations.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A child named "AssignedVariations" is cast and stored here, and the cast throws if the
        /// child is not a VariationAssetViewModel. Any other name is handled by the base. The
        /// parent is set in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AssignedVariations":
                    // The one-argument Add is used here; the parent link comes from
                    // SetParentViewModel after the switch.
                    _assignedVariations.Add((VariationAssetViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion ViewModelTree
        
                #region CopyFromViewData

        /// <summary>
        /// Copy all properties from view data.
        /// </summary>
        /// <param name="viewData">
        /// The view data.
        /// </param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var elementVariationViewData = (ElementVariationViewData)viewData;
            // The cast throws for a mismatched view data type. Incoming view data items are copied
            // into the existing collection with this view model as parent.
            _assignedVariations.CopyFromViewDataCollection(this, elementVariationViewData.AssignedVariations);
        }

        #endregion CopyFromViewData

        #region CopyToViewData
        protected override void CopyToViewData(ViewData viewData)
        {
            var elementVariationData = (ElementVariationViewData)viewData;
       // Assigns a freshly built view data collection rather than adding to the one already on the
       // view data.
       elementVariationData.AssignedVariations =_assignedVariations.GetViewDataCollection<VariationAssetViewData>();
        }

        #endregion CopyToViewData

        #region GetObservedEntityIds

        /// <summary>
        /// Gets the observed entity ids.
        /// </summary>
        /// <returns>
        /// The observed entity ids.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Empty when EntityId is null, otherwise exactly one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion GetObservedEntityIds

        public void UpdateAssignedVariations()
        {
            // Notifies listeners of AssignedVariations while leaving the collection unchanged.
            FirePropertyChanged("AssignedVariations");
        }
        
        #region AssignedVariationAssets

        private void ValidateAssignedVariations()
        {
            string validationError = null;
            // Always passes a null error, so Validate sets a null entry for AssignedVariations.
            SetValidationError("AssignedVariations", validationError);
        }

        #endregion AssignedVariationAssets
    }
}
