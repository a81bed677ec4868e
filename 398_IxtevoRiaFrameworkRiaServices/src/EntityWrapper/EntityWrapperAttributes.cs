namespace Ixtevo.RiaFramework.RiaServices.EntityWrapper
{
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Marks a wrapper class and names the entity type it wraps; the entity service registers
    /// every class so marked as a wrapper of that entity type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DomainEntityWrapperAttribute : Attribute
    {
        public DomainEntityWrapperAttribute(Type entityType)
        {
            this.EntityType = entityType;
        }

        public Type EntityType { get; private set; }

        /// <summary>
        /// The attribute of the given wrapper type, or null when it is none.
        /// </summary>
        public static DomainEntityWrapperAttribute GetFromType(Type type)
        {
            return type == null ? null : (DomainEntityWrapperAttribute)GetCustomAttribute(type, typeof(DomainEntityWrapperAttribute), false);
        }
    }

    /// <summary>
    /// Marks a revision wrapper class and names the revision entity type it wraps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DomainEntityWrapperRevisionAttribute : Attribute
    {
        public DomainEntityWrapperRevisionAttribute(Type entityType)
        {
            this.EntityType = entityType;
        }

        public Type EntityType { get; private set; }

        public static DomainEntityWrapperRevisionAttribute GetFromType(Type type)
        {
            return type == null ? null : (DomainEntityWrapperRevisionAttribute)GetCustomAttribute(type, typeof(DomainEntityWrapperRevisionAttribute), false);
        }
    }

    /// <summary>
    /// Names, on a revision wrapper class, the wrapper class it is the revision of.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class RevisionOfDomainEntityWrapperAttribute : Attribute
    {
        public RevisionOfDomainEntityWrapperAttribute(Type entityWrapperType)
        {
            this.EntityType = entityWrapperType;
        }

        /// <summary>
        /// The wrapper type whose revision the marked class is.
        /// </summary>
        public Type EntityType { get; private set; }
    }

    /// <summary>
    /// What <see cref="RevisionOfDomainEntityWrapperAttribute"/> says of a revision wrapper type:
    /// the wrapper type it is the revision of.
    /// </summary>
    public class RevisionOfDomainEntityWrapper
    {
        private RevisionOfDomainEntityWrapper(Type entityWrapperType)
        {
            this.EntityType = entityWrapperType;
        }

        public Type EntityType { get; private set; }

        /// <summary>
        /// Null when the type is not marked.
        /// </summary>
        public static RevisionOfDomainEntityWrapper GetFromType(Type type)
        {
            var attribute = type == null ? null : (RevisionOfDomainEntityWrapperAttribute)Attribute.GetCustomAttribute(type, typeof(RevisionOfDomainEntityWrapperAttribute), false);
            return attribute == null ? null : new RevisionOfDomainEntityWrapper(attribute.EntityType);
        }
    }

    /// <summary>
    /// Marks a wrapper property that reads or writes a member of the wrapped instance itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DomainElementInstancePropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a wrapper property that is stored in a property row of the wrapped instance; a
    /// reference property names the type it refers to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public class DomainElementPropertyAttribute : Attribute
    {
        public DomainElementPropertyAttribute()
        {
        }

        public DomainElementPropertyAttribute(Type referenceType)
        {
            this.ReferenceType = referenceType;
            this.SubTypeName = referenceType != null ? referenceType.FullName : null;
        }

        public Type ReferenceType { get; private set; }

        public string SubTypeName { get; private set; }

        public static DomainElementPropertyAttribute GetFromType(MemberInfo member)
        {
            return member == null ? null : (DomainElementPropertyAttribute)GetCustomAttribute(member, typeof(DomainElementPropertyAttribute), true);
        }
    }

    /// <summary>
    /// Marks a wrapper property or method that reads the other end of a reference property: the
    /// elements of the given type and subtype whose property of the given name points here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public class InverseDomainElementPropertyAttribute : Attribute
    {
        public InverseDomainElementPropertyAttribute(Type referenceType, string subTypeName, string propertyName)
        {
            this.ReferenceType = referenceType;
            this.SubTypeName = subTypeName;
            this.PropertyName = propertyName;
        }

        public Type ReferenceType { get; private set; }

        public string SubTypeName { get; private set; }

        public string PropertyName { get; private set; }

        public static InverseDomainElementPropertyAttribute GetFromType(MemberInfo member)
        {
            return member == null ? null : (InverseDomainElementPropertyAttribute)GetCustomAttribute(member, typeof(InverseDomainElementPropertyAttribute), true);
        }
    }

    /// <summary>
    /// Marks an extension method of an entity with the wrapper type of what it returns; a
    /// method that returns the relationships of the element says so.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class ExtensionMethodWrapperTypeAttribute : Attribute
    {
        public ExtensionMethodWrapperTypeAttribute(Type entityWrapperType, bool isSemanticRship = false)
        {
            this.EntityWrapperType = entityWrapperType;
            this.IsSemanticRship = isSemanticRship;
        }

        public Type EntityWrapperType { get; private set; }

        public bool IsSemanticRship { get; private set; }

        public static ExtensionMethodWrapperTypeAttribute GetFromType(MemberInfo member)
        {
            return member == null ? null : (ExtensionMethodWrapperTypeAttribute)GetCustomAttribute(member, typeof(ExtensionMethodWrapperTypeAttribute), true);
        }
    }

    /// <summary>
    /// Marks a static class that holds extension methods for the given wrapper type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EntityWrapperExtensionAttribute : Attribute
    {
        public EntityWrapperExtensionAttribute(Type wrapperType)
        {
            this.WrapperType = wrapperType;
        }

        public Type WrapperType { get; private set; }
    }
}
