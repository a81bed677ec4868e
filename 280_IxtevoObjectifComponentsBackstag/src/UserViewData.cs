/*
 * Describes one entry of the user list: identity, rights, region, last login, and current-user,
 * edit and login state flags. All of these are set by the producer and serialized as is.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class UserViewData : ViewData
    {
        /// <summary>
        /// A raw long that is not interpreted here, as in UserDialogData.
        /// </summary>
        [DataMember]
        public long Rights
        {
            get;
            set;
        }
        
        /// <summary>
        /// A string rather than a DateTime, so its format is whatever the producer writes, and no
        /// date parsing happens here.
        /// </summary>
        [DataMember]
        public string LastLogin
        {
            get;
            set;
        }
        
        [DataMember]
        public bool IsAdministrator
        {
            get;
            set;
        }

        [DataMember]
        public string DefaultRootPath
        {
            get;
            set;
        }
        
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

        [DataMember]
        public bool CurrentUserCanEditAvailability
        {
            get;
            set;
        }
        
        /// <summary>
        /// Both the region name and GeographicalRegionId below are sent, and nothing keeps them
        /// consistent.
        /// </summary>
        [DataMember]
        public string GeographicalRegionName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsCurrentUser
        {
            get;
            set;
        }

        /// <summary>
        /// DatabaseUserCanLogin and DatabaseUserIsDisabled are separate members; neither is
        /// computed from the other.
        /// </summary>
        [DataMember]
        public bool DatabaseUserCanLogin
        {
            get;
            set;
        }

        [DataMember]
        public EntityId GeographicalRegionId
        {
            get;
            set;
        }

        [DataMember]
        public bool DatabaseUserIsDisabled
        {
            get;
            set;
        }
        
        [DataMember]
        public string DatabaseUserEMail
        {
            get;
            set;
        }
    }
}
