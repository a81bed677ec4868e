namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData used in the SelectOrganizationViewGroupDialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectOrganizationViewGroupDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Entity id of the frist precreated dialog entity instance that this viewgroup wants to be added to. This is set in a command.
        /// </summary>
        [DataMember]
        public EntityId PreloadedEntityId { get; set; }

        /// <summary>
        /// Root element of Organization
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public SelectViewGroupDialogOrganizationRootViewData OrganizationElement { get; set; }
        #endregion
    }
}
