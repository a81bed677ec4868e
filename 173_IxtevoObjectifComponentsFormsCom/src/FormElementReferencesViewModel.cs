using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Viewmodel for the ViewData <see cref="FormElementReferencesViewData"/>.
	/// </summary>
	[ViewModel(typeof(FormElementReferencesViewData))]
    public class FormElementReferencesViewModel : ViewModel
    {
        #region ChildFormReferences Collection

        /// <summary>
        /// Stores the child form references as a read only collection.
        /// </summary>
        public ReadOnlyObservableCollection<FormReferenceQueryInstanceIdViewModel> ChildFormReferences { get; private set; }

        /// <summary>
        /// Stores the child form references.
        /// </summary>
        private ViewModelCollection<FormReferenceQueryInstanceIdViewModel> _childFormReferences = new ViewModelCollection<FormReferenceQueryInstanceIdViewModel>();

        #endregion
        /// <summary>
        /// Creates a new instance of the <see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormElementReferencesViewModel"/> class.
        /// </summary>
        public FormElementReferencesViewModel()
        {
            // The read-only wrapper reflects later changes to the owned collection, so it is
            // created once and shared.
            ChildFormReferences = new ReadOnlyObservableCollection<FormReferenceQueryInstanceIdViewModel>(_childFormReferences);
        }

        /// <summary>
        /// Gets all child view models of the current view model.
        /// </summary>
        /// <returns>A list of child view models, may be empty.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The child references are appended after the base children, so callers walking the
            // tree see them last.
            children.AddRange(_childFormReferences.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds a child by its property name.
        /// </summary>
        /// <param name="childViewModel">The child viewmodel to add.</param>
        /// <param name="propertyName">The property name where the child viewmodel belongs to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ChildFormReferences))
            {
                // Only children registered under ChildFormReferences are added here; any other
                // name goes to the base class. A child of the wrong type makes the cast throw.
                _childFormReferences.Add((FormReferenceQueryInstanceIdViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Fills the view model with the given ViewData.
        /// </summary>
        /// <param name="viewData">The ViewData create the view model with.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            FormElementReferencesViewData formElementReferencesViewData = (FormElementReferencesViewData)viewData;
            
            // The references are only read from the ViewData. No CopyToViewData exists here, so
            // edits are not written back.
            _childFormReferences.CopyFromViewDataCollection(this, formElementReferencesViewData.ChildFormReferences);
        }

        /// <summary>
        /// Determines all entity ids to observe.
        /// </summary>
        /// <returns>All entities to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
