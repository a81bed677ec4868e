/*
 * Holds one state's right: its hierarchical id, numeric id and AccessKind, with an optional
 * project group or project user it applies to.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    internal class StateWithRight
    {
        public string StateHierarchicalId { get; set; }
        public long StateId { get; set; }
        public AccessKind StateAccessKind { get; set; }        
        public Nullable<long> ProjectGroupId { get; set; }
        public Nullable<long> ProjectUserId { get; set; }
    }
}
