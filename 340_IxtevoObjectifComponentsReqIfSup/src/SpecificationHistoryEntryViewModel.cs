/*
 * Wraps one specification history entry around a single ElementHistoryEntryViewModel child. The
 * child comes either from CopyFromViewData, which gets it from ViewModelFactory, or from AddChild
 * when the framework supplies it under the ElementHistoryEntryView name, and both paths make this
 * model its parent.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// SpecificationHistoryEntry View's view model class.
    /// </summary>
    [ViewModel(typeof(SpecificationHistoryEntryViewData))]
	public class SpecificationHistoryEntryViewModel : ViewModel
    {

        #region Methods

        #region Fields/Properties

        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            // Only this class can set the child; a non-null value is parented to this model and
            // the change is raised only when the reference differs.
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

        #endregion
    
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Added even when null, so an entry without a child contributes a null item to the
            // list.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // The field is set directly, bypassing the setter and its notification; a child of
                // the wrong type makes the cast throw.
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
            var viewDataTyped = (SpecificationHistoryEntryViewData)viewData;

            // A null ElementHistoryEntryView in the view data clears the child; otherwise
            // ViewModelFactory supplies it with this model as owner.
            ElementHistoryEntryView = viewDataTyped.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel>(this, viewDataTyped.ElementHistoryEntryView) : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }

        }

      #endregion

    }

}
