/*
 * Holds only the list of project users for the dialog; unlike SelectProjectUserDialogData, it has
 * no preloaded entity id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectProjectUsersDialogData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectUserViewData> ProjectUsers { get; set; }

        #endregion
    }
}
