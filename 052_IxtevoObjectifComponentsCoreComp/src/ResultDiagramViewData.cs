/*
 * Describes one diagram listed by the diagram selection dialog data: its name, entity id, view
 * data type id, stereotype name and stereotype hierarchy.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ResultDiagramViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId EntityId { get; set; }

        [DataMember]
        public string ViewDataTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Held as one string; the class does not split it into levels.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
