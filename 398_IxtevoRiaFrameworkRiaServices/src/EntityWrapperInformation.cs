namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// What the entity service knows of one wrapper class: the entity type it wraps, the property
    /// that holds the instance and the constructors for a new or an existing entity.
    /// </summary>
    public class EntityWrapperInformation
    {
        private static readonly Lazy<Dictionary<string, EntityWrapperInformation>> _wrappers =
            new Lazy<Dictionary<string, EntityWrapperInformation>>(ReadWrappers);

        private EntityWrapperInformation(Type wrapperType, Type entityType, bool isRevision)
        {
            this.WrapperType = wrapperType;
            this.EntityType = entityType;
            this.IsRevisionWrapper = isRevision;
            this.InstanceProperty = wrapperType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Instance);
            this.ConstructorForExistingEntityWrapper = wrapperType.GetConstructors()
                .FirstOrDefault(c =>
                {
                    var parameters = c.GetParameters();
                    return parameters.Length == 2 && parameters[0].ParameterType == typeof(RiaSession) && parameters[1].ParameterType.IsAssignableFrom(entityType);
                });
            this.ConstructorForNewEntityWrapper = wrapperType.GetConstructor(new[] { typeof(RiaSession) });
        }

        public Type WrapperType { get; private set; }

        public Type EntityType { get; private set; }

        public string EntityTypeFullName
        {
            get { return this.EntityType.FullName; }
        }

        public bool IsRevisionWrapper { get; private set; }

        public PropertyInfo InstanceProperty { get; private set; }

        /// <summary>
        /// The constructor (RiaSession, entity) that wraps an existing entity.
        /// </summary>
        public ConstructorInfo ConstructorForExistingEntityWrapper { get; private set; }

        /// <summary>
        /// The constructor (RiaSession) that creates a new entity with its wrapper.
        /// </summary>
        public ConstructorInfo ConstructorForNewEntityWrapper { get; private set; }

        internal static IEnumerable<EntityWrapperInformation> All
        {
            get { return _wrappers.Value.Values; }
        }

        internal static bool TryGet(string wrapperTypeFullName, out EntityWrapperInformation information)
        {
            information = null;
            return wrapperTypeFullName != null && _wrappers.Value.TryGetValue(wrapperTypeFullName, out information);
        }

        /// <summary>
        /// True when the type is a wrapper class the entity service knows.
        /// </summary>
        public static bool IsKnownEntityWrapperInstanceType(Type type)
        {
            EntityWrapperInformation information;
            return type != null && TryGet(type.FullName, out information);
        }

        /// <summary>
        /// The revision wrapper class of a wrapper class (the one marked as its revision), or null.
        /// </summary>
        public static Type GetRelatedEntityWrapperRevisionType(Type entityWrapperType)
        {
            if (entityWrapperType == null)
            {
                return null;
            }
            return All.Where(i => i.IsRevisionWrapper)
                      .Select(i => i.WrapperType)
                      .FirstOrDefault(t =>
                      {
                          var revisionOf = RevisionOfDomainEntityWrapper.GetFromType(t);
                          return revisionOf != null && revisionOf.EntityType == entityWrapperType;
                      });
        }

        private static Dictionary<string, EntityWrapperInformation> ReadWrappers()
        {
            var wrappers = new Dictionary<string, EntityWrapperInformation>();
            foreach (var type in KnownTypes.GetImplementations(typeof(IDomainEntityWrapper)))
            {
                var wrapperAttribute = DomainEntityWrapperAttribute.GetFromType(type);
                if (wrapperAttribute != null && wrapperAttribute.EntityType != null)
                {
                    wrappers[type.FullName] = new EntityWrapperInformation(type, wrapperAttribute.EntityType, false);
                    continue;
                }
                var revisionAttribute = DomainEntityWrapperRevisionAttribute.GetFromType(type);
                if (revisionAttribute != null && revisionAttribute.EntityType != null)
                {
                    wrappers[type.FullName] = new EntityWrapperInformation(type, revisionAttribute.EntityType, true);
                }
            }
            return wrappers;
        }
    }
}
