/*
 * Holds a count taken from ElementsToDeleteCountInfoData when the view data is copied in, as a
 * bindable property that announces changes. Only the model's own entity id is observed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Count of the number of elements to delete.
    /// </summary>
    [ViewModel(typeof(ElementsToDeleteCountInfoData))]
    public class ElementsToDeleteCountInfoModel : ViewModel
    {
        public ElementsToDeleteCountInfoModel()
        {
        }

        long _count;

        public long Count
        {
            get { 
                return _count; 
            }
            // Count changes only through CopyFromViewData or code in the same assembly, and
            // assigning an equal value raises no notification.
            internal set {
                if (_count != value)
                {
                    _count = value;
                    FirePropertyChanged("Count");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementsToDeleteCountInfoData data = (ElementsToDeleteCountInfoData)viewData;
            Count = data.Count;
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
