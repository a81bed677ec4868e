using System.Data.SqlClient;
using System.Linq.Expressions;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Dialect;
using NHibernate.SqlCommand;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    /// <summary>
    /// Adapter for Inject Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService
    /// Provides the methods used on Server side.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RIA Frame Work Code Generator", "20.0.3.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This code is generated.")]
    public partial class ReplicationService : IModelService
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(ReplicationService));
        
        #region CreateVariant

        private enum VariantAction
        {
            Create,
            MergeToVariant,
            MergeToOriginal,
            MergeProjectFromTemplate,
            MergeOrganizationFromTemplate
        }

        #endregion
    }
}
