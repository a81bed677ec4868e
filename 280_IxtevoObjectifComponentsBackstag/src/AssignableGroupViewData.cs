/*
 * Holds one assignable group entry for serialization: a name, a stereotype hierarchy string and
 * two availability doubles. Each is sent under its own property name, since no DataMember sets
 * another.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableGroupViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public double MaxAvailableRelativeAvailability
        {
            get;
            set;
        }

        /// <summary>
        /// No setter checks the range or compares this value with the maximum above.
        /// </summary>
        [DataMember]
        public double RelativeAvailability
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
