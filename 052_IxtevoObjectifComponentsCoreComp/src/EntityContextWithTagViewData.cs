/*
 * Pairs a free-text tag with the id of an accepted stereotype, so both travel together as the only
 * two data members of one serialized view data object.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class EntityContextWithTagViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Tag { get; set; }
        [DataMember]
        public EntityId AcceptedStereoTypeId { get; set; }

        #endregion Properties
    }
}
