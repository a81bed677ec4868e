/*
 * Fills a cached view-data record for one stereotype, as seen from the session's current project
 * or organization context. It records the stereotype's ids, hierarchy, access kind, owner and
 * default create and edit forms. It also turns its form, hierarchical query, document template,
 * pattern and text snippet commands and its settings into nested view data through
 * ViewDataServiceFactory. Static helpers choose default forms depending on whether the stereotype
 * falls under the Artifact or ArtifactRelationship global stereotype. Another helper narrows forms
 * to those owned within the context; one helper overload applies the form defaults to every item
 * of an already built cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.CommandsCache;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    /// <summary>
    /// The CachedStereoTypeViewDataService creates CachedStereoTypeViewData instances from IStereoType entities.
    /// </summary>
	public class CachedStereoTypeViewDataService : EntityViewDataServiceBase<CachedStereoTypeViewData, IStereoType>
	{

		/// <summary>
		/// Works with a null sourceEntity: every command collection then stays empty, settings stay
		/// null and the owner id comes from parentEntity instead. ContextElementId is set in both
		/// cases.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			CachedStereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth,
			IEnumerable<Filter> filter)
		{
			// Settings are queried one level shallower than the collections and never below zero:
			// depth 2 gives 1, and depth 0 or 1 gives 0.
			int subLevelDepth = Math.Max(0, depth - 1);
			IEnumerable<Form> cachedFormCommands = new List<Form>();
			if (sourceEntity != null)
			{
				// The raw form list gathered here is narrowed to the context further down, once
				// the context is known.
				cachedFormCommands = GetItems(session,sourceEntity.Forms,"Forms",filter);
			}
			IEnumerable<TextSnippet> textSnippets = new List<TextSnippet>();
			StereotypeSettings stereotypeSettings = null;

            IEnumerable<AvailableHierarchicalQueryForStereotype> cachedHierarchicalQueryCommands = new List<AvailableHierarchicalQueryForStereotype>();
            IEnumerable<AvailableDocumentTemplateForStereotype> cachedDocumentTemplateCommands = new List<AvailableDocumentTemplateForStereotype>();
            IEnumerable<Pattern> cachedPatternCommands = new List<Pattern>();

		    // The context may be null; the access kind, default forms and form commands below each
		    // handle that case in their own way.
		    IElement contextProjectOrOrganization = session.GetContextOrDefault();
            resultViewData.ContextElementId = EntityService.GetEntityId(session, contextProjectOrOrganization);
            if (sourceEntity != null)
			{
                resultViewData.SuperStereoTypeId = sourceEntity.SuperStereotype == null ? null : EntityService.GetEntityId(session, sourceEntity.SuperStereotype);
                resultViewData.HierarchicalSuperStereotypeId = sourceEntity.HierarchicalSuperStereotypeId;
                resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
                InternallySetDefaultForm(session, resultViewData, sourceEntity, contextProjectOrOrganization);
                // Replaces the unfiltered forms with only those owned within the context project
                // or organization.
                cachedFormCommands = GetCachedFormCommands(session, cachedFormCommands, contextProjectOrOrganization);

                cachedHierarchicalQueryCommands = sourceEntity.GetAvailableHierarchicalQueriesForStereotype(contextProjectOrOrganization);
			    cachedDocumentTemplateCommands = sourceEntity.GetAvailableDocumentTemplatesForStereotype(contextProjectOrOrganization);
			    cachedPatternCommands = PatternCommandsService.GetAvailablePatternCommandsFromCache(sourceEntity, session, contextProjectOrOrganization);
			    textSnippets = sourceEntity.GetContextTextSnippets(contextProjectOrOrganization);

                if (contextProjectOrOrganization != null)
			    {
                    // When no access scope is configured, the default hierarchy access info
                    // applies; otherwise access is looked up by context id, current user id and
                    // the stereotype id as a string.
                    resultViewData.StereoTypeAccessKind = AccessScope.StereoTypeAccessScope == null ? StereoTypeAccessInfo.DefaultHierarchyAccessInfo : AccessScope.StereoTypeAccessScope.GetAccessKind(contextProjectOrOrganization.Id, session.SessionInfo.UserId, sourceEntity.Id.ToString());
                }
                else
                {
                    // Without a context there is nothing to check access against, so no access is
                    // granted.
                    resultViewData.StereoTypeAccessKind = AccessKind.None;
                }

                stereotypeSettings = sourceEntity.GetStereoTypeSettings(contextProjectOrOrganization);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are only fetched at depth 1, and they are passed only to the
				// form command collection.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.ObjectiFType = sourceEntity.ObjectiFType;
				resultViewData.StereoTypeIcon = sourceEntity.Icon;
				resultViewData.CachedFormCommands = ViewDataServiceFactory.QueryViewDataCollection<CachedFormCommandsViewData>(session,cachedFormCommands,depth,filter,grandChildCounts);
				// The organization parent takes precedence over the project parent; with neither,
				// OwnerEntityId is left unchanged.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId =
						EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			resultViewData.TextSnippets = ViewDataServiceFactory.QueryViewDataCollection<CachedStereoTypeTextSnippetViewData>(session,textSnippets,depth,filter);
			// StereotypeSettings is left unset rather than given an empty value when there is no
			// source entity or no settings.
			if (stereotypeSettings != null)
			{
				resultViewData.StereotypeSettings = ViewDataServiceFactory.QueryViewData<CachedStereotypeSettingsViewData>(session,stereotypeSettings,subLevelDepth,filter);
			}

            resultViewData.CachedHierarchicalQueryCommands = ViewDataServiceFactory.QueryViewDataCollection<CachedHierarchicalQueryCommandViewData>(session, cachedHierarchicalQueryCommands, depth, filter);
            resultViewData.CachedDocumentTemplateCommands = ViewDataServiceFactory.QueryViewDataCollection<CachedDocumentTemplateCommandViewData>(session, cachedDocumentTemplateCommands, depth, filter);
            resultViewData.CachedPatternCommands = ViewDataServiceFactory.QueryViewDataCollection<CachedPatternCommandData>(session, cachedPatternCommands, depth, filter);

			return;
		}

		private void InternallySetDefaultForm(RiaSession session, CachedStereoTypeViewData resultViewData, IStereoType sourceEntity, IElement contextProjectOrOrganization)
		{
			IList<string> artifactRootStereoTypeHids;
			if (session.TryGetExtendedSessionData("StereoTypeCacheArtifactRootStereoTypes",out artifactRootStereoTypeHids))
			{
				return ;
			}
			// Collects the hierarchical ids of the Artifact and ArtifactRelationship global
			// stereotypes; the list can hold zero, one or two entries.
			artifactRootStereoTypeHids = GetArtifactRootStereoTypeHids(session);
			// A prefix match counts the stereotype as the root itself or one of its descendants in
			// the hierarchy. With an empty root list, Any is false and the entity defaults are
			// used.
			if (artifactRootStereoTypeHids.Any(rootHid => sourceEntity.HierarchicalSuperStereotypeId.StartsWith(rootHid)))
			{
				SetDefaultFormsData(session,resultViewData,sourceEntity,contextProjectOrOrganization);
			}
			else
			{
				SetEntityDefaultFormsData(session,resultViewData,sourceEntity,contextProjectOrOrganization);
			}
		}

		/// <summary>
		/// Applies default forms to every stereotype already in a cache. Each item's entity is
		/// loaded by its EntityId, and the full form list is narrowed by the stereotype's
		/// ObjectifType restriction before the defaults are picked.
		/// </summary>
		[Obsolete("The method should be moved to the form component.")]
		internal static void SetDefaultFormsData(RiaSession session, ViewDataCollection<CachedStereoTypeViewData> stereoTypeCache, IList<Form> allAvailableForms)
		{
			IStereoType artifactStereoType = session.GetGlobalStereoTypeByType(typeof(Artifact)); 
			IStereoType artifactRelationshipStereoType = session.GetGlobalStereoTypeByType(typeof(ArtifactRelationship));
			foreach (var cachedStereoTypeViewData in stereoTypeCache.Items)
			{
				IStereoType sourceEntity = EntityService.QueryEntity<IStereoType>(session,cachedStereoTypeViewData.EntityId);
				// Uses the hierarchy check against both global stereotypes rather than the string
				// prefix test used for a single stereotype.
				bool isArtifactRootType = sourceEntity.IsStereotypeOrSubStereotypeOfByHierarchy(artifactStereoType) || sourceEntity.IsStereotypeOrSubStereotypeOfByHierarchy(artifactRelationshipStereoType);
				var availableForms = sourceEntity.GetAvailableFormsWithObjectifTypeRestriction(allAvailableForms);
				if (isArtifactRootType)
				{
					SetDefaultFormsData(session,cachedStereoTypeViewData,availableForms);
				}
				else
				{
					SetEntityDefaultFormsData(session, cachedStereoTypeViewData, availableForms);
				}
			}
		}

		[Obsolete("The method should be moved to the form component.")]
		internal static void SetDefaultFormsData(RiaSession session,  CachedStereoTypeViewData resultViewData, IStereoType sourceEntity, 
			IElement contextProjectOrOrganization)
		{
			// Without a context no forms can be looked up, so the view data keeps whatever default
			// form values it already had.
			if (contextProjectOrOrganization == null)
			{
				return ;
			}

			var availableForms = sourceEntity.GetAvailableForms(session, contextProjectOrOrganization);
			SetDefaultFormsData(session, resultViewData, availableForms);
		}

		[Obsolete("The method should be moved to the form component.")]
		internal static void SetDefaultFormsData(RiaSession session,  CachedStereoTypeViewData resultViewData, IEnumerable<Form> availableForms)
		{
			// Each default is written only when one is found, so a missing create form does not
			// clear an edit form set earlier, and the reverse.
			var defaultCreateForm = availableForms.GetDefaultFormForCreate(session);
			if (defaultCreateForm != null)
			{
				resultViewData.DefaultCreateFormEntityId = EntityService.GetEntityId(session, defaultCreateForm);
				resultViewData.DefaultCreateFormName = defaultCreateForm.Name;
			}

			var defaultEditForm = availableForms.GetDefaultFormForEdit(session);
			if (defaultEditForm != null)
			{
				resultViewData.DefaultEditFormEntityId = EntityService.GetEntityId(session, defaultEditForm);
				resultViewData.DefaultEditFormName = defaultEditForm.Name;
			}
		}

		[Obsolete("The method should be moved to the form component.")]
		internal static void SetEntityDefaultFormsData(RiaSession session,  CachedStereoTypeViewData resultViewData, IStereoType sourceEntity,
			IElement contextProjectOrOrganization)
		{
			// Same guard as the artifact variant: a null context leaves the default form fields
			// untouched.
			if (contextProjectOrOrganization == null)
			{
				return ;
			}

			var availableForms = sourceEntity.GetAvailableForms(session, contextProjectOrOrganization);
			SetEntityDefaultFormsData(session, resultViewData, availableForms);
		}
		
		[Obsolete("The method should be moved to the form component.")]
		internal static void SetEntityDefaultFormsData(RiaSession session,  CachedStereoTypeViewData resultViewData, IEnumerable<Form> availableForms)
		{
			// Picks the default create and edit forms from the given forms and copies their id and
			// name into the view data.
			var defaultCreateForm = availableForms.GetDefaultFormForCreate(session);
			if (defaultCreateForm != null)
			{
				resultViewData.DefaultCreateFormEntityId = EntityService.GetEntityId(session, defaultCreateForm);
				resultViewData.DefaultCreateFormName = defaultCreateForm.Name;
			}

			var defaultEditForm = availableForms.GetDefaultFormForEdit(session);
			if (defaultEditForm != null)
			{
				resultViewData.DefaultEditFormEntityId = EntityService.GetEntityId(session, defaultEditForm);
				resultViewData.DefaultEditFormName = defaultEditForm.Name;
			}
		}

		[Obsolete("The method should be moved to the form component.")]
		internal static IList<string> GetArtifactRootStereoTypeHids(RiaSession session)
		{
			IList<string> artifactRootStereoTypeHids = new List<string>();
			IStereoType artifactStereoType = session.GetGlobalStereoTypeByType(typeof (Artifact));
			IStereoType artifactRelationshipStereoType = session.GetGlobalStereoTypeByType(typeof (ArtifactRelationship));
			// A global stereotype that cannot be found is skipped, so callers get only the roots
			// that exist in this session.
			if (artifactStereoType != null)
			{
				artifactRootStereoTypeHids.Add(artifactStereoType.HierarchicalSuperStereotypeId);
			}
			if (artifactRelationshipStereoType != null)
			{
				artifactRootStereoTypeHids.Add(artifactRelationshipStereoType.HierarchicalSuperStereotypeId);
			}

			return artifactRootStereoTypeHids;
		}

		/// <summary>
		/// Returns forms owned within the context. For a project, a form is kept when its
		/// hierarchical owner id starts with the project's. For an organization, a form is kept
		/// when its owner id resolves to a context id equal to the organization id. Any other
		/// context, including null, yields an empty list.
		/// </summary>
		[Obsolete("The method should be moved to the form component.")]
		internal static IEnumerable<Form> GetCachedFormCommands(RiaSession session, IEnumerable<Form> availableForms, IElement contextProjectOrOrganization)
		{
            Project contextProject = contextProjectOrOrganization as Project;
            if (contextProject != null)
            {
                // The Where is lazy, so the prefix test runs each time the result is enumerated
                // rather than once here.
                return availableForms.Where(form => form.HierarchicalOwnerId.StartsWith(contextProject.HierarchicalOwnerId));
            }
            else
            {
                IList<Form> cachedFormCommands = new List<Form>();
                Organization contextOrganization = contextProjectOrOrganization as Organization;
                if (contextOrganization == null)
                {
                    return cachedFormCommands;
                }
                long contextId;
                ContextKind contextKind;
                foreach (Form form in availableForms)
                {
                    // A form whose owner id does not resolve to a context is dropped. The context
                    // kind is read but not compared, so only the numeric id decides the match.
                    if (RiaContextService.TryGetContextId(form.HierarchicalOwnerId, out contextId, out contextKind))
                    {
                        if (contextOrganization.Id == contextId)
                        {
                            cachedFormCommands.Add(form);
                        }
                    }
                }
                return cachedFormCommands;
            }
		}
	}
}
