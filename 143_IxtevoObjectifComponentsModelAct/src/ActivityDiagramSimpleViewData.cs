/*
 * Gathers an activity diagram's contents into one serializable object with several kinds of
 * members. There is one typed collection per node kind and per link kind, plus a catch-all
 * collection of base ViewData and the diagram's name and stereotype. Each typed collection holds
 * simple view data items carrying their own layout or route. The collections are independent, and
 * nothing here ties a link to the nodes it joins.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramSimpleViewData : ViewData
    {
        /// <summary>
        /// This class creates no collections, so each one stays null unless the sender assigns it;
        /// readers should test for null before iterating.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ActivityActionNodeSimpleViewData> ActivityActionNodes
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityForkJoinNodeSimpleViewData> ActivityForkJoinNodes
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityDecisionNodeSimpleViewData> ActivityDecisionNodes
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityFinalNodeSimpleViewData> ActivityFinalNodes
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityFlowFinalNodeSimpleViewData> ActivityFlowFinalNodes
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityObjectNodeSimpleViewData> ActivityObjectNodes
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityControlLinkSimpleViewData> ActivityControlLinks
        {
            get;
            set;
        }
    
        [DataMember]
        public ViewDataCollection<ActivityObjectLinkSimpleViewData> ActivityObjectLinks
        {
            get;
            set;
        }
    
        /// <summary>
        /// The items are typed as base ViewData, so any derived type placed here must be known to
        /// the serializer (for example as a known type) to round-trip.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalChildren
        {
            get;
            set;
        }
    
        /// <summary>
        /// Although it is declared last, member position has no effect, because with no Order set
        /// the serializer writes the members alphabetically.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ActivityInitialNodeSimpleViewData> ActivityInitialNodes
        {
            get;
            set;
        }
    

        [DataMember]
        public string Name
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
    }
}
