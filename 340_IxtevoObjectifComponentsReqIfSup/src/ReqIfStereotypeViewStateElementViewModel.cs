/*
 * Represents one named state of a stereotype's state machine, filled from
 * ReqIfStereotypeViewStateElementViewData with its name and UUID. Setters raise change
 * notifications only on real changes, and only the model's own entity id is observed.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof (ReqIfStereotypeViewStateElementViewData))]
    public class ReqIfStereotypeViewStateElementViewModel : ViewModel
    {
        private string _name;
        /// <summary>
        /// Guid is compared by value, so assigning an equal Guid raises no notification.
        /// </summary>
        private System.Guid _uuid;

        public string Name
        {
            get { return _name; }

            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public System.Guid Uuid
        {
            get { return _uuid; }

            internal set
            {
                if (_uuid != value)
                {
                    _uuid = value;
                    FirePropertyChanged("Uuid");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ReqIfStereotypeViewStateElementViewData) viewData;
            // Name is assigned before Uuid, so the Name notification fires first when both change.
            Name = vd.Name;
            Uuid = vd.Uuid;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A model without an entity id observes nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
