/*
 * Fills the view data used to create a project. Only the geographical regions and the current
 * database user are read from the database. Template projects, organizations and cloud-storage
 * projects are each converted from empty lists, so those collections are built but hold no items.
 * CreateAsTemplate always starts false.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class CreateProjectViewDataService : EntityViewDataServiceBase<CreateProjectViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, CreateProjectViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
      int depth, IEnumerable<Filter> filter)
    {
      // Clamped at zero: depth 2 gives 1, while depth 1 and depth 0 both give 0. The user's nested
      // data are therefore loaded one level shallower than the collections.
      int grandChildDepth = Math.Max(0, depth - 1);
      IEnumerable<Project> templateProjects = new List<Project>();
      IEnumerable<Organization> organizations = new List<Organization>();
      IEnumerable<GeographicalRegion> availableGeographicalRegions = new List<GeographicalRegion>();
      DatabaseUser currentDatabaseUser = null;
      IEnumerable<object> availableProjects = new List<object>();

      resultViewData.CreateAsTemplate = false;
      currentDatabaseUser = session.GetDatabaseUser();
      // Reads every stored region through a criteria query with no restriction. The filter is only
      // passed on to the conversion below.
      availableGeographicalRegions = session.GetNHibernateSession().CreateCriteria(typeof(GeographicalRegion)).List<GeographicalRegion>();
      resultViewData.ProjectTemplates =
        ViewDataServiceFactory.QueryViewDataCollection<ProjectTemplateViewData>(session, templateProjects, depth, filter);
      resultViewData.Organizations =
        ViewDataServiceFactory.QueryViewDataCollection<OrganizationViewData>(session, organizations, depth, filter);
      resultViewData.AllAvailableGeographicalRegions =
        ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, availableGeographicalRegions, depth, filter);

      // With no user in the session, CurrentDatabaseUser is left unset.
      if (currentDatabaseUser != null)
      {
        resultViewData.CurrentDatabaseUser = ViewDataServiceFactory.QueryViewData<DatabaseUserViewData>(
          session, currentDatabaseUser, grandChildDepth, filter);
      }

      resultViewData.AvailableProjectsFromCloudStorage = ViewDataServiceFactory.QueryViewDataCollection<AvailableProjectFromCloudStorageViewData>(
        session, availableProjects, depth, filter);
    }
  }
}
