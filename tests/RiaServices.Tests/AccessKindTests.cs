namespace RiaServices.Tests
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    // The three scopes stand for 360's, which read the rights from the database in T-SQL
    // (bracketed names, ;WITH) that the PostgreSQL test database does not run.
    public class TestHierarchyScope : IElementHierarchyAccessScope
    {
        public bool HasItems => true;
        public AccessKind GetAccessKind(RiaSession session, long contextId, long userId, string hierarchicalElementId)
            => hierarchicalElementId == "1.2" ? AccessKind.Read | AccessKind.Write | AccessKind.Delete : AccessKind.None;
        public bool TryGetAccessKindAssignedInHierarchyOf(RiaSession session, long contextId, long userId, string contextHierarchicalElementId, out IList<AccessKind> assignedAccessKinds) { assignedAccessKinds = null; return false; }
        public void InitCache() { }
        public void RefreshCache() { }
    }

    public class TestStereoTypeScope : IStereoTypeAccessScope
    {
        public bool HasItems => true;
        public AccessKind GetAccessKind(long contextId, long userId, string stereoTypeId) => stereoTypeId == "readonly" ? AccessKind.Read : AccessKind.All;
        public void InitCache() { }
        public void RefreshCache() { }
        public void RefreshCacheForContextElement(IElementEntity requestingElementEntity) { }
    }

    public class TestStateScope : IStateAccessScope
    {
        public bool HasItems => true;
        public AccessKind GetAccessKind(RiaSession session, long contextId, string stateId) => stateId == "closed" ? AccessKind.Read : AccessKind.All;
        public void InitCache() { }
        public void RefreshCache() { }
        public void RefreshCache<TEntityType>(TEntityType context) where TEntityType : IElementEntity { }
    }

    [Collection("persistence")]
    public class AccessKindTests
    {
        [DatabaseFact]
        public void AnEntityIdCarriesTheHierarchysAccess_NarrowedByStereotypeAndState_WidenedByItsTypesGuarantee()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                // A variation point is guaranteed read access.
                string type = typeof(VariationPoint).FullName;

                Assert.Equal(AccessKind.Read | AccessKind.Write | AccessKind.Delete,
                             session.CreateEntityId(type, type, "7", 1, "any", "open", "1.2", 3, ContextKind.Project).ElementAccessKind);
                Assert.Equal(AccessKind.Read, session.CreateEntityId(type, type, "7", 1, "readonly", "open", "1.2", 3, ContextKind.Project).ElementAccessKind);
                Assert.Equal(AccessKind.Read, session.CreateEntityId(type, type, "7", 1, "any", "closed", "1.2", 3, ContextKind.Project).ElementAccessKind);
                Assert.Equal(AccessKind.Read, session.CreateEntityId(type, type, "7", 1, "any", "open", "9.9", 3, ContextKind.Project).ElementAccessKind);
            }
        }
    }
}
