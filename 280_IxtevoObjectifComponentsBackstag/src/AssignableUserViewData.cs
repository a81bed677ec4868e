/*
 * Describes one assignable user: login, full name, two distinct EntityId values, a stereotype
 * hierarchy string and the same pair of availability doubles that group entries carry.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableUserViewData : ViewData
    {
        [DataMember]
        public string DatabaseUserLogin
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserFullName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId DatabaseUserId
        {
            get;
            set;
        }

        /// <summary>
        /// Kept apart from DatabaseUserId; nothing here derives one id from the other, so each is
        /// set on its own.
        /// </summary>
        [DataMember]
        public EntityId UserId
        {
            get;
            set;
        }

        /// <summary>
        /// A plain double, not checked against MaxAvailableRelativeAvailability.
        /// </summary>
        [DataMember]
        public double RelativeAvailability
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

        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
