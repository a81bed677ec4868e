/*
 * Flat record for one stereotype. The filter service matches on StereoTypeName,
 * StereoTypeObjectiFType and StereoTypeHierarchicalSuperStereotypeId, whose prefixes define each
 * subtree.
 */
using System;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.ProjectSearch
{
    internal class StereoTypeObject
    {
        public long StereoTypeId { get; set; }

        public long StereoTypeVersion { get; set; }

        public string StereoTypeName { get; set; }

        public string StereoTypeObjectiFType { get; set; }

        public long? StereoTypeSuperStereotypeId { get; set; }

        public string StereoTypeHierarchicalSuperStereotypeId { get; set; }

        public long? StereoTypeParentAsProjectId { get; set; }

        public Guid StereoTypeUuid { get; set; }
    }
}
