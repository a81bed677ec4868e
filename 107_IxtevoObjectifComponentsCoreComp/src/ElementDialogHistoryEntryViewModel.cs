/*
 * View model for one dialog history entry that holds a single ElementHistoryEntryViewModel child.
 * CopyFromViewData gets or creates that child through ViewModelFactory and stores it through the
 * private setter, which parents it and raises a change notification. AddChild writes the field
 * directly, so no notification is raised, but it still parents the child. The command settings
 * attribute enables generic and generic-dynamic extended commands.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A dialogview for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.ElementDialogHistoryEntry"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryEntryViewData))]
    [ViewModelCommandSettings(default(SupportedExtendedViewModelCommandKind), SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    
    public partial class ElementDialogHistoryEntryViewModel : ViewModel 
    {
        #region Fields

        /// <summary>
        /// The only child of this view model. It is null until CopyFromViewData or AddChild fills
        /// it.
        /// </summary>
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Provides and sets the viewmodel referenced by <see cref="ElementHistoryEntryView"/>.
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            private set
            {
                // Assigning the instance it already holds does nothing, so no duplicate
                // notification is raised.
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
                        // Only a non-null new child is parented. The child it replaces is not
                        // touched.
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(ElementHistoryEntryView));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="ElementDialogHistoryEntryViewModel"/>.
        /// </summary>
        public ElementDialogHistoryEntryViewModel() 
        {
        }

        protected override List<ViewModel> GetChildren()
        {
            var ret = base.GetChildren();
            // The field is added as it is, so the list holds a null entry when no child has been
            // set.
            ret.Add(_elementHistoryEntryView);
            return ret;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ElementHistoryEntryView):
                    // This sets the field and not the property, so PropertyChanged is not raised
                    // for ElementHistoryEntryView.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryEntryViewData)viewData;
            // A null child in the view data clears the property. Otherwise the factory returns a
            // view model for that view data, with this model as context.
            ElementHistoryEntryView = castedData.ElementHistoryEntryView == null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, castedData.ElementHistoryEntryView);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
