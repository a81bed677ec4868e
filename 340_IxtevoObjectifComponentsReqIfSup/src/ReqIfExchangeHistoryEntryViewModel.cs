/*
 * Wraps one ReqIF exchange history entry as a view model with a single
 * ElementHistoryEntryViewModel child. The child comes either from CopyFromViewData, through the
 * view model factory, or from the framework's AddChild. Both paths make this entry the child's
 * parent.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof(ReqIfExchangeHistoryEntryViewData))]
    public class ReqIfExchangeHistoryEntryViewModel : ViewModel
    {
        #region Attributes (Generated)

        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            // Private: it assigns, sets the parent for a non-null child, and notifies only when
            // the reference changes.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
			            _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(ElementHistoryEntryView));
                }
            }
        }
        #endregion Attributes (Generated)

        #region ChildViewModel handling (Generated)

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The field is added even when it is null, so the list can contain a null element.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ElementHistoryEntryView):
                    // Bypasses the setter, so attaching a child here raises no property change.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion ChildViewModel handling (Generated)

        #region ViewData mapping (Generated)

        protected override void CopyFromViewData(ViewData viewData)
        {
            ReqIfExchangeHistoryEntryViewData data = (ReqIfExchangeHistoryEntryViewData)viewData;

            // A null nested entry clears the property; otherwise the factory gets or creates the
            // child with this entry as owner.
            ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;
        }

        #endregion ViewData mapping (Generated)
        #region Observed Entity Logic (Generated)

        /// <summary>
        /// Yields this entry's EntityId when set, and not the child's.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Observed Entity Logic (Generated)
    }
}
