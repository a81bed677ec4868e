namespace Ixtevo.RiaFramework.RiaServices.RiaFilter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Builds the SQL where fragment of a <see cref="SqlCondition"/> whose Type names the builder.
    /// The fragment writes {ContextTableWithIdentifier} where the id column of the context table
    /// goes; the query that takes the fragment puts its own column there.
    /// </summary>
    public interface ISqlFilterFragmentBuilder
    {
        /// <summary>The Type a condition gives to be built by this builder (its class name).</summary>
        string ConditionTypeName { get; }

        Type SupportedConditionType { get; }

        Type ContextEntityType { get; }

        /// <summary>The navigation path from the context table to the table the fragment is on; null for the context table.</summary>
        string JoinNavigationPath { get; }

        string JoinEntityTypeName { get; }

        bool IsAvailableInSessionContext(RiaSession session);

        string GetWhereConditionFragment(RiaSession session, SimpleCondition condition);
    }

    /// <summary>
    /// A fragment builder for conditions of type TCondition on entities of type TEntity.
    /// </summary>
    public abstract class SqlFilterFragmentBuilderBase<TCondition, TEntity> : ISqlFilterFragmentBuilder
        where TCondition : SimpleCondition
    {
        public const string ContextTableWithIdentifier = "{ContextTableWithIdentifier}";

        public virtual string ConditionTypeName
        {
            get { return this.GetType().Name; }
        }

        public Type SupportedConditionType
        {
            get { return typeof(TCondition); }
        }

        public Type ContextEntityType
        {
            get { return typeof(TEntity); }
        }

        public string JoinNavigationPath { get; protected set; }

        public string JoinEntityTypeName { get; protected set; }

        public abstract bool IsAvailableInSessionContext(RiaSession session);

        protected abstract string GetWhereConditionFragment(RiaSession session, TCondition condition);

        string ISqlFilterFragmentBuilder.GetWhereConditionFragment(RiaSession session, SimpleCondition condition)
        {
            return this.GetWhereConditionFragment(session, (TCondition)condition);
        }
    }

    /// <summary>
    /// Where a fragment builder may be used: in tree queries, in query instances, and whether it
    /// is offered for selection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SqlFilterFragmentBuilderConfigurationAttribute : Attribute
    {
        public SqlFilterFragmentBuilderConfigurationAttribute(bool isAvailableForTreeQuery, bool isAvailableForQueryInstance, bool isSelectable)
        {
            this.IsAvailableForTreeQuery = isAvailableForTreeQuery;
            this.IsAvailableForQueryInstance = isAvailableForQueryInstance;
            this.IsSelectable = isSelectable;
        }

        public bool IsAvailableForTreeQuery { get; private set; }

        public bool IsAvailableForQueryInstance { get; private set; }

        public bool IsSelectable { get; private set; }

        public static SqlFilterFragmentBuilderConfigurationAttribute GetFromType(Type builderType)
        {
            return builderType == null ? null : (SqlFilterFragmentBuilderConfigurationAttribute)GetCustomAttribute(builderType, typeof(SqlFilterFragmentBuilderConfigurationAttribute));
        }
    }

    public static partial class FilterService
    {
        private static readonly Lazy<List<Type>> _sqlFilterFragmentBuilderTypes = new Lazy<List<Type>>(() =>
            KnownTypes.GetImplementations(typeof(ISqlFilterFragmentBuilder)).Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList());

        /// <summary>
        /// A new builder (builders keep the join of their last fragment) named by a condition's
        /// Type, by class name or full name; null when there is none.
        /// </summary>
        public static ISqlFilterFragmentBuilder GetSpecificSqlFilterFragmentBuilder(string conditionType)
        {
            var type = conditionType == null ? null : _sqlFilterFragmentBuilderTypes.Value.FirstOrDefault(t => t.FullName == conditionType || t.Name == conditionType);
            return type == null ? null : (ISqlFilterFragmentBuilder)Activator.CreateInstance(type);
        }

        public static IEnumerable<ISqlFilterFragmentBuilder> GetSqlFilterFragmentBuildersForTreeQuery(Type contextType)
        {
            return GetSelectableSqlFilterFragmentBuilders(contextType, a => a.IsAvailableForTreeQuery);
        }

        public static IEnumerable<ISqlFilterFragmentBuilder> GetSqlFilterFragmentBuildersForQueryInstance(Type contextType)
        {
            return GetSelectableSqlFilterFragmentBuilders(contextType, a => a.IsAvailableForQueryInstance);
        }

        private static IEnumerable<ISqlFilterFragmentBuilder> GetSelectableSqlFilterFragmentBuilders(Type contextType, Func<SqlFilterFragmentBuilderConfigurationAttribute, bool> isAvailable)
        {
            var builders = new List<ISqlFilterFragmentBuilder>();
            foreach (var type in _sqlFilterFragmentBuilderTypes.Value)
            {
                var configuration = SqlFilterFragmentBuilderConfigurationAttribute.GetFromType(type);
                if (configuration == null || !configuration.IsSelectable || !isAvailable(configuration))
                {
                    continue;
                }
                var builder = (ISqlFilterFragmentBuilder)Activator.CreateInstance(type);
                if (contextType != null && builder.ContextEntityType.IsAssignableFrom(contextType))
                {
                    builders.Add(builder);
                }
            }
            return builders;
        }
    }
}
