namespace Ixtevo.RiaFramework.RiaServices.RiaFilter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Applies the client's filters to the children of a view data in memory. A filter restricts
    /// the collection it names (or every collection for "*") to the elements of its context type
    /// that meet its condition; predicate conditions are judged by the predicate of that name,
    /// conditions of the query language are left to the queries that translate them.
    /// </summary>
    public static partial class FilterService
    {
        public const string ANY_COLLECTION = Filter.All;

        private static readonly Lazy<Dictionary<string, IPredicate>> _predicates = new Lazy<Dictionary<string, IPredicate>>(ReadPredicates);

        private static readonly Lazy<List<ITypeFilter>> _typeFilters = new Lazy<List<ITypeFilter>>(() =>
            KnownTypes.GetImplementations(typeof(ITypeFilter))
                      .Where(t => t.GetConstructor(Type.EmptyTypes) != null)
                      .Select(t => (ITypeFilter)Activator.CreateInstance(t))
                      .ToList());

        /// <summary>
        /// True when one of the type filters found among the application's assemblies forbids the
        /// type to the session (e.g. by the user's profile).
        /// </summary>
        public static bool IsTypeForbidden(RiaSession session, Type type)
        {
            return IsTypeForbidden(session, type?.FullName);
        }

        /// <summary>
        /// True when one of the type filters forbids the type of this full name to the session.
        /// </summary>
        public static bool IsTypeForbidden(RiaSession session, string typeFullName)
        {
            return typeFullName != null && _typeFilters.Value.Any(f => f.IsTypeForbidden(session, typeFullName));
        }

        /// <summary>
        /// Every predicate found among the application's assemblies, one per name.
        /// </summary>
        public static IEnumerable<IPredicate> CommonPredicates
        {
            get { return _predicates.Value.Values; }
        }

        /// <summary>
        /// The predicates by name that can judge elements of the given type; without a type, the
        /// global ones.
        /// </summary>
        public static Dictionary<string, IPredicate> GetAvailablePredicates(Type contextType)
        {
            return _predicates.Value.Where(p => contextType != null
                ? p.Value.ElementType.IsAssignableFrom(contextType)
                : PredicateConfigurationAttribute.GetFromType(p.Value.GetType())?.IsGlobal == true).ToDictionary(p => p.Key, p => p.Value);
        }

        public static IEnumerable<object> GetItems(RiaSession session, IEnumerable items, string roleName, IEnumerable<Filter> filter)
        {
            return GetItems<object>(session, items == null ? null : items.Cast<object>(), roleName, filter);
        }

        /// <summary>
        /// The items of the role that pass every filter for that role; null items give none.
        /// </summary>
        public static IEnumerable<T> GetItems<T>(RiaSession session, IEnumerable<T> items, string roleName, IEnumerable<Filter> filter)
        {
            if (items == null)
            {
                return new List<T>();
            }
            var roleFilters = (filter ?? Enumerable.Empty<Filter>())
                .Where(f => f != null && f.Condition != null && (roleName == ANY_COLLECTION || string.IsNullOrEmpty(f.CollectionName) || f.CollectionName == ANY_COLLECTION || f.CollectionName == roleName))
                .ToList();
            if (roleFilters.Count == 0)
            {
                return items.ToList();
            }
            return items.Where(item => roleFilters.All(f => Passes(session, f, item))).ToList();
        }

        /// <summary>
        /// The items that pass every filter, whatever collection it names.
        /// </summary>
        public static IEnumerable<T> ApplyFilter<T>(IEnumerable<T> items, RiaSession session, IEnumerable<Filter> filter)
        {
            return GetItems(session, items, ANY_COLLECTION, filter);
        }

        /// <summary>
        /// The items that pass the one filter; all of them without one.
        /// </summary>
        public static IEnumerable<T> ApplyFilter<T>(this IEnumerable<T> items, RiaSession session, Filter filter)
        {
            return ApplyFilter(items, session, filter == null ? null : new[] { filter });
        }

        private static bool Passes(RiaSession session, Filter filter, object item)
        {
            if (item == null)
            {
                return false;
            }
            object element = item is IDomainEntityWrapper && !AppliesTo(filter, item) ? ((IDomainEntityWrapper)item).GetInstance() : item;
            if (!AppliesTo(filter, element))
            {
                // A filter for another type of element leaves the element alone.
                return true;
            }
            return Evaluate(session, filter.Condition, element);
        }

        private static bool AppliesTo(Filter filter, object element)
        {
            if (string.IsNullOrEmpty(filter.ContextType) || element == null)
            {
                return true;
            }
            var type = element.GetType();
            return type.FullName == filter.ContextType
                   || type.GetInterfaces().Any(i => i.FullName == filter.ContextType)
                   || Enumerable.Repeat(type.BaseType, 1).Concat(BaseTypes(type)).Any(t => t != null && t.FullName == filter.ContextType);
        }

        private static IEnumerable<Type> BaseTypes(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                yield return t;
            }
        }

        private static bool Evaluate(RiaSession session, ConditionBase condition, object element)
        {
            var combined = condition as CombinedCondition;
            if (combined != null)
            {
                bool? result = null;
                foreach (var subCondition in combined.SubConditions)
                {
                    bool value = Evaluate(session, subCondition, element);
                    result = result == null
                        ? value
                        : subCondition.CombinationOperatorToPreviousCondition == Operator.OR ? result.Value || value
                        : subCondition.CombinationOperatorToPreviousCondition == Operator.XOR ? result.Value != value : result.Value && value;
                }
                return result ?? true;
            }
            var predicateCondition = condition as PredicateCondition;
            if (predicateCondition != null)
            {
                IPredicate predicate;
                if (predicateCondition.PredicateType == null || !_predicates.Value.TryGetValue(predicateCondition.PredicateType, out predicate))
                {
                    throw new InvalidOperationException(string.Format("Unknown predicate '{0}' in filter.", predicateCondition.PredicateType));
                }
                bool value = Evaluate(session, predicate, predicateCondition, element);
                return predicateCondition.Negate ? !value : value;
            }
            // Conditions of the query language restrict the queries that read the items.
            return true;
        }

        private const string PredicateResultsKey = "FilterService.PredicateResults";

        /// <summary>
        /// A predicate configured to use the cache is asked once a session for each element,
        /// property name and parameter.
        /// </summary>
        private static bool Evaluate(RiaSession session, IPredicate predicate, PredicateCondition condition, object element)
        {
            var configuration = PredicateConfigurationAttribute.GetFromType(predicate.GetType());
            if (session == null || configuration == null || !configuration.UseCache)
            {
                return predicate.Evaluate(session, element, condition.PropertyName, condition.Param);
            }
            Dictionary<Tuple<string, string, string, object>, bool> results;
            if (!session.TryGetExtendedSessionData(PredicateResultsKey, out results))
            {
                session.SetExtendedSessionData(PredicateResultsKey, results = new Dictionary<Tuple<string, string, string, object>, bool>());
            }
            var key = Tuple.Create(condition.PredicateType, condition.PropertyName, condition.Param, element);
            bool value;
            if (!results.TryGetValue(key, out value))
            {
                results[key] = value = predicate.Evaluate(session, element, condition.PropertyName, condition.Param);
            }
            return value;
        }

        private static Dictionary<string, IPredicate> ReadPredicates()
        {
            var predicates = new Dictionary<string, IPredicate>();
            foreach (var type in KnownTypes.GetImplementations(typeof(IPredicate)).Where(t => t.GetConstructor(Type.EmptyTypes) != null))
            {
                if (!predicates.ContainsKey(type.Name))
                {
                    predicates.Add(type.Name, (IPredicate)Activator.CreateInstance(type));
                }
            }
            return predicates;
        }
    }

    /// <summary>
    /// Forbids types (by full name) to a session.
    /// </summary>
    public interface ITypeFilter
    {
        bool IsTypeForbidden(RiaSession session, string typeFullName);
    }
}
