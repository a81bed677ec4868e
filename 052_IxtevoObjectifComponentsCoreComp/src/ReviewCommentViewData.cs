/*
 * Holds one comment within a review: the necessity flag, the comment text, and the current state's
 * icon, name and id. It also holds three person fields: the reviewer id, the user id and the
 * database user's full name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ReviewCommentViewData : ViewData    
    {
        #region Properties
        
        [DataMember]
        public bool IsNecessary { get; set; }
        [DataMember]
        public string Comment { get; set; }
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }
        [DataMember]
        public string CurrentStateName { get; set; }
        [DataMember]
        public EntityId CurrentStateId { get; set; }
        /// <summary>
        /// ReviewerId and UserId are separate members, and neither is derived from the other here.
        /// </summary>
        [DataMember]
        public EntityId ReviewerId {get; set;}
        [DataMember]
        public string DatabaseUserFullName { get; set; }
        [DataMember]
        public EntityId UserId {get; set;}
        #endregion Properties     
    }
}
