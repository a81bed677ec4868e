/*
 * Maps property types owned by stereotypes to and from their view data. CopyFromEntity fills the
 * view data with plain fields, element-reference and inverse-reference constraints, the formula
 * type name, the default value and enum details. CopyToEntity first checks the entity version,
 * then rebuilds reference constraints and inverse property types, writes the fields back, and
 * links, inserts or clears the default value. CreateEntity attaches new property types to a parent
 * stereotype, and the context organization or project is set on property types when global and
 * non-global stereotypes are mixed. Deletions are logged once the transaction commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using static System.Math;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using log4net;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    /// <summary>
    /// Entity-to-view-data service for IPropertyType items shown under a stereotype.
    /// </summary>
    public class StereoTypePropertyTypeViewDataService : EntityViewDataServiceBase<StereoTypePropertyTypeViewData, IPropertyType>
    {
        protected override void CopyFromEntity(RiaSession session, StereoTypePropertyTypeViewData resultViewData, object parentEntity, IPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Child view data is queried one level shallower, floored at zero: depth 1 gives 0,
            // and depth 0 also gives 0 rather than -1.
            var currentDepth = Max(0, depth - 1);
            IEnumPropertyType sourcePropertyTypeEnum = null;
            // Only used when there is no source entity, as the parent for a freshly initialised
            // default value.
            var defaultValueParentEntity = parentEntity;

            sourcePropertyTypeEnum = sourceEntity as IEnumPropertyType;

            // Both helpers return early on a null entity or a non-matching type, so they can run
            // before the null check below.
            QueryReferencePropertyConstraints(session, resultViewData, sourceEntity);
            QueryInverseReferencePropertyConstraints(resultViewData, sourceEntity);

            if (sourceEntity != null)
            {
                // A property type counts as global when it has neither a context organization nor
                // a context project.
                resultViewData.IsGlobalPropertyType = !sourceEntity.HasContextOrganizationOrProject();

                if (sourceEntity.Type == PropertyTypeType.PTT_FORMULAPROPERTY && !string.IsNullOrWhiteSpace(sourceEntity.FormulaConfiguration))
                {
                    // The formula type name is read out of the XML configuration, only for formula
                    // property types with non-blank configuration.
                    FormulaPropertyConfigurationService.ReadFormulaConfigurationFromXml(sourceEntity.FormulaConfiguration, out var formulaPropertyTypeFullTypeName);
                    resultViewData.FormulaPropertyTypeFullTypeName = formulaPropertyTypeFullTypeName;    
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and passed to the default value
                // query; at other depths null is passed.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.ByteArrayFormat = sourceEntity.ByteArrayFormat;
                resultViewData.LargeTextFormat = sourceEntity.LargeTextFormat;
                resultViewData.IsBuildIn = sourceEntity.IsBuildIn;
                resultViewData.FormulaConfiguration = sourceEntity.FormulaConfiguration;
                resultViewData.Description = sourceEntity.Description;
                
                // Without a default value on the entity, the view data's DefaultValue is left as
                // it was.
                if (sourceEntity.DefaultValue != null)
                {
                    resultViewData.DefaultValue = ViewDataServiceFactory.QueryViewData<PropertyTypeDefaultPropertyViewData>(session, sourceEntity.DefaultValue, currentDepth, filter, grandChildCounts);
                }

                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else
            {
                // No source entity means view data for a new item: the owner comes from the parent
                // and the default value is initialised empty.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.DefaultValue = ViewDataServiceFactory.InitViewData<PropertyTypeDefaultPropertyViewData>(session,
                    defaultValueParentEntity, currentDepth, filter);
            }

            // The cast is null for a null entity or a non-enum type, so enum details are only
            // queried for enum property types.
            if (sourcePropertyTypeEnum != null)
            {
                resultViewData.EnumPropertyTypeView = ViewDataServiceFactory.QueryViewData<EnumPropertyTypeViewData>(session,
                    sourcePropertyTypeEnum, currentDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, IPropertyType targetEntity, StereoTypePropertyTypeViewData sourceViewData)
        {
            IElement contextProjectOrOrganization;

            // Optimistic concurrency: a version mismatch throws before any field or related entity
            // is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            if (targetEntity is IEnumPropertyType)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.EnumPropertyTypeView);
            }

            // The helper reads the type from the view data, so the incoming type governs
            // constraint handling even though Type is assigned further down.
            UpdateReferencePropertyConstraints(session, targetEntity, sourceViewData);

            // The comparison must run before FormulaConfiguration is overwritten below, or a
            // change could never be detected.
            if ((sourceViewData.Type.IsFormulaPropertyTypeType()) && (targetEntity.FormulaConfiguration != sourceViewData.FormulaConfiguration))
            {
                // The context is captured now so the deferred recalculation uses the context
                // current at update time.
                contextProjectOrOrganization = session.GetContext();

                // Recalculation is deferred to just before commit so it sees all field changes
                // made in this method.
                session.BeforeTransactionCommitEvent += (s, e) =>
                    FormulaPropertyService.CalculateFormulaProperties(session, contextProjectOrOrganization,
                        targetEntity);
            }

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Type = sourceViewData.Type;
            targetEntity.ByteArrayFormat = sourceViewData.ByteArrayFormat;
            targetEntity.LargeTextFormat = sourceViewData.LargeTextFormat;
            targetEntity.FormulaConfiguration = sourceViewData.FormulaConfiguration;
            targetEntity.Description = sourceViewData.Description;

            // Three cases: no default value clears the link, a transient one is inserted, and an
            // existing one is relinked if needed and updated.
            if (sourceViewData.DefaultValue == null)
            {
                targetEntity.DefaultValue = null;
            }
            else if (sourceViewData.DefaultValue.IsTransient)
            {
                // The new default value needs an owner id; a transient target has none until
                // saved, so it is saved first.
                if (sourceViewData.DefaultValue.OwnerEntityId == null)
                {
                    if (targetEntity.IsEntityTransient)
                    {
                        session.Save(targetEntity);
                    }

                    sourceViewData.DefaultValue.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                }

                // The insert returns the new id, which is then loaded as an entity to set the
                // link.
                var insertedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.DefaultValue);
                targetEntity.DefaultValue = EntityService.QueryEntity<IProperty>(session, insertedEntityId);
            }
            else
            {
                // The link is replaced only when there is none or it points to a different entity;
                // the content is updated either way.
                if (targetEntity.DefaultValue == null ||
                    (sourceViewData.DefaultValue.EntityId != EntityService.GetEntityId(session, targetEntity.DefaultValue)))
                {
                    targetEntity.DefaultValue = EntityService.QueryEntity<IProperty>(session, sourceViewData.DefaultValue.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.DefaultValue);
            }

            // Persists the field and link changes made above.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Chooses the enum subtype when the view data says enum, otherwise a plain property type;
        /// a parent that is not a stereotype yields null.
        /// </summary>
        protected override IPropertyType CreateEntity(RiaSession session, object parentEntity, StereoTypePropertyTypeViewData sourceViewData)
        {
            IPropertyType result = null;

            if (parentEntity is IStereoType parentStereoType)
            {
                if (sourceViewData.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    result = new IEnumPropertyType();
                }
                else
                {
                    result = new IPropertyType();
                }

                parentStereoType.AddItemToPropertyTypes(result);
            }

            return result;
        }

        /// <summary>
        /// Without view data a plain property type is always created; a wrapped parent is unwrapped
        /// via GetInstance and the call retried with the inner object.
        /// </summary>
        protected override IPropertyType CreateEntity(RiaSession session, object parentEntity)
        {
            IPropertyType result = null;
            if (parentEntity is IStereoType parentStereoType)
            {
                result = new IPropertyType();
                parentStereoType.AddItemToPropertyTypes(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Only element-reference property types carry these constraints; accepted stereotype and
        /// inverse property type data are filled only when each is set.
        /// </summary>
        private static void QueryReferencePropertyConstraints(RiaSession session, StereoTypePropertyTypeViewData resultViewData, IPropertyType sourceEntity)
        {
            if (sourceEntity == null || sourceEntity.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                return;
            }

            if (sourceEntity.AcceptedStereoType != null)
            {
                resultViewData.AcceptedStereoTypeId = EntityService.GetEntityId(session, sourceEntity.AcceptedStereoType);
                resultViewData.AcceptedStereoTypeName = sourceEntity.AcceptedStereoType.Name;
                resultViewData.IsAcceptedStereoTypeGlobal = sourceEntity.AcceptedStereoType.IsGlobal();
            }

            if (sourceEntity.InversePropertyType == null)
            {
                return;
            }

            resultViewData.InversePropertyTypeId = EntityService.GetEntityId(session, sourceEntity.InversePropertyType);
            resultViewData.InversePropertyTypeName = sourceEntity.InversePropertyType.Name;
        }

        /// <summary>
        /// For an inverse-reference property type, shows the name of the reference property type it
        /// mirrors and of the stereotype owning that type.
        /// </summary>
        private static void QueryInverseReferencePropertyConstraints(StereoTypePropertyTypeViewData resultViewData,
            IPropertyType sourceEntity)
        {
            if (sourceEntity == null || sourceEntity.Type != PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY)
            {
                return;
            }

            if (sourceEntity.PropertyType == null)
            {
                return;
            }

            resultViewData.InverseOwnerPropertyTypeName = sourceEntity.PropertyType.Name;
            resultViewData.InverseOwnerStereoTypeName = sourceEntity.PropertyType.Parent.Name;
        }

        /// <summary>
        /// Runs only when the incoming type is element reference; other types keep their
        /// constraints untouched.
        /// </summary>
        private static void UpdateReferencePropertyConstraints(RiaSession session, IPropertyType targetEntity,
            StereoTypePropertyTypeViewData sourceViewData)
        {
            if (sourceViewData.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                return;
            }

            // Whether the owning stereotype is global decides below whether the property type or
            // its inverse must be bound to the session context.
            var isParentGlobalStereoTypeGlobal = targetEntity.Parent.IsGlobal();
            var contextProjectOrOrganization = session.GetContext();

            // For persistent property types only the inverse property type is maintained here; the
            // accepted stereotype is set only while the entity is transient.
            if (targetEntity.IsEntityPersistent)
            {
                UpdateInversePropertyType(session, targetEntity, isParentGlobalStereoTypeGlobal, sourceViewData, contextProjectOrOrganization);
                return;
            }

            // A null accepted stereotype id means any stereotype may be referenced, so no inverse
            // property type is created.
            if (sourceViewData.AcceptedStereoTypeId == null)
            {
                // Reference to ANY stereotype

                // just in case if accepted stereo type changed to ANY we need to update context instance
                if (isParentGlobalStereoTypeGlobal && !sourceViewData.IsGlobalPropertyType)
                {
                    SetContextProjectOrOrganization(session, targetEntity);
                }

                return;
            }

            // Reference to another stereotype
            targetEntity.AcceptedStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.AcceptedStereoTypeId);
            // Read once and reused for all context decisions below.
            var isAcceptedStereoTypeGlobal = targetEntity.AcceptedStereoType.IsGlobal();

            // Without an inverse name no inverse is created; the property type is bound to the
            // context if its parent is global but either the accepted stereotype or the property
            // type itself is not global.
            if (string.IsNullOrWhiteSpace(sourceViewData.InversePropertyTypeName))
            {
                if (isParentGlobalStereoTypeGlobal && (!isAcceptedStereoTypeGlobal || !sourceViewData.IsGlobalPropertyType))
                {
                    SetContextProjectOrOrganization(session, targetEntity);
                }

                return;
            }

            // Same context rule as above, applied before the inverse is created.
            if (isParentGlobalStereoTypeGlobal && (!isAcceptedStereoTypeGlobal || !sourceViewData.IsGlobalPropertyType))
            {
                SetContextProjectOrOrganization(session, targetEntity);
            }

            // Throws before creation if the accepted stereotype already has a property type with
            // the inverse name in this context.
            CheckIfPropertyTypeExists(targetEntity.AcceptedStereoType, sourceViewData, contextProjectOrOrganization);

            targetEntity.InversePropertyType = targetEntity.AcceptedStereoType.CreateInversePropertyType(session, sourceViewData.InversePropertyTypeName, contextProjectOrOrganization);

            // The inverse is bound to the context only when the accepted stereotype is global and
            // not both parent and property type are global; for example a global accepted
            // stereotype with a non-global parent binds it.
            if (!isAcceptedStereoTypeGlobal ||
                (isParentGlobalStereoTypeGlobal && sourceViewData.IsGlobalPropertyType))
            {
                return;
            }
            
            SetContextProjectOrOrganization(session, targetEntity.InversePropertyType);
        }

        /// <summary>
        /// Handles a persistent reference: a blank inverse name removes the inverse, a changed name
        /// renames it, and a missing inverse is created.
        /// </summary>
        private static void UpdateInversePropertyType(RiaSession session,
            IPropertyType targetEntity, bool isParentGlobalStereoTypeGlobal,
            StereoTypePropertyTypeViewData sourceViewData, IElement contextProjectOrOrganization)
        {
            // Inverse property was removed
            if (string.IsNullOrWhiteSpace(sourceViewData.InversePropertyTypeName))
            {
                SafeRemoveInverseProperty(targetEntity);
                return;
            }

            // Inverse property was renamed
            if (targetEntity.InversePropertyType != null)
            {
                // Unchanged name: nothing to do, and the duplicate check is skipped so the inverse
                // does not clash with itself.
                if (targetEntity.InversePropertyType.Name == sourceViewData.InversePropertyTypeName)
                {
                    return;
                }

                // The rename is checked against the accepted stereotype's property types in this
                // context.
                CheckIfPropertyTypeExists(targetEntity.AcceptedStereoType, sourceViewData, contextProjectOrOrganization);

                targetEntity.InversePropertyType.Name = sourceViewData.InversePropertyTypeName;
                return;
            }

            // Creation path, reached only when no inverse property type exists yet.
            var acceptedStereoType = targetEntity.AcceptedStereoType;

            CheckIfPropertyTypeExists(acceptedStereoType, sourceViewData, contextProjectOrOrganization);

            bool isAcceptedGloablStereoType = acceptedStereoType.IsGlobal();
            targetEntity.InversePropertyType = acceptedStereoType.CreateInversePropertyType(session, sourceViewData.InversePropertyTypeName, contextProjectOrOrganization);

            // Inverse property was created
            if (isAcceptedGloablStereoType &&
                (!isParentGlobalStereoTypeGlobal || !sourceViewData.IsGlobalPropertyType))
            {
                SetContextProjectOrOrganization(session, targetEntity.InversePropertyType);
            }
        }

        /// <summary>
        /// Throws when the stereotype already has a property type with the requested inverse name
        /// among its property types for the context; the message is a pipe-separated key followed
        /// by the stereotype and property names.
        /// </summary>
        private static void CheckIfPropertyTypeExists(IStereoType parentStereoType, StereoTypePropertyTypeViewData sourceViewData, IElement contextProjectOrOrganization)
        {
            var inversePropertyType = parentStereoType.GetContextPropertyTypes(contextProjectOrOrganization)
                .FirstOrDefault(pt => pt.Name == sourceViewData.InversePropertyTypeName);
            if (inversePropertyType == null)
            {
                return;
            }

            throw new Exception($"_MESSAGE_|PropertyTypeValidation_NameAlreadyExistsDetailed|{parentStereoType.Name}|{sourceViewData.InversePropertyTypeName}");
        }

        /// <summary>
        /// No-op when the property type has no inverse.
        /// </summary>
        private static void SafeRemoveInverseProperty(IPropertyType contextPropertyType)
        {
            if (contextPropertyType.InversePropertyType == null)
            {
                return;
            }

            contextPropertyType.InversePropertyType.Remove();
        }

        /// <summary>
        /// Organization takes precedence: the project is only looked up when there is no
        /// organization, and with neither the property type is left unchanged.
        /// </summary>
        private static void SetContextProjectOrOrganization(RiaSession riaSession, IPropertyType propertyType)
        {
            var organization = riaSession.GetOrganizationOrDefault();
            Project project = null;
            if (organization == null)
            {
                project = riaSession.GetProjectOrDefault();
            }

            if (organization != null)
            {
                propertyType.ContextOrganization = organization;
                return;
            }

            if (project == null)
            {
                return;
            }

            propertyType.ContextProject = project;
        }

        /// <summary>
        /// Names are copied into local strings before deletion so the after-commit log does not
        /// touch the deleted entity; a missing parent or user gives an empty string.
        /// </summary>
        protected override void DeleteEntity(RiaSession session, object entity)
        {
            if (entity is IPropertyType propertyType)
            {
                var stereoTypeName = propertyType.Parent != null
                    ? propertyType.Parent.Name
                    : string.Empty;
                var propertyName = propertyType.Name;
                var databaseUser = session.GetDatabaseUser();
                var userName = databaseUser != null
                    ? databaseUser.FullName
                    : string.Empty;
                // Logging after commit means a rolled-back deletion is not logged.
                session.AfterTransactionCommitEvent += (_, __) =>
                    _logger.Warn($"Delete IPropertyType '{propertyName}' from stereotype '{stereoTypeName}' by user '{userName}'");
            }

            // The base deletion runs for every entity, whether or not it was a property type.
            base.DeleteEntity(session, entity);
        }

        /// <summary>
        /// Shared logger for deletion warnings.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StereoTypePropertyTypeViewDataService));
    }
}
