/*
 * Static helpers over the NHibernate session exposed by IContext, used to load, create, save,
 * update, delete and identify entities. Results of Load and Get go through UnproxyEntity, so
 * callers receive the real entity object rather than a lazy proxy. FlushSession acts on
 * NHibernateSession, while ClearSession clears context.RiaSession.
 */
using log4net;
using NHibernate;
using NHibernate.Proxy;
using System;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class EntityManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EntityManager));

        public static EntityType Load<EntityType>(object id, IContext context) where EntityType : class, new()
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return (EntityType)Load(typeof(EntityType), id, context);
        }

        /// <summary>
        /// NHibernate's Load assumes the row exists. Because UnproxyEntity initialises the proxy at
        /// once, a missing row fails here with an ObjectNotFoundException rather than later.
        /// </summary>
        public static object Load(Type type, object id, IContext context)
        {
            return UnproxyEntity(context.NHibernateSession.Load(type, id));
        }

        public static EntityType Get<EntityType>(object id, IContext context) where EntityType : class
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return (EntityType)Get(typeof(EntityType), id, context);
        }

        /// <summary>
        /// Returns null for a missing row; only a non-null result is unproxied.
        /// </summary>
        public static object Get(Type type, object id, IContext context)
        {
            var entity = context.NHibernateSession.Get(type, id);
            if (entity != null)
            {
                entity = UnproxyEntity(entity);
            }
            return entity;
        }

        public static EntityType Build<EntityType>(IContext context)
        {
            return (EntityType)Build(typeof(EntityType), context);
        }

        /// <summary>
        /// Creates a transient instance through the type's public parameterless constructor; it is
        /// not attached to a session until Save is called.
        /// </summary>
        public static object Build(Type type, IContext context)
        {
            return Activator.CreateInstance(type);
        }

        public static void Delete(object entity, IContext context)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            context.NHibernateSession.Delete(entity);
        }

        public static void Delete(EntityIdentifier entityId, IContext context)
        {
            if (entityId == null)
            {
                throw new ArgumentNullException("entityId");
            }
            
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Resolved with Get, so a row that no longer exists is a no-op rather than an error.
            var entity = Get(entityId.Type, entityId.Id, context);
            if (entity != null)
            {
                context.NHibernateSession.Delete(entity);
            }
        }

        /// <summary>
        /// A still-lazy proxy is initialised first, which loads it from the database;
        /// GetImplementation then returns the underlying object. Non-proxy values pass through
        /// unchanged.
        /// </summary>
        public static EntityType UnproxyEntity<EntityType>(EntityType entity)
        {
            if (entity is INHibernateProxy)
            {
                var initializer = (entity as INHibernateProxy).HibernateLazyInitializer;
                if (initializer.IsUninitialized)
                {
                    initializer.Initialize();
                }

                entity = (EntityType)initializer.GetImplementation();
            }

            return entity;
        }

        public static void FlushSession(IContext context)
        {
            Log.Debug("Flushing session...");
            // Writes pending changes to the database without committing any transaction.
            context.NHibernateSession.Flush();
        }

        public static void ClearSession(IContext context)
        {
            Log.Debug("Clearing session...");
            context.RiaSession.Clear();
        }

        public static object GetIdentifier(object entity, IContext context)
        {
            // Unproxying first means GetClassMetadata receives the mapped entity class rather than
            // a generated proxy type.
            entity = UnproxyEntity(entity);
            return context.NHibernateSession.SessionFactory.GetClassMetadata(entity.GetType()).GetIdentifier(entity);
        }

        public static void Save(object entity, IContext context)
        {
            context.NHibernateSession.Save(entity);
        }

        public static void Save(object entity, IContext context, out object entityId)
        {
            context.NHibernateSession.Save(entity);
            // The id is read after Save, so identifiers generated by the save are available.
            entityId = GetIdentifier(entity, context);
        }

        public static void Update(object entity, IContext context)
        {
            context.NHibernateSession.Update(entity);
        }

        public static long GetVersion(EntityIdentifier entityIdentifier, IContext context)
        {
            var entity = Load(entityIdentifier.Type, entityIdentifier.Id, context);
            var versionProperty = entityIdentifier.Type.GetProperty("Version");

            if (versionProperty == null)
            {
                throw new ArgumentException(string.Format("Couldn't find Version property in EntityType {0}", entityIdentifier.Type.Name));
            }

            // The boxed value must unbox exactly to long; a Version property of another type, such
            // as int, throws InvalidCastException. A missing row already fails in Load above.
            return (long) versionProperty.GetValue(entity, null);
        }
    }
}
