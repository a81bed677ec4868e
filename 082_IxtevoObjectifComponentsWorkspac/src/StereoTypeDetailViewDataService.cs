/*
 * Maps a stereotype entity to and from its detail view data and saves the edits made in that view.
 * CopyFromEntity fills the view data from the entity and the session's current project or
 * organization context, and hands child collections and nested objects to ViewDataServiceFactory
 * at the given depth. On save, CopyToEntity first rejects duplicate names, then writes scalar
 * fields, unique-id settings, relationship ends, stereotype settings, description template and
 * static properties. AfterCopyToEntity then reconciles the context-scoped lists: text snippets,
 * property types, parent aggregations, available document templates and hierarchical queries.
 * Deletion goes through the base class and logs the stereotype name and user once the transaction
 * commits.
 */
#region Using directives

using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

#endregion Using directives

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    /// <summary>
    /// Binds StereoTypeDetailViewData to IStereoType for the base service; the overrides below
    /// supply the stereotype-specific mapping, creation and deletion steps.
    /// </summary>
    public class StereoTypeDetailViewDataService : EntityViewDataServiceBase<StereoTypeDetailViewData, IStereoType>
    {
        /// <summary>
        /// Shared by all instances; within this class it is written to only by the commit callback
        /// that DeleteEntity registers.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StereoTypeDetailViewDataService));

        /// <summary>
        /// Builds the detail view data for an existing stereotype, or for a new one when
        /// sourceEntity is null, in which case parentEntity supplies the owner. Context-scoped
        /// collections are read first into locals and converted to view data at the end, so both
        /// paths share the same conversion code.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StereoTypeDetailViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth for single nested objects, clamped at zero: depth 2 gives 1, and depth 0 or 1
            // both give 0.
            var childDepth = Math.Max(0, depth - 1);
            // The collections start as empty lists so that the new-entity path still yields empty
            // view collections at the end instead of passing null to the factory.
            IEnumerable<IPropertyType> itemsPropTypes = new List<IPropertyType>();
            IEnumerable<StereoTypeAggregation> itemsParentStereoTypeAggregation = new List<StereoTypeAggregation>();
            StereotypeSettings stereotypeSettings = null;
            IEnumerable<TextSnippet> itemsTextSnippets = new List<TextSnippet>();
            IEnumerable<AvailableDocumentTemplateForStereotype> itemsDocumentTemplate = new List<AvailableDocumentTemplateForStereotype>();
            IEnumerable<AvailableHierarchicalQueryForStereotype> itemsHierarchicalQuery = new List<AvailableHierarchicalQueryForStereotype>();
            object descriptionTemplate = parentEntity;
            // The context is the project or organization the session works in; its id and the
            // user's dialog settings are set whether or not a stereotype exists yet.
            var context = session.GetContext();
            resultViewData.ContextEntityId = EntityService.GetEntityId(session, context);
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, session.GetDatabaseUser(), resultViewData.GetType());
            // Reset to null, so the new-entity branch below initialises an empty description
            // template view and does not build one from the parent.
            descriptionTemplate = null;
            if (sourceEntity != null)
            {
                // Pattern, increment and seed are copied only when settings exist for this
                // context; otherwise the view keeps its defaults.
                var uniqueIdSettings = sourceEntity.GetUniqueIdSettings(session, context);
                if (uniqueIdSettings != null)
                {
                    resultViewData.IdentifierPattern = uniqueIdSettings.IdentifierPattern;
                    resultViewData.IdentityIncrement = uniqueIdSettings.IdentityIncrement;
                    resultViewData.IdentitySeed = uniqueIdSettings.IdentitySeed;
                }
                // Only the id and context kind of the super stereotype are exposed, not a nested
                // view of it.
                if (sourceEntity.SuperStereotype != null)
                {
                    resultViewData.SuperStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SuperStereotype);
                    resultViewData.SuperStereoTypeContextKind = sourceEntity.SuperStereotype.ContextKind;
                }
                resultViewData.TypeHasIdentifier = SystemStereoTypeViewDataService.ArtefactHasIdentifierField(sourceEntity);
                SetArtifactViewDataProperties(session, resultViewData, sourceEntity);
                // Each of these lists is scoped to the current context, so the same stereotype can
                // show different property types, snippets, queries, templates and aggregations per
                // project or organization.
                itemsPropTypes = sourceEntity.GetContextPropertyTypes(context);
                itemsTextSnippets = sourceEntity.GetContextTextSnippets(context);
                itemsHierarchicalQuery = sourceEntity.GetAvailableHierarchicalQueriesForStereotype(context);
                itemsDocumentTemplate = sourceEntity.GetAvailableDocumentTemplatesForStereotype(context);
                itemsParentStereoTypeAggregation = sourceEntity.GetAvailableArtifactParentAggregations(context);
                resultViewData.IsGlobal = sourceEntity.IsGlobal();
                stereotypeSettings = sourceEntity.GetStereoTypeSettings(context);
                var objectifType = sourceEntity.GetObjectifType();
                resultViewData.IsActivity = objectifType == typeof(Activity).FullName;
                // Custom colours are offered only for object types listed in the helper's
                // dictionary; the matched value is the entity name the helper needs to pick a
                // preselected colour.
                if (!string.IsNullOrEmpty(objectifType)
                    && StereoTypeCustomColorHelper.StereoTypesWithCustomColor.TryGetValue(objectifType, out var stereoTypeEntityName))
                {
                    resultViewData.IsStereoTypeCustomColorEnabled = true;
                    // A preselected colour is computed only when the context's settings carry no
                    // colour of their own. If the settings already have a colour,
                    // PreSelectedStereotypeCustomColor stays unset.
                    if (stereotypeSettings?.Color == null)
                    {
                        resultViewData.PreSelectedStereotypeCustomColor = StereoTypeCustomColorHelper.GetPreSelectedStereoTypeCustomColor(sourceEntity, context, stereoTypeEntityName);
                    }
                }
                resultViewData.HierarchicalSuperStereotypeId = sourceEntity.HierarchicalSuperStereotypeId;
            }
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Grandchild counts are fetched only for a top-level request (depth 1) and are
                // passed to the static properties and description template. At other depths counts
                // stays null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.BuildIn = sourceEntity.BuildIn;
                resultViewData.Visible = sourceEntity.Visible;
                resultViewData.Rationale = sourceEntity.Rationale;
                resultViewData.ContextKind = sourceEntity.ContextKind;
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Abstract = sourceEntity.Abstract;
                resultViewData.Ordered = sourceEntity.Ordered;
                resultViewData.CalculatedPropertiesForAllInstancesActivated = sourceEntity.CalculatedPropertiesForAllInstancesActivated;
                // GetItems applies the filter to the static property entities before the factory
                // converts them at the full depth.
                var staticPropertyViewDatas = GetItems(session, sourceEntity.StaticProperties, nameof(IStereoType.StaticProperties), filter).ToList();
                resultViewData.StaticProperties = ViewDataServiceFactory.QueryViewDataCollection<StereoTypeStaticPropertyViewData>(session, staticPropertyViewDatas, depth, filter, counts);

                if (sourceEntity.DescriptionTemplate != null)
                {
                    // The description template is a single nested object, so it uses childDepth
                    // rather than depth.
                    resultViewData.DescriptionTemplate = ViewDataServiceFactory.QueryViewData<DescriptionTemplateViewData>(session, sourceEntity.DescriptionTemplate, childDepth, filter, counts);
                }

                // When both parents are set, the organization wins as owner; the project is used
                // only when there is no organization.
                if (sourceEntity.ParentAsOrganization != null)
                {
                    var viewdata = resultViewData;
                    viewdata.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                }
                else if (sourceEntity.ParentAsProject != null)
                {
                    var viewdata = resultViewData;
                    viewdata.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
                }
            }
            else
            {
                // New stereotype: the owner id comes from the entity it is being created under, if
                // one was given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.DescriptionTemplate = ViewDataServiceFactory.InitViewData<DescriptionTemplateViewData>(session, descriptionTemplate, childDepth, filter);
            }

            // Collections are converted at depth and single objects at childDepth. For a new
            // stereotype every collection here is the empty list set up at the top.
            resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<StereoTypePropertyTypeViewData>(session, itemsPropTypes, depth, filter);
            resultViewData.ParentStereoTypeAggregations = ViewDataServiceFactory.QueryViewDataCollection<StereoTypeAggregationViewData>(session, itemsParentStereoTypeAggregation, depth, filter);
            // Stereotype settings exist per context and may be absent; the view property is then
            // left unset.
            if (stereotypeSettings != null)
            {
                resultViewData.StereotypeSettings = ViewDataServiceFactory.QueryViewData<StereotypeSettingsViewData>(session, stereotypeSettings, childDepth, filter);
            }
            resultViewData.TextSnippets = ViewDataServiceFactory.QueryViewDataCollection<StereoTypeTextSnippetViewData>(session, itemsTextSnippets, depth, filter);
            resultViewData.AvailableDocumentTemplates = ViewDataServiceFactory.QueryViewDataCollection<DocumentTemplateForStereotypeViewData>(session, itemsDocumentTemplate, depth, filter);
            resultViewData.AvailableHierarchicalQueries = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryForStereotypeViewData>(session, itemsHierarchicalQuery, depth, filter);
        }

        /// <summary>
        /// Writes the edited view data back into the stereotype. The order matters: validation runs
        /// before any change, the entity is saved early when new so that it has an id for owned
        /// objects, and static properties are saved last, after the stereotype itself.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, StereoTypeDetailViewData sourceViewData)
        {
            // All three checks throw before any entity is touched, so a rejected save leaves the
            // stereotype unchanged.
            CheckDuplicateStereoTypes(session, sourceViewData);
            CheckDuplicatePropertyTypes(sourceViewData);
            CheckDuplicateStaticProperties(sourceViewData);

            // Null values for these two fields are replaced by empty strings; existing non-null
            // values are kept.
            if (targetEntity.InStepType == null)
            {
                targetEntity.InStepType = string.Empty;
            }

            if (targetEntity.ObjectiFType == null)
            {
                targetEntity.ObjectiFType = string.Empty;
            }

            // A description template the user cleared is removed here; the reference itself is
            // nulled further down.
            if (sourceViewData.DescriptionTemplate == null && targetEntity.DescriptionTemplate != null)
            {
                targetEntity.DescriptionTemplate.Remove();
            }

            // The context kind comes from the entity's parent and overrides whatever the view
            // sent. With no project or organization parent, Product is used.
            if (targetEntity.ParentAsProject != null)
            {
                sourceViewData.ContextKind = StereoTypeContextKind.Project;
            }
            else if (targetEntity.ParentAsOrganization != null)
            {
                sourceViewData.ContextKind = StereoTypeContextKind.Organization;
            }
            else
            {
                sourceViewData.ContextKind = StereoTypeContextKind.Product;
            }

            // A new stereotype is saved with its name first so that it has an identity before
            // unique-id settings and owned objects refer to it.
            if (targetEntity.IsEntityTransient)
            {
                targetEntity.Name = sourceViewData.Name;
                session.Save(targetEntity);
            }

            // Runs after the possible first save because the new settings and id objects point
            // back at the stereotype.
            UpdateUniqueIdSettings(session, targetEntity, sourceViewData);

            // The super stereotype is only assigned when none is set yet; an existing one is never
            // replaced or cleared here.
            if (targetEntity.SuperStereotype == null && sourceViewData.SuperStereoTypeId != null)
            {
                targetEntity.SuperStereotype = EntityService.QueryEntity<IStereoType>(session, sourceViewData.SuperStereoTypeId);
            }

            UpdateArtifactRelationship(session, targetEntity, sourceViewData);

            // Must run while the removed property types are still attached, so that the
            // properties, view attributes and profile entries that reference them can be found and
            // deleted.
            DeleteReferencingProperties(session, targetEntity, sourceViewData);

            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            // Three cases follow: the view has no settings (delete any in this context), new
            // settings without an Id (insert), or existing settings (update, relink or delete).
            if (sourceViewData.StereotypeSettings == null)
            {
                var context = session.GetContextOrDefault();
                var stereotypeSettingsEntity = targetEntity.GetStereoTypeSettings(context);
                if (stereotypeSettingsEntity != null)
                {
                    targetEntity.RemoveItemFromStereotypeSettings(stereotypeSettingsEntity);
                    session.Delete(stereotypeSettingsEntity);
                }
            }
            else if (string.IsNullOrEmpty(sourceViewData.StereotypeSettings.Id))
            {
                // New settings need an owner id; a still-transient stereotype is saved first so it
                // can supply one.
                if (sourceViewData.StereotypeSettings.OwnerEntityId == null)
                {
                    if (targetEntity.IsEntityTransient)
                    {
                        session.Save(targetEntity);
                    }

                    sourceViewData.StereotypeSettings.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                }

                // New settings are inserted only if they carry something: a custom colour or at
                // least one description template. Empty new settings are dropped.
                if ((sourceViewData.StereotypeSettings.CustomColor != null) || (sourceViewData.StereotypeSettings.DescriptionTemplates != null && sourceViewData.StereotypeSettings.DescriptionTemplates.Items.Any()))
                {
                    var stereotypeSettingsId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StereotypeSettings);
                    targetEntity.AddItemToStereotypeSettings(EntityService.QueryEntity<StereotypeSettings>(session, stereotypeSettingsId));
                }
            }
            else
            {
                var context = session.GetContextOrDefault();

                // Existing settings emptied of both colour and description templates are deleted
                // rather than kept as an empty record.
                if ((sourceViewData.StereotypeSettings.CustomColor == null) && (!(sourceViewData.StereotypeSettings.DescriptionTemplates != null && sourceViewData.StereotypeSettings.DescriptionTemplates.Items.Any())))
                {
                    var stereotypeSettingsEntity = targetEntity.GetStereoTypeSettings(context);
                    if (stereotypeSettingsEntity != null)
                    {
                        targetEntity.RemoveItemFromStereotypeSettings(stereotypeSettingsEntity);
                        session.Delete(stereotypeSettingsEntity);
                    }
                }
                else
                {
                    var actualStereotypeSettingsEntity = targetEntity.GetStereoTypeSettings(context);
                    // The stereotype is relinked when it has no settings in this context or points
                    // to a different settings entity than the one the view edited.
                    if ((actualStereotypeSettingsEntity == null) || sourceViewData.StereotypeSettings.EntityId != EntityService.GetEntityId(session, actualStereotypeSettingsEntity))
                    {
                        targetEntity.AddItemToStereotypeSettings(EntityService.QueryEntity<StereotypeSettings>(session, sourceViewData.StereotypeSettings.EntityId));
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StereotypeSettings);
                }
            }

            targetEntity.Name = sourceViewData.Name;
            targetEntity.BuildIn = sourceViewData.BuildIn;
            targetEntity.Visible = sourceViewData.Visible;
            targetEntity.Rationale = sourceViewData.Rationale;
            targetEntity.ContextKind = sourceViewData.ContextKind;
            targetEntity.Icon = sourceViewData.Icon;
            targetEntity.Abstract = sourceViewData.Abstract;
            targetEntity.Ordered = sourceViewData.Ordered;
            targetEntity.CalculatedPropertiesForAllInstancesActivated = sourceViewData.CalculatedPropertiesForAllInstancesActivated;

            // Same three cases as for settings: cleared, new (transient) or existing.
            if (sourceViewData.DescriptionTemplate == null)
            {
                targetEntity.DescriptionTemplate = null;
            }
            else if (sourceViewData.DescriptionTemplate.IsTransient)
            {
                // A new template without an owner takes the stereotype as owner, saving the
                // stereotype first if it is still transient.
                if (sourceViewData.DescriptionTemplate.OwnerEntityId == null)
                {
                    if (targetEntity.IsEntityTransient)
                    {
                        session.Save(targetEntity);
                    }

                    sourceViewData.DescriptionTemplate.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                }
                var descriptionTemplateId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.DescriptionTemplate);
                targetEntity.DescriptionTemplate = EntityService.QueryEntity<DescriptionTemplate>(session, descriptionTemplateId);
            }
            else
            {
                // The reference is switched only when it is missing or points to another template;
                // the view's edits are applied in either case.
                if (targetEntity.DescriptionTemplate == null || sourceViewData.DescriptionTemplate.EntityId != EntityService.GetEntityId(session, targetEntity.DescriptionTemplate))
                {
                    targetEntity.DescriptionTemplate = EntityService.QueryEntity<DescriptionTemplate>(session, sourceViewData.DescriptionTemplate.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.DescriptionTemplate);
            }

            // Saved before the static properties because SaveOwnedEntityList attaches them to this
            // entity.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.StaticProperties, sourceViewData.StaticProperties);
        }

        /// <summary>
        /// Reconciles the context-scoped lists against the view. The context may be null here;
        /// UpdateAvailableDocumentTemplates then throws ArgumentNullException.
        /// </summary>
        protected override void AfterCopyToEntity(RiaSession session, IStereoType targetEntity, StereoTypeDetailViewData sourceViewData)
        {
            var context = session.GetContextOrDefault();
            // Each call syncs the persisted list of this context with the matching view
            // collection.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetContextTextSnippets(context), sourceViewData.TextSnippets);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetContextPropertyTypes(context), sourceViewData.PropertyTypes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetAvailableArtifactParentAggregations(context), sourceViewData.ParentStereoTypeAggregations);

            // Document templates and hierarchical queries are reconciled by hand, as each item
            // links to a context configuration and to a referenced template or query.
            UpdateAvailableDocumentTemplates(session, targetEntity, sourceViewData, context);
            UpdateAvailableHierarchicalQueries(session, targetEntity, sourceViewData, context);
        }

        /// <summary>
        /// Creates a new stereotype under an organization or project. A wrapper parent is unwrapped
        /// and handled again; any other parent type yields null.
        /// </summary>
        protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
        {
            IStereoType result = null;
            if (parentEntity is Organization organization)
            {
                result = new IStereoType
                {
                    ParentAsOrganization = organization
                };
            }
            else if (parentEntity is Project project)
            {
                result = new IStereoType
                {
                    ParentAsProject = project
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion on the wrapped instance, so a wrapper around an organization or
                // project produces the same result as the plain entity.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Creates, updates or removes the unique-id settings and counter of this stereotype for
        /// the current context. Without a context nothing is changed.
        /// </summary>
        private void UpdateUniqueIdSettings(RiaSession session, IStereoType stereoType, StereoTypeDetailViewData stereoTypeDetailViewData)
        {
            var context = session.GetContextOrDefault();
            if (context == null) return;

            // A project context takes priority; the organization cast is tried only when the
            // context is not a project.
            var itsAProject = context as Project;
            var org = itsAProject == null ? context as Organization : null;

            var uis = stereoType.GetUniqueIdSettings(session, context);
            var uid = stereoType.GetUniqueId(session, context);

            // A blank or whitespace pattern turns identifiers off: both the settings and the
            // counter for this context are removed.
            if (string.IsNullOrWhiteSpace(stereoTypeDetailViewData.IdentifierPattern))
            {
                if (uis != null)
                {
                    uis.Remove();
                }

                if (uid != null)
                {
                    uid.Remove();
                }

                return;
            }

            var pat = stereoTypeDetailViewData.IdentifierPattern;
            // Missing values default to increment 1 and seed 0.
            var inc = stereoTypeDetailViewData.IdentityIncrement.GetValueOrDefault(1);
            var seed = stereoTypeDetailViewData.IdentitySeed.GetValueOrDefault(0);

            // New settings are tied to the context's project or organization and to this
            // stereotype.
            if (uis == null)
            {
                uis = new UniqueIdSettings();

                if (itsAProject != null)
                {
                    uis.ParentAsProject = itsAProject;
                }
                else if (org != null)
                {
                    uis.ParentAsOrganization = org;
                }

                uis.StereoType = stereoType;
            }

            if (uid == null)
            {
                // Example: seed 100 and increment 10 store 90, so adding one increment to the
                // stored value gives exactly the seed.
                uid = new UniqueId
                {
                    // uses negative “calculate-until-first-access-result” approach 
                    IdentityValue = seed - inc
                };

                if (itsAProject != null)
                {
                    uid.ParentAsProject = itsAProject;
                }
                else if (org != null)
                {
                    uid.ParentAsOrganization = org;
                }

                uid.StereoType = stereoType;
                // The counter is saved only when created; an existing counter keeps its current
                // value even if seed or increment change.
                session.SaveOrUpdate(uid);
            }

            // Pattern, increment and seed are written on every save, for new and existing settings
            // alike.
            uis.IdentifierPattern = pat;
            uis.IdentityIncrement = inc;
            uis.IdentitySeed = seed;

            session.SaveOrUpdate(uis);
        }

        /// <summary>
        /// For each property type of the current context that is no longer in the view, deletes
        /// every property value, customized view attribute and profile property type that
        /// references it. Null arguments make this a no-op.
        /// </summary>
        private void DeleteReferencingProperties(RiaSession session, IStereoType stereotype, StereoTypeDetailViewData stereotypeView)
        {
            if (stereotype == null || stereotypeView == null)
                return;

            foreach (var propertyType in stereotype.GetContextPropertyTypes(session.GetContext()))
            {
                var propertyTypeEntityId = EntityService.GetEntityId(session, propertyType);
                // Matching ignores the version part of the id, so an edited property type still
                // counts as kept; view items without an EntityId never match.
                if (!stereotypeView.PropertyTypes.Items.Any(cur => cur.EntityId != null && cur.EntityId.EqualsIgnoreVersion(propertyTypeEntityId)))
                {
                    // Three separate criteria queries, one per referencing entity type, each
                    // filtered on the property type itself.
                    foreach (var item in session.GetNHibernateSession().CreateCriteria<IProperty>().Add(Restrictions.Eq("PropertyType", propertyType)).List<IProperty>())
                    {
                        session.Delete(item);
                    }
                    foreach (var customizedAttribute in session.GetNHibernateSession().CreateCriteria<CustomizedViewAttribute>().Add(Restrictions.Eq("StereoTypePropertyType", propertyType)).List<CustomizedViewAttribute>())
                    {
                        session.Delete(customizedAttribute);
                    }
                    foreach (var profilePropertyType in session.GetNHibernateSession().CreateCriteria<ProfilePropertyType>().Add(Restrictions.Eq("PropertyType", propertyType)).List<ProfilePropertyType>())
                    {
                        session.Delete(profilePropertyType);
                    }
                }
            }
        }

        /// <summary>
        /// Relationship ends are kept only for artifact relationship stereotypes; for every other
        /// type both ends are cleared.
        /// </summary>
        private void UpdateArtifactRelationship(RiaSession session, IStereoType targetEntity, StereoTypeDetailViewData sourceViewData)
        {
            if (targetEntity.GetObjectifType() != typeof(ArtifactRelationship).FullName)
            {
                targetEntity.RshipSourceStereoType = null;
                targetEntity.RshipTargetStereotype = null;
                return;
            }

            // A missing id clears the end rather than keeping the previous value.
            targetEntity.RshipSourceStereoType = sourceViewData.RshipSourceStereoTypeId != null ? EntityService.QueryEntity<IStereoType>(session, sourceViewData.RshipSourceStereoTypeId) : null;
            targetEntity.RshipTargetStereotype = sourceViewData.RshipTargetStereoTypeId != null ? EntityService.QueryEntity<IStereoType>(session, sourceViewData.RshipTargetStereoTypeId) : null;
        }

        /// <summary>
        /// Sets the artifact flags, the relationship end ids and names, and, for artifact or
        /// relationship stereotypes, whether any element already uses the stereotype.
        /// </summary>
        private static void SetArtifactViewDataProperties(RiaSession session, StereoTypeDetailViewData resultViewData, IStereoType sourceEntity)
        {
            if (sourceEntity is null)
            {
                return;
            }

            var objectifType = sourceEntity.GetObjectifType();
            // Both flags come from comparing the object type string with the full name of the
            // class.
            resultViewData.IsArtifact = objectifType == typeof(Artifact).FullName;
            resultViewData.IsArtifactRelationship = objectifType == typeof(ArtifactRelationship).FullName;
            if (sourceEntity.RshipSourceStereoType != null)
            {
                resultViewData.RshipSourceStereoTypeId = EntityService.GetEntityId(session, sourceEntity.RshipSourceStereoType);
                resultViewData.RshipSourceStereoTypeName = sourceEntity.RshipSourceStereoType.Name;
            }

            if (sourceEntity.RshipTargetStereotype != null)
            {
                resultViewData.RshipTargetStereoTypeId = EntityService.GetEntityId(session, sourceEntity.RshipTargetStereotype);
                resultViewData.RshipTargetStereoTypeName = sourceEntity.RshipTargetStereotype.Name;
            }

            // The usage query below runs only for artifact or relationship stereotypes; for others
            // IsStereotypeUsed stays unset.
            if (!resultViewData.IsArtifactRelationship && !resultViewData.IsArtifact)
            {
                return;
            }

            // The stereotype id is bound as a query parameter rather than placed in the SQL text.
            var queryString = @"SELECT COUNT(1) FROM IElement WHERE StereoTypeID = :stereoTypeId;";
            var resultSet = session.GetNHibernateSession().CreateSQLQuery(queryString).SetParameter("stereoTypeId", sourceEntity.Id).List<object>();
            // The stereotype counts as used only when the query returns one row and that count is
            // above zero.
            resultViewData.IsStereotypeUsed = resultSet.Count() == 1 && (int) resultSet.First() > 0;
        }

        /// <summary>
        /// Throws when another stereotype in the context project or organization has the same name,
        /// ignoring case. Example: an existing "Risk" blocks saving "risk" unless it is the
        /// stereotype being edited.
        /// </summary>
        private static void CheckDuplicateStereoTypes(RiaSession session, StereoTypeDetailViewData sourceViewData)
        {
            IEnumerable<IStereoType> sibingStereotypes = null;
            // Siblings are looked up in the project when the context is one, otherwise in the
            // organization.
            var contextProjectOrOrganization = session.GetContextOrDefault();
            var project = contextProjectOrOrganization as Project;
            if (project != null)
            {
                sibingStereotypes = project.GetAllStereoTypesOfProject(session);
            }
            else
            {
                var organization = contextProjectOrOrganization as Organization;
                if (organization != null)
                {
                    sibingStereotypes = organization.GetAllStereoTypesOfOrganization(session);
                }
            }

            foreach (var sibingStereotype in sibingStereotypes)
            {
                if (sibingStereotype == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(sibingStereotype.Name))
                {
                    continue;
                }

                // The comparison lowercases both names, so "Req" and "REQ" count as equal.
                if (!sibingStereotype.Name.ToLower().Equals(sourceViewData.Name.ToLower()))
                {
                    continue;
                }

                var etext = $"_MESSAGE_|Workspace_StereotypeDetailViewDataService_Exceptions_StereotypeWithSameName|{sourceViewData.Name}";
                // A sibling whose id string equals the view's Id is the stereotype itself and is
                // skipped; a new stereotype has no Id, so any same-named sibling throws.
                if (!string.IsNullOrEmpty(sourceViewData.Id))
                {
                    if (sibingStereotype.Id.ToString()
                        .Equals(sourceViewData.Id))
                    {
                        continue;
                    }
                }

                throw new Exception(etext);
            }
        }

        /// <summary>
        /// Throws when two property types share a name but have different entity ids, or are two
        /// distinct new items without an entity id.
        /// </summary>
        private static void CheckDuplicatePropertyTypes(StereoTypeDetailViewData sourceViewData)
        {
            foreach (var ptlhs in sourceViewData.PropertyTypes.Items)
            {
                // Names are compared case-sensitively. Example: items A (id 5, "Owner") and B (no
                // id, "Owner") throw when A is checked, since 5 differs from null; two items with
                // the same id and name pass.
                if (sourceViewData.PropertyTypes.Items.Any(ptrhs => !ReferenceEquals(ptlhs, ptrhs) && (ptlhs.EntityId == null || ptlhs.EntityId != ptrhs.EntityId) && ptlhs.Name == ptrhs.Name))
                {
                    throw new Exception($"_MESSAGE_|Workspace_StereotypeDetailViewDataService_Exceptions_PropertyTypesWithSameName|{sourceViewData.Name}|{ptlhs.Name}");
                }
            }
        }

        private static void CheckDuplicateStaticProperties(StereoTypeDetailViewData sourceViewData)
        {
            foreach (var ptlhs in sourceViewData.StaticProperties.Items)
            {
                // Same rule as for property types: same name with a differing or missing entity id
                // throws, using this list's own message key.
                if (sourceViewData.StaticProperties.Items.Any(ptrhs => !ReferenceEquals(ptlhs, ptrhs) && (ptlhs.EntityId == null || ptlhs.EntityId != ptrhs.EntityId) && ptlhs.Name == ptrhs.Name))
                {
                    throw new Exception($"_MESSAGE_|Workspace_StereotypeDetailViewDataService_Exceptions_StaticPropertiesWithSameName|{sourceViewData.Name}|{ptlhs.Name}");
                }
            }
        }

        /// <summary>
        /// Deletes a stereotype through the base class and, for IStereoType entities, logs a
        /// warning naming the stereotype and user once the transaction commits.
        /// </summary>
        protected override void DeleteEntity(RiaSession session, object entity)
        {
            var stereoType = entity as IStereoType;
            if (stereoType != null)
            {
                // Name and user are copied into locals now, so the callback does not read the
                // deleted entity after commit.
                var stereoTypeName = stereoType.Name;
                var dbUser = session.GetDatabaseUser();
                var userName = dbUser != null ? dbUser.FullName : string.Empty;
                // The warning is written only if the transaction commits; a rollback logs nothing.
                session.AfterTransactionCommitEvent += (sender, e) =>
                    _logger.WarnFormat(@"Delete IStereoType '{0}' by user '{1}'", stereoTypeName, userName);
            }

            base.DeleteEntity(session, entity);
        }

        /// <summary>
        /// Syncs the document templates available for this stereotype in the context's
        /// configuration. View items without an EntityId are new; the rest must match persisted
        /// items.
        /// </summary>
        private void UpdateAvailableDocumentTemplates(RiaSession session, IStereoType targetEntity, StereoTypeDetailViewData sourceViewData, IElement contextProjectOrOrganization)
        {
            if (contextProjectOrOrganization == null)
            {
                throw new ArgumentNullException(nameof(contextProjectOrOrganization));
            }

            // The configuration is created if the context has none, so the new items below always
            // have one to attach to.
            var configuration = contextProjectOrOrganization.GetOrCreateContextElementConfiguration(session);
            if (configuration == null)
            {
                throw new ArgumentException(@"Configuration is not defined.", nameof(configuration));
            }

            // Availables
            var persistentDocumentTemplates = targetEntity.GetAvailableDocumentTemplatesForStereotype(configuration);

            // New Items
            var viewDataNewDocumentTemplates = sourceViewData.AvailableDocumentTemplates.Items.Where(x => x.EntityId == null)
                .ToList();

            // Existing items
            var viewDataPersistentDocumentTemplates = sourceViewData.AvailableDocumentTemplates.Items.Except(viewDataNewDocumentTemplates)
                .ToList();

            // Handle existing
            HandleExistingDocumentTemplates(session, targetEntity, persistentDocumentTemplates, viewDataPersistentDocumentTemplates);

            // Handle new
            HandleNewDocumentTemplates(session, targetEntity, configuration, viewDataNewDocumentTemplates);
        }

        /// <summary>
        /// Same reconciliation as for document templates, applied to the hierarchical queries
        /// available for this stereotype in the context configuration.
        /// </summary>
        private void UpdateAvailableHierarchicalQueries(RiaSession session, IStereoType targetEntity, StereoTypeDetailViewData sourceViewData, IElement contextProjectOrOrganization)
        {
            if (contextProjectOrOrganization == null)
            {
                throw new ArgumentNullException(nameof(contextProjectOrOrganization));
            }

            var configuration = contextProjectOrOrganization.GetOrCreateContextElementConfiguration(session);
            if (configuration == null)
            {
                throw new ArgumentException(@"Configuration is not defined.", nameof(configuration));
            }

            // Availables
            var persistentHierarchicalQueries = targetEntity.GetAvailableHierarchicalQueriesForStereotype(configuration);

            // New Items
            var viewDataNewHierarchicalQueries = sourceViewData.AvailableHierarchicalQueries.Items.Where(x => x.EntityId == null)
                .ToList();

            // Existing items
            var viewDataPersistentHierarchicalQueries = sourceViewData.AvailableHierarchicalQueries.Items.Except(viewDataNewHierarchicalQueries).ToList();

            // Handle existing
            HandleExistingHierarchicalQueries(session, targetEntity, persistentHierarchicalQueries, viewDataPersistentHierarchicalQueries);

            // Handle new
            HandleNewHierarchicalQueries(session, targetEntity, configuration, viewDataNewHierarchicalQueries);
        }

        /// <summary>
        /// Deletes persisted items missing from the view and updates those present. A view item
        /// with no persisted match means the list changed elsewhere and raises a version conflict.
        /// </summary>
        private void HandleExistingHierarchicalQueries(RiaSession session, IStereoType targetEntity, IList<AvailableHierarchicalQueryForStereotype> persistentHierarchicalQueries, List<HierarchicalQueryForStereotypeViewData> viewDataPersistentHierarchicalQueries)
        {
            // Matched items
            var matchedItems = new Dictionary<AvailableHierarchicalQueryForStereotype, HierarchicalQueryForStereotypeViewData>();

            // Keyed by the entity id string; two view items with the same id make ToDictionary
            // throw.
            var persistenHierarchicalQueriesDictionary = viewDataPersistentHierarchicalQueries.ToDictionary(vd => vd.EntityId.Id, vd => vd);

            // Loops over a copy because unmatched items are removed from the persisted list inside
            // the loop.
            foreach (var persistentHierarchicalQuery in persistentHierarchicalQueries.ToList())
            {
                HierarchicalQueryForStereotypeViewData viewData;
                if (persistenHierarchicalQueriesDictionary.TryGetValue(persistentHierarchicalQuery.Id.ToString(), out viewData))
                {
                    matchedItems.Add(persistentHierarchicalQuery, viewData);
                    viewDataPersistentHierarchicalQueries.Remove(viewData);
                }
                else
                {
                    persistentHierarchicalQueries.Remove(persistentHierarchicalQuery);
                    session.Delete(persistentHierarchicalQuery);
                }
            }

            // Matched view items were removed from the list above, so anything left refers to an
            // item no longer stored.
            if (viewDataPersistentHierarchicalQueries.Count > 0)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // A referenced hierarchical query that no longer exists raises an entity-deleted
            // conflict.
            foreach (var matchedDocuments in matchedItems)
            {
                var hierachicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, matchedDocuments.Value.HierarchicalQueryId);
                if (hierachicalQuery == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                matchedDocuments.Key.HierarchicalQuery = hierachicalQuery;
                matchedDocuments.Key.CommandContextMenuGroupName = matchedDocuments.Value.CommandContextMenuGroupName;
                matchedDocuments.Key.CommandIcon = matchedDocuments.Value.CommandIcon;
                matchedDocuments.Key.CommandContextMenuWeight = matchedDocuments.Value.CommandContextMenuWeight;
                matchedDocuments.Key.CommandLocalizations = matchedDocuments.Value.CommandLocalizations;
                session.SaveOrUpdate(matchedDocuments.Key);
            }
        }

        /// <summary>
        /// Creates an availability entry for each new view item, linking the stereotype, the
        /// context configuration and the chosen query.
        /// </summary>
        private void HandleNewHierarchicalQueries(RiaSession session, IStereoType targetEntity, ContextElementConfiguration contextElementConfiguration, List<HierarchicalQueryForStereotypeViewData> viewDataNewHierarchicalQueries)
        {
            foreach (var viewDataNewHierarchicalQuery in viewDataNewHierarchicalQueries)
            {
                // A query that was deleted in the meantime stops the save with an entity-deleted
                // conflict.
                var hierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, viewDataNewHierarchicalQuery.HierarchicalQueryId);
                if (hierarchicalQuery == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                var availableHierarchicalQuery = new AvailableHierarchicalQueryForStereotype
                {
                    ContextElementConfiguration = contextElementConfiguration,
                    StereoType = targetEntity,
                    HierarchicalQuery = hierarchicalQuery,
                    CommandContextMenuGroupName = viewDataNewHierarchicalQuery.CommandContextMenuGroupName,
                    CommandIcon = viewDataNewHierarchicalQuery.CommandIcon,
                    CommandContextMenuWeight = viewDataNewHierarchicalQuery.CommandContextMenuWeight,
                    CommandLocalizations = viewDataNewHierarchicalQuery.CommandLocalizations
                };
                session.SaveOrUpdate(availableHierarchicalQuery);
            }
        }

        /// <summary>
        /// Same matching as for hierarchical queries: persisted items absent from the view are
        /// deleted, matched ones updated, and unmatched view items raise a version conflict.
        /// </summary>
        private void HandleExistingDocumentTemplates(RiaSession session, IStereoType targetEntity, IList<AvailableDocumentTemplateForStereotype> persistentDocumentTemplates, List<DocumentTemplateForStereotypeViewData> viewDataPersistentDocumentTemplates)
        {
            // Matched items
            var matchedItems = new Dictionary<AvailableDocumentTemplateForStereotype, DocumentTemplateForStereotypeViewData>();

            // The view items' entity id strings are matched against each persisted item's
            // Id.ToString().
            var persistenDocumentsDictionary = viewDataPersistentDocumentTemplates.ToDictionary(vd => vd.EntityId.Id, vd => vd);

            // Iterates over a copy because items are removed from persistentDocumentTemplates
            // during the loop.
            foreach (var persistentDocumentTemplate in persistentDocumentTemplates.ToList())
            {
                DocumentTemplateForStereotypeViewData viewData;
                if (persistenDocumentsDictionary.TryGetValue(persistentDocumentTemplate.Id.ToString(), out viewData))
                {
                    matchedItems.Add(persistentDocumentTemplate, viewData);
                    viewDataPersistentDocumentTemplates.Remove(viewData);
                }
                else
                {
                    persistentDocumentTemplates.Remove(persistentDocumentTemplate);
                    session.Delete(persistentDocumentTemplate);
                }
            }

            // Leftover view items refer to templates no longer stored for this stereotype.
            if (viewDataPersistentDocumentTemplates.Count > 0)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Each matched entry gets its template, export format, command fields and target
            // directory from the view.
            foreach (var matchedDocuments in matchedItems)
            {
                var documentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, matchedDocuments.Value.DocumentTemplateId);
                if (documentTemplate == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }
                matchedDocuments.Key.DocumentTemplate = documentTemplate;
                matchedDocuments.Key.ExportFormat = matchedDocuments.Value.ExportFormatExtension;
                matchedDocuments.Key.CommandContextMenuGroupName = matchedDocuments.Value.CommandContextMenuGroupName;
                matchedDocuments.Key.CommandIcon = matchedDocuments.Value.CommandIcon;
                matchedDocuments.Key.CommandContextMenuWeight = matchedDocuments.Value.CommandContextMenuWeight;
                matchedDocuments.Key.CommandLocalizations = matchedDocuments.Value.CommandLocalizations;
                // A missing target directory id clears the target instead of keeping the old one.
                matchedDocuments.Key.TargetDirectoryProduct = matchedDocuments.Value.TargetDirectoryProductId != null ? EntityService.QueryEntity<DirectoryProduct>(session, matchedDocuments.Value.TargetDirectoryProductId) : null;
                session.SaveOrUpdate(matchedDocuments.Key);
            }
        }

        /// <summary>
        /// Creates an availability entry for each new document template, linking the stereotype,
        /// the context configuration and the chosen template.
        /// </summary>
        private void HandleNewDocumentTemplates(RiaSession session, IStereoType targetEntity, ContextElementConfiguration contextElementConfiguration, List<DocumentTemplateForStereotypeViewData> viewDataNewDocumentTemplates)
        {
            foreach (var viewDataNewDocumentTemplate in viewDataNewDocumentTemplates)
            {
                // A template that no longer exists stops the save with an entity-deleted conflict.
                var documentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, viewDataNewDocumentTemplate.DocumentTemplateId);
                if (documentTemplate == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                var availableDocumentTemplate = new AvailableDocumentTemplateForStereotype
                {
                    ContextElementConfiguration = contextElementConfiguration,
                    StereoType = targetEntity,
                    DocumentTemplate = documentTemplate,
                    TargetDirectoryProduct = viewDataNewDocumentTemplate.TargetDirectoryProductId != null ? EntityService.QueryEntity<DirectoryProduct>(session, viewDataNewDocumentTemplate.TargetDirectoryProductId) : null,
                    ExportFormat = viewDataNewDocumentTemplate.ExportFormatExtension,
                    CommandContextMenuGroupName = viewDataNewDocumentTemplate.CommandContextMenuGroupName,
                    CommandIcon = viewDataNewDocumentTemplate.CommandIcon,
                    CommandContextMenuWeight = viewDataNewDocumentTemplate.CommandContextMenuWeight,
                    CommandLocalizations = viewDataNewDocumentTemplate.CommandLocalizations
                };
                session.SaveOrUpdate(availableDocumentTemplate);
            }
        }
    }
}
