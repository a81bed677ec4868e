/*
 * Holds the name of one system property type, copied from ApplicationSystemPropertyTypeViewData,
 * and reports its own entity id for observation.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using ProfileConfigurationViewDatas = Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
    [ViewModel(typeof(ApplicationSystemPropertyTypeViewData))]
    public class ApplicationSystemPropertyTypeViewModel : ViewModel
    {
        private string _name;
        public string Name
        {
            get
            {
                return this._name;
            }
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ApplicationSystemPropertyTypeViewData data = (ApplicationSystemPropertyTypeViewData)viewData;

            // Name is the only value taken from the view data, and the setter raises a change
            // event only when the name differs.
            Name = data.Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A model without an EntityId yields an empty sequence, so it observes nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            yield break;
        }
    }
}
