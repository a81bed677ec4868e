/*
 * Declares two view data classes. One is a list wrapper holding TypeSelectionTypeViewData entries
 * as a child view collection. The other is the entry itself, giving a scope, a technical name and
 * the enclosing package's id and name.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class TypeSelectionViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollectionAttribute]
        public ViewDataCollection<TypeSelectionTypeViewData> Types { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class TypeSelectionTypeViewData : ViewData
    {
        /// <summary>
        /// Scope is an enum, so an entry sent without it carries the enum's zero value.
        /// </summary>
        [DataMember]
        public TypeScope Scope { get; set; }

        [DataMember]
        public string TechnicalName { get; set; }

        [DataMember]
        public EntityId EnclosingPackageId { get; set; }

        [DataMember]
        public string EnclosingPackageName { get; set; }
    }
}
