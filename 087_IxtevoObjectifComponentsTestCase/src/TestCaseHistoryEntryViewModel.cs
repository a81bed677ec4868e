/*
 * Wraps one test case history entry, whose only content is a nested ElementHistoryEntryViewModel,
 * and binds it to TestCaseHistoryEntryViewData with generic copy and delete command support.
 * CopyFromViewData resolves the nested view model through ViewModelFactory and stores it through
 * the private setter, which attaches this entry as its parent. AddChild and GetChildren expose the
 * same child to framework tree walks.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region HistoryEntryModel

    [ViewModel(typeof(TestCaseHistoryEntryViewData))]
    [ViewModelCommandSettings(CopyCommandSupport = SupportedExtendedViewModelCommandKind.Generic, DeleteCommandSupport = SupportedExtendedViewModelCommandKind.Generic)]
    public class TestCaseHistoryEntryViewModel : ViewModel
    {        
        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return this._elementHistoryEntryView;
            }
            // The setter is private, so the nested view model is replaced only by
            // CopyFromViewData. A non-null value is parented to this entry before the change event
            // fires.
            private set
            {
                if (this._elementHistoryEntryView != value)
                {
                    this._elementHistoryEntryView = value;

                    if (this._elementHistoryEntryView != null)
                        this._elementHistoryEntryView.SetParentViewModel(this);

                    this.FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }



        /// <summary>
        /// Extends the base children with the single nested history entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(this._elementHistoryEntryView);
            return viewModels;
        }



        /// <summary>
        /// Assigns the field directly, so no ElementHistoryEntryView change event is raised. The
        /// child is parented to this entry after the switch in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementHistoryEntryView":
                    this._elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }



        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseHistoryEntryViewData)viewData;


            // Null nested view data clears the property; otherwise GetOrCreate supplies the view
            // model, with this entry as owner.
            this.ElementHistoryEntryView = viewDataTyped.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, viewDataTyped.ElementHistoryEntryView) : null;
        }
        



        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }

    #endregion HistoryEntryModel
}
