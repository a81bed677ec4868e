/*
 * Wraps one history entry of a form around a single ElementHistoryEntryViewModel child. View data
 * builds or reuses that child via ViewModelFactory and assigns it through a private setter that
 * attaches it and raises a change. The framework can also hand the child in through AddChild, and
 * GetChildren returns it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Command settings are given as the kinds None and Generic.
    /// </summary>
    [ViewModel(typeof(FormHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class FormHistoryEntryViewModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        public ElementHistoryEntryViewModel ElementHistoryEntryView 
        {
            get
            {
                return _elementHistoryEntryView;
            }
            // Private, so only this class replaces the child; the reference check means
            // reassigning the same instance does nothing.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null )
                    {
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }
    
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Added as is; the list holds a null entry when there is no child.
            children.Add(_elementHistoryEntryView);
            return children;
        }
    
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // Assigned to the field directly, so no change event is raised; the parent is set
                // below in either branch.
                _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
    
        protected override void CopyFromViewData(ViewData viewData)
        {
            // No base copy happens here; only the child is taken from the view data, and null in
            // it clears the child.
            FormHistoryEntryViewData typedViewData = (FormHistoryEntryViewData)viewData;
            ElementHistoryEntryView = typedViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, typedViewData.ElementHistoryEntryView) : null;
        }
    
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this entry's EntityId when set and nothing else.
            if (EntityId != null) yield return EntityId;
        }
        }
}
