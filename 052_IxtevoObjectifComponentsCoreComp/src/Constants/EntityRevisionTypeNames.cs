/*
 * Full namespace-qualified names of entity revision types, all under
 * EntityComponent.EntityRevisions; as const strings they are compiled into each caller, and the
 * compiler never checks that the named types exist.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public static class EntityRevisionTypeNames
    {
        public const String ElementRevision 		= "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
		public const String HierarchicalQueryRevision 		= "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision";
		public const String ProjectUserRevision 		= "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
		public const String QueryInstanceRevision 		= "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.QueryInstanceRevision";
		public const String QueryTypeRevision 		= "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.QueryTypeRevision";
	}
}
