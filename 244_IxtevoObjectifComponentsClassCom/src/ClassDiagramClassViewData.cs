/*
 * Represents a class on a class diagram with its name and assigned language. It also has two child
 * view collections: one of attribute view data and one of property view data, which the
 * aggregation and association ends refer to by id.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramClassViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ClassDiagramClassAttributeViewData> Attributes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ClassDiagramClassPropertyViewData> ClassProperties { get; set; }

        [DataMember]
        public string AssignedLanguage { get; set; }
    }
}
