namespace Ixtevo.RiaFramework.RiaServices.AccessScope
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// The access a user has to elements by their place in the element hierarchy of a context
    /// (project or organization).
    /// </summary>
    public interface IElementHierarchyAccessScope
    {
        bool HasItems { get; }

        AccessKind GetAccessKind(RiaSession session, long contextId, long userId, string hierarchicalElementId);

        bool TryGetAccessKindAssignedInHierarchyOf(RiaSession session, long contextId, long userId, string contextHierarchicalElementId, out IList<AccessKind> assignedAccessKinds);

        void InitCache();

        void RefreshCache();
    }

    /// <summary>
    /// The access a user has to elements of a stereotype in a context.
    /// </summary>
    public interface IStereoTypeAccessScope
    {
        bool HasItems { get; }

        AccessKind GetAccessKind(long contextId, long principalId, string resourceId);

        void InitCache();

        void RefreshCache();

        void RefreshCacheForContextElement(IElementEntity requestingElementEntity);
    }

    /// <summary>
    /// The access a state of an element's lifecycle leaves in a context.
    /// </summary>
    public interface IStateAccessScope
    {
        bool HasItems { get; }

        AccessKind GetAccessKind(RiaSession session, long contextId, string stateId);

        void InitCache();

        void RefreshCache();

        void RefreshCache<TEntityType>(TEntityType context) where TEntityType : IElementEntity;
    }

    /// <summary>
    /// The access scopes of the server: the first implementation of each found among the
    /// application's assemblies, or null when there is none (then no scope restricts).
    /// </summary>
    public static class AccessScope
    {
        private static readonly Lazy<IElementHierarchyAccessScope> _elementHierarchyAccessScope = new Lazy<IElementHierarchyAccessScope>(Create<IElementHierarchyAccessScope>);

        private static readonly Lazy<IStereoTypeAccessScope> _stereoTypeAccessScope = new Lazy<IStereoTypeAccessScope>(Create<IStereoTypeAccessScope>);

        private static readonly Lazy<IStateAccessScope> _stateAccessScope = new Lazy<IStateAccessScope>(Create<IStateAccessScope>);

        public static IElementHierarchyAccessScope ElementHierarchyAccessScope
        {
            get { return _elementHierarchyAccessScope.Value; }
        }

        public static IStereoTypeAccessScope StereoTypeAccessScope
        {
            get { return _stereoTypeAccessScope.Value; }
        }

        public static IStateAccessScope StateAccessScope
        {
            get { return _stateAccessScope.Value; }
        }

        private static T Create<T>() where T : class
        {
            var type = KnownTypes.GetImplementations(typeof(T)).FirstOrDefault(t => t.GetConstructor(Type.EmptyTypes) != null);
            return type == null ? null : (T)Activator.CreateInstance(type);
        }
    }

    /// <summary>
    /// The access an entity type always grants, whatever the scopes say.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class GuaranteedAcceessKindAttribute : Attribute
    {
        public GuaranteedAcceessKindAttribute(AccessKind accessKind)
        {
            this.AccessKind = accessKind;
        }

        public AccessKind AccessKind { get; private set; }
    }

    /// <summary>
    /// The access needed to create an entity of the type, where it is not Create.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class DeviatingRequiredAccessKindForInsertAttribute : Attribute
    {
        public DeviatingRequiredAccessKindForInsertAttribute(AccessKind accessKind)
        {
            this.AccessKind = accessKind;
        }

        public AccessKind AccessKind { get; private set; }
    }

    /// <summary>
    /// The access needed to delete an entity of the type, where it is not Delete.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class DeviatingRequiredAccessKindForDeleteAttribute : Attribute
    {
        public DeviatingRequiredAccessKindForDeleteAttribute(AccessKind accessKind)
        {
            this.AccessKind = accessKind;
        }

        public AccessKind AccessKind { get; private set; }
    }
}
