/*
 * Identifies a class diagram by its name and its stereotype, which is given both as a display name
 * and as an EntityId.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class RequirementClassDiagramNodeClassDiagramViewData : ViewData
    {
        [DataMember]
        public string ClassDiagramName { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }
    }
}
