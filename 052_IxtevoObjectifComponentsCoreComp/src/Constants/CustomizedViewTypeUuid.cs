using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    /// <summary>
    /// Fixed identifiers for built-in customized view types.
    /// </summary>
    public class CustomizedViewTypeUuid
    {
        /// <summary>
        /// Customized view type "organization plan".
        /// </summary>
        public static readonly Guid OrganizationPlanView = new Guid("2D9E38EE-B819-4DF5-9D2A-0998156F229D");
    }
}
