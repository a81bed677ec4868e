/*
 * Adds filters that hide template organizations and template projects from the collections a
 * dashboard command works on. Nothing is added when the current workspace context is itself a
 * template. Each flag turns off one of the two filters.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services{
  internal static class DashBoardCommandContextElementService{
    internal static void AddTemplateFilters(List<Filter> filters, bool filterOrgs = true, bool filterProjects = true){
      // Inside a template context the caller's list is left unchanged.
      if(WorkspaceService.CurrentContextIsTemplate()){
        return;
      }

      if(filterOrgs){
        filters.Add(OrganizationsWithoutTemplatesFilter);
      }
      if(filterProjects){
        filters.Add(ProjectsWithoutTemplatesFilter);
      }
    }
    
    /// <summary>
    /// The expression-bodied property builds a new Filter on each read, so callers never share one
    /// instance. Negate turns the template predicate into "is not a template".
    /// </summary>
    private static Filter ProjectsWithoutTemplatesFilter => new Filter{
      ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
      CollectionName = "Projects",
      Condition = new PredicateCondition(){
        PredicateType = "IsTemplateProject",
        Negate = true
      }
    };

    private static Filter OrganizationsWithoutTemplatesFilter => new Filter{
      ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
      CollectionName = "ChildOrganizations",
      Condition = new PredicateCondition(){
        PredicateType = "IsTemplateOrganization",
        Negate = true
      }
    };
  }
}
