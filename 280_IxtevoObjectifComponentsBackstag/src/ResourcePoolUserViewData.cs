/*
 * Links a user to one resource pool by id, name and stereotype hierarchy for serialization.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ResourcePoolUserViewData : ViewData
    {
        /// <summary>
        /// The id and ResourcePoolName are separate members, and no lookup keeps them consistent
        /// here.
        /// </summary>
        [DataMember]
        public EntityId ResourcePoolId
        {
            get;
            set;
        }

        [DataMember]
        public string ResourcePoolName
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
