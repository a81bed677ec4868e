/*
 * Describes one selectable project user: name, stereotype name, id and hierarchy, a user id, a
 * database user id and the database login.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProjectUserViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        /// <summary>
        /// UserId and DatabaseUserId are distinct members. Nothing here derives one from the other,
        /// so each must be filled from its own source.
        /// </summary>
        [DataMember]
        public EntityId UserId { get; set; }
        [DataMember]
        public string DatabaseUserLogin { get; set; }

        #endregion
    }
}
