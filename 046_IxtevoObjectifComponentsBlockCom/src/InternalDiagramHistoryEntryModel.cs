/*
 * Wraps one ElementHistoryEntryViewModel as the content of a history entry in the internal diagram
 * history. The wrapped model is filled only from InternalDiagramHistoryEntryData, through
 * CopyFromViewData or AddChild, because its setter is private. In both cases this entry becomes
 * its parent, and GetChildren reports it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(InternalDiagramHistoryEntryData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None,
                                  SupportedExtendedViewModelCommandKind.Generic)]
    public class InternalDiagramHistoryEntryModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public InternalDiagramHistoryEntryModel() { }

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            // Private, so inside the class only CopyFromViewData goes through this setter. A new
            // non-null model is parented here before ElementHistoryEntryView is announced.
            private set 
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The field is added as is, so it appears as null when no history view has been
            // loaded.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // Assigning the field directly skips the setter, so no PropertyChanged is raised
                // for children added this way.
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
            var data = (InternalDiagramHistoryEntryData)viewData;
            // GetOrCreate gets this entry as parent. Null data sets the view to null without
            // creating a model.
            ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;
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
