/*
 * Places a requirement class diagram node on a diagram. It holds X and Y coordinates, Width and
 * Height as doubles, a long ZIndex, an expanded flag, the stereotype name and id, and the EntityId
 * of the class diagram it refers to.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class RequirementClassDiagramNodeSimpleViewData : ViewData
    {
        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId ClassDiagramId { get; set; }
    }
}
