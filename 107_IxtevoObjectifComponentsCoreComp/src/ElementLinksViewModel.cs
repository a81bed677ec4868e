/*
 * Wraps a list of element links as a view model. Child ElementLinkViewModel instances live in a
 * private ViewModelCollection, and the public ElementLinks property shows them read-only. Children
 * enter the collection in three ways: through CreateItemInElementLinks, through AddChild under the
 * "ElementLinks" property name, or through CopyFromViewData when data is loaded. CopyToViewData
 * turns them back into ElementLinkViewData. GetChildren lists the links, so walks over the view
 * model tree reach them.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ElementLinksViewData))]
    public class ElementLinksViewModel : ValidatingViewModel
    {
        #region Public Properties

        /// <summary><para>
        /// A list of ElementLinks.
        /// </para></summary>
        public ReadOnlyObservableCollection<ElementLinkViewModel> ElementLinks { get; private set; }

        /// <summary>
        /// With localInitialization true, the child is built here and InitNew receives this model's
        /// EntityId and this model as parent; otherwise ViewModelService creates it. In both cases
        /// it is added to the collection, so it appears in ElementLinks.
        /// </summary>
        public ElementLinkViewModel CreateItemInElementLinks(bool localInitialization)
        {
            ElementLinkViewModel childViewModel;
            if (localInitialization)
            {
                childViewModel = new ElementLinkViewModel();
                childViewModel.InitNew(EntityId, this);
            }
            else
            { childViewModel = ViewModelService.InitViewModel<ElementLinkViewModel>(this); }
            _elementLinks.Add(this, childViewModel);
            return childViewModel;
        }
        public void RemoveItemFromElementLinks(ElementLinkViewModel item)
        {
            _elementLinks.Remove(item);
        }
        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so this collection already exists
        /// when the read-only wrapper is built around it.
        /// </summary>
        private readonly ViewModelCollection<ElementLinkViewModel> _elementLinks = new ViewModelCollection<ElementLinkViewModel>();

        #region Constructor

        public ElementLinksViewModel()
        {
            // The wrapper shares the underlying collection, so later adds and removes show up here
            // together with their change notifications.
            ElementLinks = new ReadOnlyObservableCollection<ElementLinkViewModel>(_elementLinks);
        }
        #endregion

        #region ValidatingViewModel members

        protected override void Validate()
        {
            ValidateElementLinks();
        }

        private void ValidateElementLinks()
        {
            string validationResult = null;
            SetValidationError("ElementLinks", validationResult);
        }
        #endregion

        #region ViewModel members
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_elementLinks);
            return children;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only this exact property name routes into the link collection; the cast throws if
            // the child is not an ElementLinkViewModel.
            if (propertyName == "ElementLinks")
            {
                _elementLinks.Add((ElementLinkViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel,propertyName);
            }
            // The parent link is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementLinksViewData viewDataTyped = (ElementLinksViewData) viewData;
            _elementLinks.CopyFromViewDataCollection(this, viewDataTyped.ElementLinks);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ElementLinksViewData viewDataTyped = (ElementLinksViewData) viewData;
            viewDataTyped.ElementLinks = _elementLinks.GetViewDataCollection<ElementLinkViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while the model has no EntityId.
            if (EntityId != null) yield return EntityId;
        }

        #endregion

    }
}
