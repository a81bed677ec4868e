using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Read-only reference to a view type by its string UUID. It is loaded from view data only;
    /// there is no CopyToViewData.
    /// </summary>
    [ViewModel(typeof(UserBoardViewTypeReferenceViewData))]
    public class UserBoardViewTypeReferenceViewModel : ViewModel
    {
        public UserBoardViewTypeReferenceViewModel()
        {
        }
        #region ViewTypeUuid
        string _viewTypeUuid = null;

        public string ViewTypeUuid
        {
            get { return _viewTypeUuid; }
            // The internal setter keeps the value read-only outside this assembly.
            internal set
            {
                if (_viewTypeUuid != value)
                {
                    _viewTypeUuid = value;
                    FirePropertyChanged("ViewTypeUuid");
                }
            }
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UserBoardViewTypeReferenceViewData)viewData;
            ViewTypeUuid = data.ViewTypeUuid;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }
}
