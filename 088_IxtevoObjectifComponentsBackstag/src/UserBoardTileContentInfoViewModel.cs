/*
 * Wraps one existing board tile's content as a view model. Its only value is the view type uuid
 * string, loaded from UserBoardTileContentInfoViewData. The tile dialog compares this string with
 * the string form of each available view type's Guid.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(UserBoardTileContentInfoViewData))]
    public class UserBoardTileContentInfoViewModel : ViewModel
    {
        public UserBoardTileContentInfoViewModel()
        {
        }
        #region ViewTypeUuid
        string _viewTypeUuid = null;

        public string ViewTypeUuid
        {
            get { return _viewTypeUuid; }
            // Only code in this assembly can set the value. A change to a different string raises
            // the ViewTypeUuid notification, and the same string raises nothing.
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

        /// <summary>
        /// Copies the uuid through the setter, so a new value notifies listeners.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UserBoardTileContentInfoViewData)viewData;
            ViewTypeUuid = data.ViewTypeUuid;
        }
        /// <summary>
        /// Yields the entity id when one is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }
}
