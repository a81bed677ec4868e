/*
 * Holds one further link of a guideline chapter, a URL and a display name, filled from
 * GuidelinePaneLinkViewData. It reports only its own EntityId as observed.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels
{
    [ViewModel(typeof(GuidelinePaneLinkViewData))]
    public class GuidelinePaneLinkViewModel : ViewModel
    {
        private string _url;
        private string _name;

        #region Properties

        public string Url
        {
            get
            {
                return _url;
            }
            internal set
            {
                // PropertyChanged is raised only when the URL actually changes; Name follows the
                // same rule.
                if (_url != value)
                {
                    _url = value;
                    FirePropertyChanged("Url");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion
        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if view data of another type is passed in.
            var viewdata = (GuidelinePaneLinkViewData)viewData;
            this.Url = viewdata.Url;
			this.Name = viewdata.Name;
			
        }

        #endregion
        #region GetObservedEntityIds

        /// <summary>
        /// Yields the link's own EntityId when it is set, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
