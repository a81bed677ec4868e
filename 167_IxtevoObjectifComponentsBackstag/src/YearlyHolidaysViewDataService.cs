/*
 * Maps YearlyHolidays entities and their revisions to view data holding the year and the holidays
 * as iCal text. The owning GeographicalRegion supplies the owner id, or the parent does when no
 * entity is given. Writing back copies both fields and saves the entity. CreateEntity adds new
 * entries to a region's yearly holidays.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityAndRevisionViewDataService service class of the YearlyHolidaysViewData ViewData class 
  /// </summary>
  public class YearlyHolidaysViewDataService : EntityAndRevisionViewDataServiceBase<YearlyHolidaysViewData, YearlyHolidays, YearlyHolidaysRevision>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, YearlyHolidaysViewData resultViewData, Object parentEntity, YearlyHolidays sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Year = sourceEntity.Year;
        resultViewData.HolidaysAsICal = sourceEntity.HolidaysAsICal;
 
        // Here the region, not an Owner property, supplies the owner id.
        if (sourceEntity.GeographicalRegion != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GeographicalRegion);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
    }
    
    /// <inheritdoc/>
    protected override void CopyToEntity(RiaSession session, YearlyHolidays targetEntity, YearlyHolidaysViewData sourceViewData)
    {		
      targetEntity.Year = sourceViewData.Year;
      targetEntity.HolidaysAsICal = sourceViewData.HolidaysAsICal;


      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override YearlyHolidays CreateEntity(RiaSession session, Object parentEntity)
    {
      YearlyHolidays item = null;

      // A region parent receives the new entry through AddItemToYearlyHolidays. A null parent
      // fails on GetType below, and any other parent yields null.
      if (parentEntity is GeographicalRegion)
      {
        GeographicalRegion grandparentEntity = (GeographicalRegion)parentEntity;
        item = new YearlyHolidays();
 
        grandparentEntity.AddItemToYearlyHolidays(item);
      }
      else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // The unwrapped instance goes to the base implementation, not back through this override's
        // region check.
        item = base.CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return item;
    }
		

		
		
    /// <inheritdoc/>
    protected override void CopyFromEntityRevision(RiaSession session, YearlyHolidaysViewData resultViewData, Object parentEntity, YearlyHolidaysRevision sourceEntity,
                                                   Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      // A revision fills only the year and the iCal text. OwnerEntityId is not set from a
      // revision, and a null revision leaves the view data unchanged.
      if (sourceEntity != null)
      {
        resultViewData.Year = sourceEntity.Year;
        resultViewData.HolidaysAsICal = sourceEntity.HolidaysAsICal;
      }
    }


  }
}
