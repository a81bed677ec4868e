/*
 * Carries an activity diagram's name, stereotype id, name and hierarchy, and a nested element
 * state object, as one serializable ViewData contract.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ViewGroupItemReferencedActivityDiagramViewData : ViewData
    {
        /// <summary>
        /// The nested state object is serialized inside this one and stays null unless assigned.
        /// </summary>
        [DataMember]
        public CurrentElementStateViewData CurrentElementStateView
        {
            get;
            set;
        }
    

        /// <summary>
        /// The hierarchy is a single string stored apart from StereoTypeId and StereoTypeName;
        /// nothing here checks that they agree.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy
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
