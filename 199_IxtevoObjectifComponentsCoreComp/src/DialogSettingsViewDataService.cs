/*
 * Maps an object-typed source into DialogSettingsViewData through the shared entity view data base
 * class, but copies nothing itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
#region Class: DialogSettingsViewDataService

/// <summary>
/// Responsible for mapping instances between Entity and ViewData objects.
/// </summary>
public class DialogSettingsViewDataService :
   EntityViewDataServiceBase<DialogSettingsViewData, object>
{
   /// <summary>
   /// Empty body, so the view data keeps whatever values it already holds, and session, parent,
   /// depth and filter all go unused.
   /// </summary>
   protected override void CopyFromEntity(RiaSession session, DialogSettingsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth,
                                           IEnumerable<Filter> filter)
   {}
}
#endregion
}
