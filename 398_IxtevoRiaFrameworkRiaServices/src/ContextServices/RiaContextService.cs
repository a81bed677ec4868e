namespace Ixtevo.RiaFramework.RiaServices.ContextServices
{
    using System;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// How the context of an element is looked for.
    /// </summary>
    [Flags]
    public enum ContextSearchOption
    {
        Default = 0,
        IncludeThis = 0x1,
        Recursive = 0x2,
        Parents = 0x4,
        SearchWithoutExtendedSessionData = 0x8,

        None = Default,
        IncludeCurrentElement = IncludeThis,
        Parent = Parents,
        UseOwnerLookup = 0x10,
        AcceptParentDefault = 0x20,
    }

    /// <summary>
    /// Finds the context (project or organization) of elements from their place in the element
    /// hierarchy.
    /// </summary>
    public interface IContextService
    {
        bool HasItems { get; }

        void InitCache();

        void RefreshCache();

        bool TryGetContextId(string hierarchicalOwnerId, out long contextId, out ContextKind contextKind);

        TEntity GetElementContext<TEntity>(RiaSession session, EntityId elementId, ContextSearchOption contextSearchOption) where TEntity : class;
    }

    /// <summary>
    /// The context service of the server: the first implementation found among the application's
    /// assemblies, or null when there is none (then no element has a context).
    /// </summary>
    public static class RiaContextService
    {
        private static readonly Lazy<IContextService> _elementHierarchyContextService = new Lazy<IContextService>(() =>
        {
            var type = KnownTypes.GetImplementations(typeof(IContextService)).FirstOrDefault(t => t.GetConstructor(Type.EmptyTypes) != null);
            return type == null ? null : (IContextService)Activator.CreateInstance(type);
        });

        public static IContextService ElementHierarchyContextService
        {
            get { return _elementHierarchyContextService.Value; }
        }

        /// <summary>
        /// contextId is 0 and contextKind its default when the element has no known context.
        /// </summary>
        public static bool TryGetContextId(string elementHierarchyId, out long contextId, out ContextKind contextKind)
        {
            contextId = 0;
            contextKind = default(ContextKind);
            var service = ElementHierarchyContextService;
            return service != null && elementHierarchyId != null && service.TryGetContextId(elementHierarchyId, out contextId, out contextKind);
        }

        public static TEntity GetElementContext<TEntity>(RiaSession session, EntityId elementId, ContextSearchOption contextSearchOption = ContextSearchOption.Default) where TEntity : class
        {
            var service = ElementHierarchyContextService;
            return service == null || elementId == null ? null : service.GetElementContext<TEntity>(session, elementId, contextSearchOption);
        }
    }
}
