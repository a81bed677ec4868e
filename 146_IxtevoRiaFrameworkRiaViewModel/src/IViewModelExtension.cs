using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Marks a class the framework discovers at start-up as a view model extension (drop targets,
    /// diagram builders ...); the extension interfaces derive from it.
    /// </summary>
    public interface IViewModelExtension
    {
    }

    /// <summary>
    /// The kinds of commands a view model accepts from extensions; a view model names them in
    /// ValidCommandExtensionKinds.
    /// </summary>
    [Flags]
    public enum CommandExtensionKind : long
    {
        None = 0,
        ViewModelCommand = 1,
        Generic = 2,
        Dynamic = 4,
        ObserveElement = 8,
        All = -1,
        Application = 16,
        CommentValidator = 32,
        RightClickExtensions = 64,
        OpenAsNewWindow = 128,
        Visual = 256,
        Core = 512,
        NewCommand = 1024,
        ChangeCommand = 2048,
        SyncModelViewModelCommandExtension = 4096,
        Other = 8192,
        SupplierExtension = 16384,
        ModelTreeContextMenuCommandExtensionType = 32768,
        CreateContext = 65536,
        Extension = 131072,
        NavigationTreeMenu = 262144,
        DiagramMenu = 524288,
        Diagram = 1048576,
        XRef = 2097152,
        DuplicateCommand = 4194304,
        NewRevisionCommand = 8388608,
        ExcludeCommand = 16777216,
        Tracing = 33554432,
        Copy = 67108864,
        Paste = 134217728,
        DynamicViewModelCommandExtension = 268435456,
        ToolStripMenu = 536870912,
        RelationshipProperty = 1073741824,
        DynamicEditWithForm = 2147483648,
        ContextMenu = 4294967296,
        Menu = 8589934592,
        SubMenu = 17179869184,
        AddToScope = 34359738368,
        RemoveFromScope = 68719476736,
        Tree = 137438953472,
        Create = 274877906944,
        Sort = 549755813888,
        CommandInterface = 1099511627776,
        GridTreeField = 2199023255552,
        CreateDevianceCommand = 4398046511104,
        HierarchicalQueryTreeViewModel = 8796093022208,
        NoNewGroup = 17592186044416,
        BuilderCommand = 35184372088832,
        NonPersistenceCommand = 70368744177664,
        MoveDown = 140737488355328,
        MoveUp = 281474976710656,
        Model = 562949953421312,
        WorkBench = 1125899906842624,
        References = 2251799813685248,
        ValidationCommand = 4503599627370496,
        ValidationInitializationCommand = 9007199254740992,
        DiagramEditingOfSemanticElement = 18014398509481984,
        SemanticTreeNode = 36028797018963968,
        Project = 72057594037927936,
        Performer = 144115188075855872,
        DiagramController = 288230376151711744,
        Atomic = 576460752303423488,
        EntityOperations = 1152921504606846976,
        Delete = 2305843009213693952,
        Edit = 4611686018427387904,
        // No single bit is left but the sign bit. Each kind below is the sign bit joined to a bit
        // that only view models name (no command extension declares it), so each is a value of
        // its own and a view model naming it admits no extension kind besides.
        ContextCommand = long.MinValue | Visual,
        MainMenuCommand = long.MinValue | Core,
        AddContent = long.MinValue | NewCommand,
        AddReference = long.MinValue | ChangeCommand,
        Search = long.MinValue | Other,
        Checkout = long.MinValue | SupplierExtension,
        Permanent = long.MinValue | CreateContext,
        CreateExisting = long.MinValue | Extension,
        View = long.MinValue | CommentValidator,
        JsonBase = long.MinValue | RightClickExtensions,
        ActualAndDevianceDiagram = long.MinValue | OpenAsNewWindow,
        DeleteEntity = long.MinValue | NavigationTreeMenu,
        ChangeType = long.MinValue | DiagramMenu,
        History = long.MinValue | XRef,
        ViewData = long.MinValue | DuplicateCommand,
        Query = long.MinValue | NewRevisionCommand
    }

    /// <summary>
    /// Where the commands of a dynamic command extension run.
    /// </summary>
    public enum DynamicViewModelCommandExecutionContext
    {
        None,
        Client,
        Workspace,
        Entity,
        Revision,
        EntityOrRevision
    }

    /// <summary>
    /// What every dynamic command extension tells the context menu about its commands.
    /// </summary>
    public interface IDynamicViewModelCommandExtensionBase
    {
        string Name { get; }
        CommandExtensionKind CommandExtensionKind { get; }
        bool LoadSubItemsLazy { get; }
        bool CreateSubMenu { get; }
        string SubMenuName { get; }
        int CommandPosition { get; }
        string NoLazySubItemsMessage { get; }
        string GroupName { get; }
        long Weight { get; }
        DynamicViewModelCommandExecutionContext ExecutionContext { get; }
        bool ShowInContextMenu { get; }
        bool ShowInExtendedContextMenuOnly { get; }
        AccessKind ContextRequiredAccessKind { get; }
        bool RequiresEqualityAccessKindCheck { get; }
    }

    /// <summary>
    /// Supplies commands that are built at run time for one context view model.
    /// </summary>
    public interface IDynamicViewModelCommandExtension : IDynamicViewModelCommandExtensionBase
    {
        bool ShowDynamicCommands(ViewModel contextViewModel);
        IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel);
        IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId contextElementId, EntityId currentStateId);
    }

    /// <summary>
    /// Supplies run-time commands for every view model whose entity (or deviance entity) is of
    /// EntityType ("*" for all).
    /// </summary>
    public interface IGenericDynamicViewModelCommandExtension : IDynamicViewModelCommandExtensionBase
    {
        string EntityType { get; }
        string DevianceSubMenuName { get; }
        string ContextMenuGroupKey { get; }
        bool SupportSharedContextMenuGroup { get; }
        bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId);
        IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId);
        IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds);
        string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId);
        string GetSubMenuIconName();
        IList<string> GetContextViewModelTypes();
        IList<string> GetBlacklistedEntityTypes();
    }

    /// <summary>
    /// A dynamic command extension that is offered only in some functional scopes.
    /// </summary>
    public interface IFunctionalScopeAvailabilityHandler
    {
        bool IsAvailableInFunctionalScopes(ViewModel contextViewModel);
    }
}
