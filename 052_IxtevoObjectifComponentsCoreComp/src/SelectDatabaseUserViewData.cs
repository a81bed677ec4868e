/*
 * One database user entry: the user's full name plus a stereotype name, id and hierarchy. The
 * three user selection dialog types here each list this type.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectDatabaseUserViewData : ViewData
    {
        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }


    }
}
