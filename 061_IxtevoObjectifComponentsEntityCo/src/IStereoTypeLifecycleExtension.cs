/*
 * Keeps stereotypes and the data around them consistent through their lifecycle. Every save
 * refreshes the stereotype access-scope cache. On delete, rows referencing the stereotype in three
 * link tables are removed by raw SQL, and pattern element configurations that restrict to it are
 * reset to null. Its persisted available hierarchical queries are removed. A warning naming the
 * stereotype and the user is scheduled to be logged after the transaction commits. Validation adds
 * nothing to the base behaviour.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Linq;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using System;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IStereoTypeLifecycleExtension : EntityExtensionBase<IStereoType>
    {
        /// <summary>
        /// Used only by the post-commit warning set up in OnDelete.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IStereoTypeLifecycleExtension));

        /// <see cref="IEntityExtension.GetExtensionType"/>
        public override EntityExtensionType GetExtensionType()
        {
            // The flags are combined with bitwise OR so this one extension takes part in save,
            // delete and validate.
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete | EntityExtensionType.OnValidate;
        }

        public override void OnSave(ISession session, IStereoType stereoType)
        {
            // Runs on every save, whatever was changed on the stereotype.
            AccessScope.StereoTypeAccessScope.RefreshCache();
        }

        /// <summary>
        /// The SQL deletes run at once through ExecuteUpdate, outside NHibernate's tracking of
        /// entities.
        /// </summary>
        public override void OnDelete(ISession session, IStereoType stereoType)
        {
            // Delete references in realization table
            session.CreateSQLQuery("delete from ProfileStereoType where StereoTypeID = :stereoTypeId").SetParameter("stereoTypeId", stereoType.Id).ExecuteUpdate();

            // Delete references in stereotype configuration table
            session.CreateSQLQuery("DELETE FROM FunctionalScopeStereotypeConfiguration WHERE StereoTypeID = :stereoTypeId").SetParameter("stereoTypeId", stereoType.Id).ExecuteUpdate();

            // Delete references in stereotype settings table
            session.CreateSQLQuery("DELETE FROM StereotypeSettings WHERE StereoTypeID = :stereoTypeId").SetParameter("stereoTypeId", stereoType.Id).ExecuteUpdate();

            // Reset references in patternElementConfiguration table
            stereoType.ResetReferences<IStereoType, PatternElementConfiguration>(session, nameof(PatternElementConfiguration.StereotypeRestrictionForTargetElement), i => i.StereotypeRestrictionForTargetElement = null);

            // Delete AvailableHierarchicalQueries
            foreach (AvailableHierarchicalQueryForStereotype availableHierarchicalQueryForStereotype in stereoType.GetAvailableHierarchicalQueriesForStereotype(session))
            {
                // Only persisted queries are removed; ones never saved are left alone.
                if (availableHierarchicalQueryForStereotype.IsEntityPersistent)
                {
                    availableHierarchicalQueryForStereotype.Remove();
                }
            }

            // Log stereotype name and user for detectind reason for breaking diagrams
            string stereoTypeName = stereoType.Name;
            // Stays empty when the NHibernate session has no RiaSession attached.
            string userName = string.Empty;
            if (session.TryGetRiaSession(out RiaSession riaSession))
            {
                userName = riaSession.Identity.UserName;
            }
            // Without a RiaSession there is no commit event to hook, so nothing is logged.
            if (riaSession != null)
            {
                // Name and user are copied into locals first, so the handler does not read the
                // deleted entity later. The warning is written only when the commit event fires.
                riaSession.AfterTransactionCommitEvent += (RiaSession sender, EventArgs e) =>
                {
                    _logger.WarnFormat("Delete IStereoType '{0}' by user '{1}'", stereoTypeName, userName);
                };
            }
        }

        public override string OnValidate(ISession session, IStereoType entity)
        {
            // Returns the base result unchanged.
            return base.OnValidate(session, entity);
        }

    }
}
