// Test helpers: an NHibernate session and session factory without a database (the entities'
// mappings and a database are issue 21's). The session holds its entities in a list; each mapped
// type lists the properties its mapping would map, read and written through their fields as
// NHibernate's field access does.
namespace EntitiesExportImport.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Engine;
    using NHibernate.Metadata;
    using NHibernate.Type;
    using IType = NHibernate.Type.IType;

    /// <summary>An interface answered by name: a method or property getter's name and arguments give its result.</summary>
    internal class Stand : RealProxy, IRemotingTypeInfo
    {
        private readonly Func<string, object[], object> _answer;

        private Stand(Type type, Func<string, object[], object> answer) : base(type) { _answer = answer; }

        public static T Of<T>(Func<string, object[], object> answer) => (T)new Stand(typeof(T), answer).GetTransparentProxy();

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o) => fromType.IsInterface;

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            try { return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call); }
            catch (Exception ex) { return new ReturnMessage(ex, call); }
        }
    }

    internal class MappedSession
    {
        private const string OwnedElementsRole = "IElement.OwnedElements";
        private readonly Dictionary<Type, (string Name, IType Type, bool Nullable, CascadeStyle Cascade)[]> _mappings;
        private long _lastId;

        public readonly List<object> Stored = new List<object>();

        /// <param name="mapped">A session factory built from the entities' own mappings, answering for the stand-in's metadata.</param>
        public MappedSession(ISessionFactory mapped = null)
        {
            var element = new[]
            {
                ("Name", (IType)NHibernateUtil.String, true, CascadeStyle.None),
                ("Uuid", NHibernateUtil.Guid, false, CascadeStyle.None),
                ("Ouid", NHibernateUtil.Guid, false, CascadeStyle.None),
                ("Cuid", NHibernateUtil.Guid, false, CascadeStyle.None),
                ("Stub", NHibernateUtil.Boolean, false, CascadeStyle.None),
                ("Owner", new ManyToOneType(typeof(IElement).AssemblyQualifiedName), true, CascadeStyle.None),
                ("StereoType", new ManyToOneType(typeof(IStereoType).AssemblyQualifiedName), false, CascadeStyle.None),
                ("OwnedElements", new GenericBagType<IElement>(OwnedElementsRole, null), true, CascadeStyle.Delete),
            };
            _mappings = new Dictionary<Type, (string, IType, bool, CascadeStyle)[]>
            {
                [typeof(IElement)] = element,
                [typeof(Organization)] = element.Concat(new[] { ("ShortName", (IType)NHibernateUtil.String, true, CascadeStyle.None) }).ToArray(),
                [typeof(Project)] = element.Concat(new[]
                {
                    ("ProjectKind", NHibernateUtil.Enum(typeof(ProjectKind)), false, CascadeStyle.None),
                    ("IsPublic", (IType)NHibernateUtil.Boolean, false, CascadeStyle.None),
                    ("MaxFileSize", NHibernateUtil.Double, true, CascadeStyle.None),
                }).ToArray(),
                [typeof(IStereoType)] = element.Take(5).ToArray(),
            };

            var ownedElements = Stand.Of<NHibernate.Persister.Collection.ICollectionPersister>((name, args) =>
                name == "get_ElementType" ? new ManyToOneType(typeof(IElement).AssemblyQualifiedName)
                : name == "get_IsInverse" ? (object)true : throw new NotSupportedException(name));
            var metadata = _mappings.Keys.ToDictionary(t => t.FullName, Metadata);
            var factory = mapped ?? Stand.Of<ISessionFactory>((name, args) =>
                name == "GetClassMetadata" ? metadata[((Type)args[0]).FullName]
                : name == "GetAllClassMetadata" ? metadata.ToDictionary(m => m.Key, m => m.Value)
                : name == "GetCollectionMetadata" && (string)args[0] == OwnedElementsRole ? (object)ownedElements
                : throw new NotSupportedException(name));
            Session = Stand.Of<ISession>((name, args) =>
                name == "get_SessionFactory" ? factory
                : name == "Get" || name == "Load" ? Stored.FirstOrDefault(e => ((Type)args[0]).IsInstanceOfType(e) && Id(e).Equals(args[1]))
                : name == "Save" ? Save(args[0])
                : throw new NotSupportedException(name));
        }

        public ISession Session { get; }

        public object Save(object entity)
        {
            Field(entity.GetType(), "Id").SetValue(entity, ++_lastId);
            ((ILifecycle)entity).OnSave(null);
            Stored.Add(entity);
            return _lastId;
        }

        private static object Id(object entity) => Field(entity.GetType(), "Id").GetValue(entity);

        private static FieldInfo Field(Type type, string property)
        {
            var name = "_" + char.ToLowerInvariant(property[0]) + property.Substring(1);
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null) { return field; }
            }
            throw new MissingFieldException(name);
        }

        private IClassMetadata Metadata(Type type)
        {
            var properties = _mappings[type];
            var names = properties.Select(p => p.Name).ToArray();
            return Stand.Of<IClassMetadata>((name, args) =>
            {
                switch (name)
                {
                    case "get_MappedClass": return type;
                    case "get_PropertyNames": return names;
                    case "get_PropertyTypes": return properties.Select(p => p.Type).ToArray();
                    case "get_PropertyNullability": return properties.Select(p => p.Nullable).ToArray();
                    case "get_PropertyCascadeStyles": return properties.Select(p => p.Cascade).ToArray();
                    case "get_IsVersioned": return false;
                    case "GetPropertyType": return properties.Single(p => p.Name == (string)args[0]).Type;
                    case "GetPropertyValue": return Field(args[0].GetType(), (string)args[1]).GetValue(args[0]);
                    case "SetPropertyValue": Field(args[0].GetType(), (string)args[1]).SetValue(args[0], args[2]); return null;
                    case "GetIdentifier": return Id(args[0]);
                    default: throw new NotSupportedException(name);
                }
            });
        }
    }
}
