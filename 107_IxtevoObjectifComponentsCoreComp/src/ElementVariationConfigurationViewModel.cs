/*
 * Holds the variation configuration child view models of one element and keeps them in step with
 * an ElementVariationConfigurationViewData. Items reach the private collection in three ways:
 * CreateItemInConsumedVariations, AddChild when children are attached by property name, and
 * CopyFromViewData. Callers only see the read-only ConsumedVariations wrapper. CopyToViewData
 * writes the items back as a new view data collection, and GetChildren adds them to the base
 * children for tree walks. Validate sets a validation entry under the ConsumedVariations key.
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
    [ViewModel(typeof(ElementVariationConfigurationViewData))]
    public class ElementVariationConfigurationViewModel : ValidatingViewModel
    {
        #region Fields

        
        /// <summary>
        /// Sole backing store for the child items; every add and remove in this class goes through
        /// this field, and ConsumedVariations only reflects it.
        /// </summary>
        private readonly ViewModelCollection<VariationConfigurationViewModel> _consumedVariations = 
            new ViewModelCollection<VariationConfigurationViewModel>();
       #endregion Fields

        #region Constructors

        public ElementVariationConfigurationViewModel()
        {
            // ReadOnlyObservableCollection is a live view over _consumedVariations, so items added
            // later appear through it, while outside code cannot add or remove directly.
            ConsumedVariations = new ReadOnlyObservableCollection<VariationConfigurationViewModel>(_consumedVariations);

            // If a child is added/removed the parent has to be notified...
            ObserveChildren(_consumedVariations);
        }
        #endregion Constructors

        #region Methods

        #region ConsumedVariations
        
        public ReadOnlyObservableCollection<VariationConfigurationViewModel> ConsumedVariations { get; private set; }

        /// <summary>
        /// Creates an item in the related element and adds it to the VariationConfigurationCollection collection.
        /// </summary>
        /// <param name="localInitialization">true, if the initialization of the VariationConfigurationCollection items should not call a server method; otherwise, false.</param>
        /// <returns>
        /// The created and added item.
        /// </returns>
                        
        public VariationConfigurationViewModel CreateItemInConsumedVariations(bool localInitialization)
        {
            VariationConfigurationViewModel variationConfigurationViewModel;

            // The local path builds the child on the client, and InitNew receives this view
            // model's EntityId and this view model as parent. The other path has ViewModelService
            // create and initialize the child, with this view model as the first argument.
            if (localInitialization)
            {
                variationConfigurationViewModel = new VariationConfigurationViewModel();
                variationConfigurationViewModel.InitNew(EntityId, this);
            }
            else
            {
                variationConfigurationViewModel = ViewModelService.InitViewModel<VariationConfigurationViewModel>(this, 0);
            }

            // The child is added only after either initialization path has finished. The
            // two-argument Add passes this view model together with the item.
            _consumedVariations.Add(this, variationConfigurationViewModel);

            return variationConfigurationViewModel;
        }

        /// <summary>
        /// Removes the passed item from the VariationConfigurationCollection collection.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveItemFromConsumedVariations(VariationConfigurationViewModel item)
        {
            // Only the collection changes here; unlike the creation path, nothing goes through
            // ViewModelService.
            _consumedVariations.Remove(item);
        }

        #endregion ConsumedVariations
        #endregion Methods
        
        #region Validation

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {            ValidateConsumedVariations();        }

        #endregion Validation
        
       
        #region ViewModelTree

        /// <summary>
        /// Base children come first, followed by the variation items in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_consumedVariations.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Only the "ConsumedVariations" name puts the child into this collection, and the cast
        /// throws InvalidCastException for any other child type. Other names go to the base. The
        /// parent link is set after the switch, whichever branch ran.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ConsumedVariations":
                    // Uses the one-argument Add, unlike CreateItemInConsumedVariations;
                    // SetParentViewModel after the switch supplies the parent link.
                    _consumedVariations.Add((VariationConfigurationViewModel)childViewModel);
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
            var elementVariationConfigurationViewData = (ElementVariationConfigurationViewData)viewData;
            // The cast above throws if another view data type is passed. The view data items are
            // copied into the existing collection with this view model as parent.
            _consumedVariations.CopyFromViewDataCollection(this, elementVariationConfigurationViewData.ConsumedVariations);
        }

        #endregion CopyFromViewData

        #region CopyToViewData
        protected override void CopyToViewData(ViewData viewData)
        {
            var elementVariationConfigurationData = (ElementVariationConfigurationViewData)viewData;
       // Replaces the view data's ConsumedVariations with a collection built from the current
       // items instead of merging into the old one.
       elementVariationConfigurationData.ConsumedVariations =_consumedVariations.GetViewDataCollection<VariationConfigurationViewData>();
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
            // Yields one id when EntityId is set and an empty sequence when it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion GetObservedEntityIds

        public void UpdateConsumedVariations()
        {
            // Raises the ConsumedVariations change notification without altering the collection.
            FirePropertyChanged("ConsumedVariations");
        }
        
        #region AssignedVariationConfiguration

        private void ValidateConsumedVariations()
        {
            // The error is always null, so each Validate call sets a null error for the
            // ConsumedVariations key.
            string validationError = null;
            SetValidationError("ConsumedVariations", validationError);
        }

        #endregion AssignedVariationConfiguration
    }
}
