namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityResourceViewModel
    {
        #region Properties

        #region PlannedWorkingTimeUnit

        /// <summary>Gets or sets PlannedWorkingTimeUnit.</summary>
        private EntityComponent.EntityEnums.TimeUnit _plannedWorkingTimeUnit;

        #endregion

        #region PlannedWorkingTime

        /// <summary>Gets or sets PlannedWorkingTime.</summary>
        private long _plannedWorkingTime;

        #endregion

        #region ProjectGroupId

        /// <summary>Gets or sets ProjectGroupId.</summary>
        private RiaFramework.RiaViewData.EntityId _projectGroupId;

        #endregion

        #region ResourceRequestId

        /// <summary>Gets or sets ResourceRequestId.</summary>
        private RiaFramework.RiaViewData.EntityId _resourceRequestId;

        #endregion

        #region ResourceRequestDateFrom

        /// <summary>Gets or sets ResourceRequestDateFrom.</summary>
        private System.DateTime? _resourceRequestDateFrom;

        #endregion

        #region ResourceRequestDateTo

        /// <summary>Gets or sets ResourceRequestDateTo.</summary>
        private System.DateTime? _resourceRequestDateTo;

        #endregion

        #region ResourcePoolName

        /// <summary>Gets or sets ResourcePoolName.</summary>
        private string _resourcePoolName;

        #endregion

        #region ProjectUserId

        /// <summary>Gets ProjectUserId.</summary>
        private RiaFramework.RiaViewData.EntityId _projectUserId;

        #endregion

        #region ProjectGroupName

        /// <summary>Gets or sets ProjectGroupName.</summary>
        private string _projectGroupName;

        #endregion

        #region TimeStamp

        /// <summary>Gets or sets TimeStamp.</summary>
        private System.DateTime _timeStamp;

        #endregion

        #region DatabaseUserFullName

        /// <summary>Gets or sets DatabaseUserFullName.</summary>
        private string _databaseUserFullName;

        #endregion

        #region AdditionalValues

        /// <summary>Gets AdditionalValues.</summary>
        private System.Collections.Generic.Dictionary<string, object> _additionalValues;

        #endregion

        #region ResourcePoolId

        /// <summary>Gets or sets ResourcePoolId.</summary>
        private RiaFramework.RiaViewData.EntityId _resourcePoolId;

        #endregion

        #region DatabaseUserId

        /// <summary>Gets or sets DatabaseUserId.</summary>
        private RiaFramework.RiaViewData.EntityId _databaseUserId;

        #endregion

        #endregion
    }
}
