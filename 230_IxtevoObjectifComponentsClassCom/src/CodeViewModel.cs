/*
 * A validating view model that owns an editable list of NamedCodeViewModel children. The private
 * ViewModelCollection is the only writable store; outside code reads it through the read-only
 * NamedCodes wrapper and changes it through CreateItemInNamedCodes and RemoveItemFromNamedCodes.
 * CopyFromViewData and CopyToViewData move the list between this model and its CodeViewData, while
 * GetChildren and AddChild expose the list items to the base class as children.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    #region CodeViewModel

    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(CodeViewData))]
    public class CodeViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        #region Constructors

        public CodeViewModel()
        {
            // The field initializer has already created _namedCodes, so the wrapper is built over
            // the live list and reflects every later add or remove; the same list is then handed
            // to ObserveChildren.
            this.NamedCodes = new ReadOnlyObservableCollection<NamedCodeViewModel>(_namedCodes);
            ObserveChildren<NamedCodeViewModel>(_namedCodes);
        }

        #endregion // Constructors

        #region Validation

        #region Properties

        private readonly ViewModelCollection<NamedCodeViewModel> _namedCodes = new ViewModelCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.NamedCodeViewModel>();
        public ReadOnlyObservableCollection<NamedCodeViewModel> NamedCodes { get; private set; }

        /// <summary>
        /// With localInitialization the item is built directly and InitNew gets this model's
        /// EntityId and this as parent; otherwise ViewModelService.InitViewModel creates it with
        /// arguments 0 and null. Either way the item is added with this as owner and returned.
        /// </summary>
        public NamedCodeViewModel CreateItemInNamedCodes(bool localInitialization)
        {
            NamedCodeViewModel item;
            if (localInitialization)
            {
                item = new NamedCodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<NamedCodeViewModel>(this, 0, null);
            }
            _namedCodes.Add(this, item);
            return item;
        }

        public void RemoveItemFromNamedCodes(NamedCodeViewModel item)
        {
            _namedCodes.Remove(item);
        }

        #endregion // Properties

        /// <summary>
        /// The only step passes a null message for NamedCodes, so no list content is ever reported
        /// as invalid.
        /// </summary>
        protected override void Validate()
        {
            ValidateNamedCodes();
        }

        private void ValidateNamedCodes()
        {
            string errorMessage = null;
            this.SetValidationError("NamedCodes", errorMessage);
        }

        /// <summary>
        /// List items are appended after whatever children the base class already reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_namedCodes);
            return children;
        }

        /// <summary>
        /// The property name picks the target: "NamedCodes" goes into the list, anything else to
        /// the base class; in both cases the child's parent is then set to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "NamedCodes")
                this._namedCodes.Add((NamedCodeViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region RiaViewModelSupport

        /// <summary>
        /// The list is synchronised from the view data's NamedCodes collection; CopyToViewData
        /// below writes a freshly built collection back.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CodeViewData viewDataT = (CodeViewData)viewData;
            _namedCodes.CopyFromViewDataCollection(this, viewDataT.NamedCodes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            CodeViewData viewDataT = (CodeViewData)viewData;
            viewDataT.NamedCodes = _namedCodes.GetViewDataCollection<NamedCodeViewData>();
        }

        /// <summary>
        /// Only the model's own id is observed, and none when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
        #endregion
    }
    #endregion
}
