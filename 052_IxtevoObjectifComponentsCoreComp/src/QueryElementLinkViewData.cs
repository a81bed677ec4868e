/*
 * Carries a single entity id, named for the parent view model. It is the only data member of this
 * view data, so nothing else is serialized with it.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class QueryElementLinkViewData : ViewData
    {
        #region Properties

        [DataMember]
        public EntityId ParentViewModelEntityId { get; set; }

        #endregion Properties
    }
}
