/*
 * Holds the same project user list as SelectProjectUsersDialogData, plus a PreloadedEntityId
 * member.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProjectUserDialogData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectUserViewData> ProjectUsers { get; set; }
        [DataMember]
        public EntityId PreloadedEntityId { get; set; }

        #endregion
    }
}
