namespace Ixtevo.RiaFramework.RiaServices
{
    using System;

    /// <summary>
    /// Flags of a <see cref="RiaSession"/> that tell the entities what the current work may do.
    /// Standard lets no revision be written: the revision entities veto their own save, update
    /// and delete unless the matching AllowRevision... flag is set (see the lifecycle methods of
    /// the revision entities). The other flags switch single checks or side effects off or on.
    /// </summary>
    [Flags]
    public enum RiaSessionMode : long
    {
        Standard = 0,
        AllowRevisionAdd = 0x1,
        AllowRevisionUpdate = 0x2,
        AllowRevisionDelete = 0x4,
        TraceabilityLocked = 0x8,
        StubSave = 0x10,
        StubDissolve = 0x20,
        StubDelete = 0x40,
        ValidateEntityBuildState = 0x80,
        ExcludeOnDeleteInactiveEntities = 0x100,
        OptimisticOfflineLock = 0x200,
        AllowMetamodelChanges = 0x400,
        RequiresConflictResolver = 0x800,
        SkipInit = 0x1000,
        IgnoreVersionNumber = 0x2000,
        SkipNotifications = 0x4000,
        Check = 0x8000,
        ContainerFlag = 0x10000,
        CreateRevisionStubEntities = 0x20000,
        UpdateRevisionStubEntities = 0x40000,
        DeleteRevisionStubEntities = 0x80000,
        /// <summary>Entity queries of the session do not leave out entities marked as deleted.</summary>
        Write = 0x100000,
        UpdateXrefId = 0x200000,
        UpdateInfoArchitect = 0x400000,
        StructuredCopy = 0x800000,

        None = Standard,
        AllowRevisionSave = AllowRevisionAdd,
        AllowRevisionInsert = AllowRevisionAdd,
        AllowRevisionCreate = AllowRevisionAdd,
        AllowRevisionOnSave = AllowRevisionAdd,
        AllowRevisionOnUpdate = AllowRevisionUpdate,
        AllowRevisionOnDelete = AllowRevisionDelete,
        RevisionUpdate = AllowRevisionUpdate,
        RevisionDelete = AllowRevisionDelete,
        UpdatingInRevisions = AllowRevisionUpdate,
        ModifyingInRevisions = AllowRevisionUpdate,
        DeletingInRevisions = AllowRevisionDelete,
        DATABASE_PROCESS = 0x1000000,
        DATABASE_PROCESS_WITH_PERMISSION_CHECK_AND_REPLICATION = 0x2000000,
        DATABASE_PROCESS_WITH_WRITE_PERMISSIONS_CHECK = 0x4000000,
        DATABASE_PROCESS_WITH_READ_PERMISSIONS_CHECK = 0x8000000,
        READ_ONLY = 0x10000000,
    }
}
