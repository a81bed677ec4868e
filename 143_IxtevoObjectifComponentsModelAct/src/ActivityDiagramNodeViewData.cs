/*
 * Combines, in one serializable contract, two nested objects describing an activity diagram with
 * this node's own layout, stereotype, colour and creation data. One nested object holds the
 * diagram's name and stereotype; the other holds a simple view of the diagram's nodes and links.
 * Both nested objects are serialized inside this one, so their members travel with it.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramNodeViewData : ViewData
    {
        /// <summary>
        /// Nested ViewData objects are written as child elements; either may be null, since this
        /// class assigns neither.
        /// </summary>
        [DataMember]
        public ActivityDiagramNodeActivityDiagramViewData ActivityDiagram
        {
            get;
            set;
        }
    
        [DataMember]
        public ActivityDiagramSimpleViewData ActivityDiagramSimpleView
        {
            get;
            set;
        }
    

        /// <summary>
        /// The type is nullable, so null and 0 are distinct, and null is sent as a nil element
        /// rather than as 0.
        /// </summary>
        [DataMember]
        public long? StereoTypeCustomColor
        {
            get;
            set;
        }

        /// <summary>
        /// No Order is set on any member, so DataContractSerializer writes them alphabetically
        /// after base members, not in the order declared here.
        /// </summary>
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public bool IsExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// The compartment heights travel as one string that this class does not parse or check.
        /// </summary>
        [DataMember]
        public string RelativeCompartmentHeightsAsString
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public double Height
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// CreationSemanticElementId and IntermediaryId are stored as given; no code in this class
        /// relates them to the other members.
        /// </summary>
        [DataMember]
        public EntityId CreationSemanticElementId
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }
    }
}
