/*
 * Names a project by EntityId, display name and Guid, with the start date that applies to it.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import
{
    public class ConfigurationProjectStartDateRequest
    {
        public EntityId ProjectEntityId { get; set; }

        public string ProjectName { get; set; }

        public DateTime StartDate { get; set; }

        public Guid ProjectUuid { get; set; }
    }
}
