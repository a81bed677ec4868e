/*
 * Builds the view data for a project's search screen and holds helpers that shape what that screen
 * can offer. Loading hands the session and project to ProjectSearchService, which fills the view
 * data. Other helpers restore saved search options from a session cache or the user's project
 * settings, check for SQL Server full-text indexes, create a project under an organization,
 * element or wrapper, and load a project's query instances. The stereotype helpers trim one shared
 * mutable list by removing whole hierarchies. A hierarchy is every stereotype whose hierarchical
 * id starts with the id of the root found by type, full type name or name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.ProjectSearch;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
   /// <summary>
   /// Plugs into EntityViewDataServiceBase by overriding its copy and create hooks for Project
   /// entities and ProjectSearchViewData.
   /// </summary>
   public class ProjectSearchViewDataService : EntityViewDataServiceBase<ProjectSearchViewData, Project>
   {
      /// <summary>
      /// Static and shared by every instance; only AfterCopyFromEntity writes to it.
      /// </summary>
      private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectSearchViewDataService));

      /// <summary>
      /// The search service gets only the session and the source project; the view data is filled
      /// by that service, not by this method.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session, ProjectSearchViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // Clamps the decremented depth at zero, so depth 3 gives 2 and depth 0 stays 0 rather
         // than becoming -1.
         int nextDepth = Math.Max(0, depth - 1);

         IEnumerable<IStereoType> availableStereotypes = new List<IStereoType>();
         IEnumerable<QueryInstance> availableQueries = new List<QueryInstance>();

         // The service must be constructed around the session and project before
         // InitializeProjectSearch can write into the result view data.
         ProjectSearch.ProjectSearchService service = new ProjectSearch.ProjectSearchService(session, sourceEntity);

         service.InitializeProjectSearch(resultViewData);
      }

      /// <summary>
      /// Restores the last full-text search options into the view data and maps the remembered
      /// query and stereotype uuids onto the given candidate lists.
      /// </summary>
      private void InitializeSettings(RiaSession session, ProjectSearchViewData resultViewData, Project sourceEntity, IEnumerable<IStereoType> availableStereotypes, IEnumerable<QueryInstance> availableQueries)
      {
         object storedObject = null;
         string stereotypeSettings = string.Empty;
         // A value cached in the session under this key wins over the database; if the cached
         // object is not a string, the cast yields null and that null goes on to Deserialize.
         if (session.TryGetExtendedSessionData("FullTextSearchSettings", out storedObject))
         {
            stereotypeSettings = storedObject as string;
         }
         else
         {
            // Any failure while reading the user's project settings is swallowed, leaving the
            // empty string as the input to deserialize.
            try
            {
               ProjectSettings settings = session.GetDatabaseUserOrDefault().GetProjectSettings(session, sourceEntity);
               // A missing settings row or a null settings text both collapse to the empty string.
               stereotypeSettings = settings == null || settings.FullTextSearchSettings == null ? string.Empty : settings.FullTextSearchSettings;
            }
            catch
            {
            }
         }

         FullTextSearchSettings settingsObject = null;
         // Deserialize failures are swallowed too, so bad text ends in the default branch below
         // instead of an exception.
         try
         {
            settingsObject = FullTextSearchSettings.Deserialize(stereotypeSettings);
         }
         catch
         {
         }

         // Without settings both flags are reset, and the method returns before either selected id
         // is touched.
         if (settingsObject == null)
         {
            resultViewData.IsSearchWithQuery = false;
            resultViewData.CrossProjectSearch = false;
            return;
         }

         resultViewData.IsSearchWithQuery = settingsObject.IsSearchWithQuery;
         resultViewData.CrossProjectSearch = settingsObject.IsCrossProject;

         // The stored uuid is text: a null or unparsable value leaves SelectedQueryId unchanged,
         // while a valid uuid with no matching query in the list sets it to null.
         Guid lastSelectedQueryInstanceUuid;
         if (settingsObject.LastSelectedQueryInstanceUuid != null && Guid.TryParse(settingsObject.LastSelectedQueryInstanceUuid, out lastSelectedQueryInstanceUuid))
         {
            // Only the first candidate with that Uuid is used; with an empty candidate list this
            // always yields null.
            QueryInstance selectedQueryInstance = availableQueries.FirstOrDefault(i => i.Uuid == lastSelectedQueryInstanceUuid);
            resultViewData.SelectedQueryId = selectedQueryInstance != null ? session.GetEntityId(selectedQueryInstance) : null;
         }

         Guid lastSelectedStereoTypeUuid;
         // Same rules as the query uuid above, applied to SelectedStereoTypeId against the
         // stereotype candidates.
         if (settingsObject.LastSelectedStereoTypeUuid != null && Guid.TryParse(settingsObject.LastSelectedStereoTypeUuid, out lastSelectedStereoTypeUuid))
         {
            IStereoType selectedStereoType = availableStereotypes.FirstOrDefault(i => i.Uuid == lastSelectedStereoTypeUuid);
            resultViewData.SelectedStereoTypeId = selectedStereoType != null ? session.GetEntityId(selectedStereoType) : null;
         }
      }

      /// <summary>
      /// Runs after the copy step and only writes a debug log entry.
      /// </summary>
      protected override void AfterCopyFromEntity(RiaSession session, ProjectSearchViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         _logger.Debug("loading ProjectSearchViewDataService finished");
      }

      /// <summary>
      /// Counts rows in SQL Server's sys.fulltext_indexes catalog view through a raw SQL query,
      /// returning true when at least one full-text index exists.
      /// </summary>
      private bool AreIndexesDefined(RiaSession session)
      {
         try
         {
            return session.GetNHibernateSession().CreateSQLQuery("SELECT COUNT(1) FROM sys.fulltext_indexes").UniqueResult<int>() > 0;
         }
         catch (Exception)
         {
            // Any exception, such as a database lacking this view, is reported as no indexes
            // rather than propagated.
            return false;
         }
      }

      /// <summary>
      /// Only persists the target project; no value from the view data is copied onto it here.
      /// </summary>
      protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectSearchViewData sourceViewData)
      {
         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// Creates a new Project attached to its parent; the checks run in order, so a parent
      /// matching several takes the first branch, and any other parent type yields null.
      /// </summary>
      protected override Project CreateEntity(RiaSession session, object parentEntity)
      {
         Project result = null;

         if (parentEntity is Organization)
         {
            Organization org = (Organization)parentEntity;
            result = new Project();
            // An organization parent is linked by setting ParentOrganization on the new project.
            result.ParentOrganization = org;
         }
         else if (parentEntity is IElement)
         {
            IElement element = (IElement)parentEntity;
            result = new Project();
            // An element parent takes the project through AddItemToOwnedElements instead of a
            // direct property.
            element.AddItemToOwnedElements(result);
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // Unwraps the domain entity and recurses, so the wrapped instance goes through the
            // Organization and IElement checks above.
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }

         return result;
      }

      /// <summary>
      /// Loads every stereotype of the project, trims it in place and sorts the remainder by Name.
      /// </summary>
      private IList<IStereoType> GetProjectStereoTypes(RiaSession session, Project contextProject, IEnumerable<Filter> filter)
      {
         // Load stereotypes and remove unnecessary ones
         List<IStereoType> projectStereoTypes = contextProject.GetAllStereoTypesOfProject(session).ToList();

         // All four filter steps mutate the same list, so a step only sees what earlier steps
         // left; a root already removed makes later lookups for it return early.
         FilterDiagramStereoTypes(projectStereoTypes);
         FilterRelationshipStereoTypes(projectStereoTypes);
         FilterDomainEntityStereoTypes(projectStereoTypes);
         FilterEntityStereoTypes(projectStereoTypes);

         // sort list by name
         return projectStereoTypes.OrderBy(s => s.Name).ToList();
      }

      /// <summary>
      /// Loads query instances below the project with one HQL query and sorts them by Name in
      /// memory.
      /// </summary>
      private IList<QueryInstance> GetQueryInstancesForSearch(RiaSession session, Project project)
      {
         ISession nHibernateSession = session.GetNHibernateSession();
         // Subquery counting Pattern rows below the project whose hierarchical owner id is a
         // prefix of the query instance's id; a non-zero count means the query sits inside a
         // pattern.
         string uuidFilter = "SELECT COUNT(*) FROM Pattern p WHERE p.HierarchicalOwnerId LIKE :ownerIdPattern AND qi.HierarchicalOwnerId LIKE p.HierarchicalOwnerId + '%'";
         // Keeps only query instances whose owner is not itself a QueryInstance and that lie in no
         // pattern under the project.
         string query = String.Format("FROM QueryInstance AS qi WHERE qi.HierarchicalOwnerId LIKE :ownerIdPattern AND qi.Owner.EntityTypeName <> 'QueryInstance' AND ({0}) = 0", uuidFilter);
         // The pattern appends _ and %, so for a project id A1 the ids A1B and A1BC match but A1
         // itself does not, because _ demands at least one more character.
         IList<QueryInstance> result = nHibernateSession.CreateQuery(query).SetString("ownerIdPattern", project.HierarchicalOwnerId + "_%").List<QueryInstance>().OrderBy(qi => qi.Name).ToList();

         return result;
      }

      /// <summary>
      /// Drops stereotype hierarchies of diagram parts such as edges, nodes, lanes, regions and
      /// edge parts.
      /// </summary>
      private void FilterDiagramStereoTypes(List<IStereoType> projectStereoTypes)
      {
         // filter diagram types
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractDiagramEdge));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractDiagramNode));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(AbstractModelActivityGroup));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractDiagramLane));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractDiagramLaneNodeReference));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractDiagramRegion));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractDiagramRegionNodeReference));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractSharedEdgePart));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAbstractUniqueEdgePart));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ProjectGroupProfileRshp));
         // Only the IAbstractDiagram stereotype itself goes; stereotypes below it stay in the
         // list.
         RemoveSingleStereoTypeByType(projectStereoTypes, typeof(IAbstractDiagram));

      }

      /// <summary>
      /// Drops the hierarchies of relationship and flow stereotypes.
      /// </summary>
      private void FilterRelationshipStereoTypes(List<IStereoType> projectStereoTypes)
      {
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IDependsRelationship));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IDomainDependency));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ModelActivityFlow));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ProjectGroupProfileRshp));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ProjectUserProfileRshp));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(UserProfileRshp));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ArtifactRelationship));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ControlFlow));

         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IActorGeneralization));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAggregation));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IAssociation));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ICommunicatesRelationship));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IExtendsRelationship));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IGeneralisation));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IUseCaseGeneralization));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IUsesRelationship));
      }

      /// <summary>
      /// Drops stereotype hierarchies of administrative, template, query, release and other
      /// structural entities, looking some up by type and some by stereotype name.
      /// </summary>
      private void FilterEntityStereoTypes(List<IStereoType> projectStereoTypes)
      {
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ActivityResource));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ActivityResourceWorkingTime));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Profile));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ClassExtensionPoint));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(CustomizedViewTypeComposition));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(CustomizedViewTypeExtension));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(DatabaseUser));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(DevelopmentTemplate));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(DocumentTemplate));
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "GlobalDomainDependency");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "GlobalDomainElement");
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(GlossaryEntry));

         RemoveStereoTypeHierarchyByName(projectStereoTypes, "ModelActivityFinal");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "ModelActivityDecision");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "ModelActivityObject");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "ModelActivityForkJoin");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "ModelActivityFlowFinal");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "ModelActivityInitial");

         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Mail));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ModelActivityGroupElementReference));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Organization));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IParameter));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Patch));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Pattern));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Project));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ProductionSnapshot));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Project));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ProjectGroup));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ProjectUser));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(QueryJoin));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(QueryProperty));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(QueryType));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Release));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ResourcePool));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ResourcePoolUser));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ResourceRequest));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(SoftwareProduct));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(SourceFile));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IStateElement));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IStateMachine));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(SystemTemplate));

         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ITransitionType));
         // Artifact and IType are removed alone, so their sub-stereotypes remain unless another
         // call removes them.
         RemoveSingleStereoTypeByType(projectStereoTypes, typeof(Artifact));
         RemoveSingleStereoTypeByType(projectStereoTypes, typeof(IType));

         RemoveStereoTypeHierarchyByName(projectStereoTypes, "TypeDefinition");
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(TypeParameter));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(IUninterpretedTextField));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(Update));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(UseCaseFlow));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(UseCaseFlowStep));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(UseCaseStory));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(User));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(VariationPoint));
         RemoveStereoTypeHierarchyByType(projectStereoTypes, typeof(ViewGroup));
         // The string overload compares ObjectiFType with this full type name given as text.
         RemoveStereoTypeHierarchyByType(projectStereoTypes, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem");
         // Removes Member only where it has neither an organization nor a project parent.
         RemoveSingleStereoTypeByName(projectStereoTypes, "Member");
      }

      /// <summary>
      /// Works inside the IDomainElement hierarchy and does nothing when that root stereotype is
      /// absent.
      /// </summary>
      private void FilterDomainEntityStereoTypes(List<IStereoType> projectStereoTypes)
      {
         IStereoType domainStereoType = projectStereoTypes.FirstOrDefault(s => s.ObjectiFType == typeof(IDomainElement).FullName);
         if (domainStereoType == null) return;

         RemoveStereoTypeHierarchyByName(projectStereoTypes, "TestCaseStep");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "TestCaseScenario");
         RemoveStereoTypeHierarchyByName(projectStereoTypes, "TestCaseScenarioStep");

         // Any stereotype inside the domain hierarchy whose name ends in Setting or Settings,
         // ignoring case, is removed with its sub-hierarchy, so ProjectSettings and projectsetting
         // both match; ToList snapshots the matches because the loop body changes the list it
         // reads from.
         foreach (IStereoType s in projectStereoTypes.Where(s => (s.HierarchicalSuperStereotypeId.StartsWith(domainStereoType.HierarchicalSuperStereotypeId))
         &&
            (s.Name.EndsWith("Settings", StringComparison.InvariantCultureIgnoreCase) || s.Name.EndsWith("Setting", StringComparison.InvariantCultureIgnoreCase))).ToList())
         {
            // A match already removed as a descendant of an earlier match is removed again
            // harmlessly, since List.Remove returns false for items no longer present.
            RemoveStereoTypeHierarchyByHid(projectStereoTypes, s.HierarchicalSuperStereotypeId);
         }

         // Removes only the domain root itself; descendants that survived the filters above stay
         // in the list.
         projectStereoTypes.Remove(domainStereoType);
      }

      /// <summary>
      /// Finds the first stereotype whose ObjectiFType equals the type's full name; if none exists,
      /// the list is left unchanged.
      /// </summary>
      private void RemoveStereoTypeHierarchyByType(IList<IStereoType> projectStereoTypes, Type entityOrWrapperType)
      {
         IStereoType type = projectStereoTypes.FirstOrDefault(s => s.ObjectiFType == entityOrWrapperType.FullName);
         if (type == null) return;
         RemoveStereoTypeHierarchyByHid(projectStereoTypes, type.HierarchicalSuperStereotypeId);
      }

      private void RemoveStereoTypeHierarchyByType(IList<IStereoType> projectStereoTypes, string objectifType)
      {
         IStereoType type = projectStereoTypes.FirstOrDefault(s => s.ObjectiFType == objectifType);
         if (type == null) return;
         RemoveStereoTypeHierarchyByHid(projectStereoTypes, type.HierarchicalSuperStereotypeId);
      }

      /// <summary>
      /// Name comparison uses string ==, which is exact and case-sensitive; only the first match
      /// becomes the root.
      /// </summary>
      private void RemoveStereoTypeHierarchyByName(IList<IStereoType> projectStereoTypes, string stereoTypeName)
      {
         IStereoType stereoType = projectStereoTypes.FirstOrDefault(s => s.Name == stereoTypeName);
         if (stereoType == null) return;
         RemoveStereoTypeHierarchyByHid(projectStereoTypes, stereoType.HierarchicalSuperStereotypeId);
      }

      /// <summary>
      /// Removes the root and every descendant by prefix match on hierarchical ids, so hid 001
      /// removes 001 and 001004 but not 002001; StartsWith(string) compares culture-sensitively and
      /// throws ArgumentNullException for a null hid.
      /// </summary>
      private static void RemoveStereoTypeHierarchyByHid(IList<IStereoType> projectStereoTypes, string hierarchicalStereotypeId)
      {
         // The matches are copied to a separate list because removing items from
         // projectStereoTypes while enumerating the Where over it would throw
         // InvalidOperationException.
         IList<IStereoType> removeList = projectStereoTypes.Where(s => s.HierarchicalSuperStereotypeId.StartsWith(hierarchicalStereotypeId)).ToList();
         foreach (IStereoType s in removeList)
         {
            projectStereoTypes.Remove(s);
         }
      }

      /// <summary>
      /// Removes only the first stereotype mapped to the type and keeps its descendants.
      /// </summary>
      private static void RemoveSingleStereoTypeByType(IList<IStereoType> projectStereoTypes, Type entityOrWrapperType)
      {
         IStereoType stereoType = projectStereoTypes.FirstOrDefault(s => s.ObjectiFType == entityOrWrapperType.FullName);
         if (stereoType == null) return;
         projectStereoTypes.Remove(stereoType);
      }

      private static void RemoveSingleStereoTypeByName(IList<IStereoType> projectStereoTypes, string steroTypeName)
      {
         // The match must also have no organization parent and no project parent; only the first
         // such stereotype is removed.
         IStereoType stereoType = projectStereoTypes.FirstOrDefault(s => s.Name == steroTypeName && s.ParentAsOrganization == null && s.ParentAsProject == null);
         if (stereoType == null) return;
         projectStereoTypes.Remove(stereoType);
      }
   }
}
