/*
 * Represents one history entry of a system rule and holds a single child
 * ElementHistoryEntryViewModel. Only code inside the class can set the child. CopyFromViewData
 * resolves it from SystemContextRuleHistoryEntryViewData through ViewModelFactory, or the
 * framework attaches it through AddChild. Either path links the child to this entry as parent, and
 * GetChildren reports it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    ///   View model for historic entity related to a system rule
    /// </summary>
    [ViewModel(typeof(SystemContextRuleHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemContextRuleHistoryEntryViewModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return this._elementHistoryEntryView;
            }
            // Private setter: an unchanged value is ignored, and a non-null child is parented to
            // this entry before the change event fires.
            private set
            {
                if (this._elementHistoryEntryView != value)
                {
                    this._elementHistoryEntryView = value;
                if (this._elementHistoryEntryView != null)
                {
                    this._elementHistoryEntryView.SetParentViewModel(this);
                }
                    this.FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(this._elementHistoryEntryView);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // Direct field write, so attaching the child here raises no
                // ElementHistoryEntryView change event.
                this._elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every attached child, including one passed to the base class, gets this entry as
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (SystemContextRuleHistoryEntryViewData)viewData;
            // Null view data clears the child. Otherwise GetOrCreate supplies the model, and the
            // setter parents it and notifies.
            this.ElementHistoryEntryView = typedViewData.ElementHistoryEntryView == null? null : 
                ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, typedViewData.ElementHistoryEntryView);
        }
        
        /// <summary>
        /// Yields only this entry's EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
