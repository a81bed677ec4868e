/*
 * Carries one conflict record as plain settable properties, with a fresh unique identifier and an
 * empty attribute map supplied at construction.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict
{
    public class ConflictInformation
    {
        public string ReqIfIdentifier { get; set; }
        public EntityId EntityId { get; set; }
        public EntityId PropertyTypeEntityId { get; set; }
        public Dictionary<string, object> Attributes { get; set; }
        public Guid ConflictInformationUuid { get; set; }
        public ReqIfEntityKind EntityKind { get; set; }
        public ConflictKind ConflictKind { get; set; }
        public string Description { get; set; }
        public bool OverrideTarget { get; set; }
        public string Name { get; set; }
        public List<string> DependentReqIfObjects { get; set; }

        public ConflictInformation()
        {
            // Each new instance gets its own random identifier, so two records built from
            // identical data still differ here.
            ConflictInformationUuid = Guid.NewGuid();
            // Attributes starts empty rather than null, while DependentReqIfObjects has no default
            // and stays null until assigned.
            Attributes = new Dictionary<string, object>();
        }

        public Guid ParentConflictId { get; set; }
    }
}
