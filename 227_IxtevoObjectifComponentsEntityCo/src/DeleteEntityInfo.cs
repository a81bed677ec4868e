/*
 * Lets an NHibernate SQL query pass a DataTable as a SQL Server table-valued parameter.
 * SetStructured attaches the value with a shared DeleteEntityInfoType. NHibernate asks that type
 * for SqlTypes and GetColumnSpan, reserves one parameter of DbType.Object, and later calls
 * NullSafeSet. NullSafeSet switches that parameter to SqlDbType.Structured, sets the table type
 * name "EntityToDelete" and passes the value through. Almost every other IType member throws
 * NotSupportedException, so the type can fill a query parameter but cannot map a property, read a
 * result column or take part in comparison and caching.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.Type;
using System.Data.SqlClient;
using System.Data.Common;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    public static class DeleteEntityInfoExtensions
    {
        /// <summary>
        /// Binds the DataTable under the given parameter name with the shared DeleteEntityInfoType
        /// and returns the same query for chaining. In NullSafeSet the table itself becomes the
        /// SqlParameter value.
        /// </summary>
        public static IQuery SetStructured(this IQuery query, string name, DataTable dt)
        {
            return query.SetParameter(name, dt, StructuredType);
        }

        /// <summary>
        /// Binds an object array under the given name through the same shared type instance that
        /// SetStructured uses.
        /// </summary>
        public static IQuery SetOracleStructured(this IQuery query, string name, object[] dt)
        {
            return query.SetParameter(name, dt, StructuredType);
        }

        /// <summary>
        /// One instance serves every query. It keeps no per-call state, since each binding arrives
        /// through NullSafeSet arguments and the only field is the static SqlType array.
        /// </summary>
        private static readonly DeleteEntityInfoType StructuredType = new DeleteEntityInfoType();
    }

    /// <summary>
    /// Implements just enough of IType for NHibernate to allocate and fill one query parameter. The
    /// members that would map, compare, copy, cache or read values throw NotSupportedException.
    /// </summary>
    public class DeleteEntityInfoType : IType, ICacheAssembler
    {
        /// <summary>
        /// One column of DbType.Object, a placeholder type for the parameter NHibernate creates.
        /// NullSafeSet then switches that parameter to SqlDbType.Structured.
        /// </summary>
        private static readonly SqlType[] Type = new SqlType[] { new SqlType(DbType.Object) };

        # region IType Interface Members

        /// <summary>
        /// The async members throw as well, NullSafeSetAsync included. The type can therefore be
        /// bound only through synchronous execution, such as the List calls in
        /// EntityConflictExtensions.
        /// </summary>
        public System.Threading.Tasks.Task<object> DisassembleAsync(object value, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> AssembleAsync(object cached, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task BeforeAssembleAsync(object cached, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public object Disassemble(object value, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        public object Assemble(object cached, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        public void BeforeAssemble(object cached, ISessionImplementor session)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<bool> IsDirtyAsync(object old, object current, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<bool> IsDirtyAsync(object old, object current, bool[] checkable, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<bool> IsModifiedAsync(object oldHydratedState, object currentState, bool[] checkable, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> NullSafeGetAsync(DbDataReader rs, string[] names, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> NullSafeGetAsync(DbDataReader rs, string name, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task NullSafeSetAsync(DbCommand st, object value, int index, bool[] settable, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task NullSafeSetAsync(DbCommand st, object value, int index, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> HydrateAsync(DbDataReader rs, string[] names, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> ResolveIdentifierAsync(object value, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> SemiResolveAsync(object value, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> ReplaceAsync(object original, object target, ISessionImplementor session, object owner, System.Collections.IDictionary copiedAlready, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<object> ReplaceAsync(object original, object target, ISessionImplementor session, object owner, System.Collections.IDictionary copyCache, ForeignKeyDirection foreignKeyDirection, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
        # endregion

        # region ICacheAssembler Interface Members

        /// <summary>
        /// The array length must agree with GetColumnSpan: one entry, one parameter slot.
        /// </summary>
        public SqlType[] SqlTypes(NHibernate.Engine.IMapping mapping)
        {
            // Define input parameter type for the stored procedure
            return Type;
        }

        /// <summary>
        /// Returning 1 makes NHibernate reserve exactly one positional parameter, so the whole
        /// table travels as a single value.
        /// </summary>
        public int GetColumnSpan(NHibernate.Engine.IMapping mapping)
        {
            // Prepared statements build since hibernate 3.0 (!) need this method, because the parameters for the preprared statements is generated with this snippet:
            // builder.AddParameter(NParameters()) where
            // NParameters() is loop from 0 to GetColumnSpan()
            return 1;
        }

        /// <summary>
        /// The dirty-check and reading members below throw, so this type cannot back a mapped
        /// property or a result column.
        /// </summary>
        public bool IsDirty(object old, object current, ISessionImplementor session)
        {
            throw new NotSupportedException();
        }

        public bool IsDirty(object old, object current, bool[] checkable, ISessionImplementor session)
        {
            throw new NotSupportedException();
        }

        public bool IsModified(object oldHydratedState, object currentState, bool[] checkable, ISessionImplementor session)
        {
            throw new NotSupportedException();
        }

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        public object NullSafeGet(DbDataReader rs, string name, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ignores settable and binds exactly as the four-argument overload does.
        /// </summary>
        public void NullSafeSet(DbCommand st, object value, int index, bool[] settable, ISessionImplementor session)
        {
            // dirty...
            var sqlCommand = st as SqlCommand;
            // Only SqlCommand exposes SqlDbType and TypeName. For any other command the method
            // returns without setting a type or value on the parameter.
            if (sqlCommand == null)
                return;
            // binding the new created structured paramter with the stored procedure
            sqlCommand.Parameters[index].SqlDbType = SqlDbType.Structured;
            sqlCommand.Parameters[index].TypeName = "EntityToDelete";
            // The value object is passed unchanged. For SetStructured that is the DataTable, whose
            // rows form the table-valued parameter.
            sqlCommand.Parameters[index].Value = value;
        }

        public void NullSafeSet(DbCommand st, object value, int index, ISessionImplementor session)
        {
            // Same binding as the settable overload above.
            var sqlCommand = st as SqlCommand;
            if (sqlCommand == null)
                return;
            // binding the new created structured paramter with the stored procedure
            sqlCommand.Parameters[index].SqlDbType = SqlDbType.Structured;
            sqlCommand.Parameters[index].TypeName = "EntityToDelete";
            sqlCommand.Parameters[index].Value = value;
        }

        /// <summary>
        /// ToLoggableString, DeepCopy, Hydrate and the resolve and replace members all throw.
        /// Nothing may need to copy, log or rebuild a value of this type.
        /// </summary>
        public string ToLoggableString(object value, NHibernate.Engine.ISessionFactoryImplementor factory)
        {
            throw new NotSupportedException();
        }

        public object DeepCopy(object val, ISessionFactoryImplementor factory)
        {
            throw new NotSupportedException();
        }

        public object Hydrate(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        public object ResolveIdentifier(object value, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        public object SemiResolve(object value, ISessionImplementor session, object owner)
        {
            throw new NotSupportedException();
        }

        public object Replace(object original, object target, ISessionImplementor session, object owner, System.Collections.IDictionary copiedAlready)
        {
            throw new NotSupportedException();
        }

        public object Replace(object original, object target, ISessionImplementor session, object owner, System.Collections.IDictionary copyCache, ForeignKeyDirection foreignKeyDirection)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Equality, hashing and ordering throw, so any NHibernate path that compares or hashes
        /// values of this type, such as query-cache keys, raises NotSupportedException. The queries
        /// in EntityConflictExtensions are not set cacheable.
        /// </summary>
        public bool IsSame(object x, object y)
        {
            throw new NotSupportedException();
        }

        public bool IsEqual(object x, object y)
        {
            throw new NotSupportedException();
        }

        public bool IsEqual(object x, object y, ISessionFactoryImplementor factory)
        {
            throw new NotSupportedException();
        }

        public int GetHashCode(object x)
        {
            throw new NotSupportedException();
        }

        public int GetHashCode(object x, ISessionFactoryImplementor factory)
        {
            throw new NotSupportedException();
        }

        public int Compare(object x, object y)
        {
            throw new NotSupportedException();
        }

        public IType GetSemiResolvedType(ISessionFactoryImplementor factory)
        {
            throw new NotSupportedException();
        }

        public bool[] ToColumnNullness(object value, NHibernate.Engine.IMapping mapping)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Name and ReturnedClass throw, unlike IsCollectionType below.
        /// </summary>
        public string Name
        {
            get { throw new NotSupportedException(); }
        }

        public Type ReturnedClass
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsMutable
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsAssociationType
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The one classification property that answers instead of throwing: it reports this as a
        /// collection type.
        /// </summary>
        public bool IsCollectionType
        {
            get { return true; }
        }

        public bool IsComponentType
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsEntityType
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsAnyType
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
