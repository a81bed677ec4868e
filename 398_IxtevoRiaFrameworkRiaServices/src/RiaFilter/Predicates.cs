namespace Ixtevo.RiaFramework.RiaServices.RiaFilter
{
    using System;

    /// <summary>
    /// A predicate a filter condition names by its class name (PredicateCondition.PredicateType).
    /// </summary>
    public interface IPredicate
    {
        /// <summary>
        /// The type of the elements the predicate can judge.
        /// </summary>
        Type ElementType { get; }

        bool Evaluate(RiaSession session, object element, string propertyName, string param);
    }

    /// <summary>
    /// A predicate over elements of type T with the condition's property name and parameter.
    /// </summary>
    public abstract class PredicateBase<T> : IPredicate
    {
        public Type ElementType
        {
            get { return typeof(T); }
        }

        public abstract bool Invoke(RiaSession session, T element, string propertyName, string param);

        /// <summary>
        /// An element of another type does not satisfy the predicate.
        /// </summary>
        public bool Evaluate(RiaSession session, object element, string propertyName, string param)
        {
            return element is T && this.Invoke(session, (T)element, propertyName, param);
        }
    }

    /// <summary>
    /// A predicate over elements of type T that needs no parameter.
    /// </summary>
    public abstract class StaticPredicateBase<T> : IPredicate
    {
        public Type ElementType
        {
            get { return typeof(T); }
        }

        public abstract bool Invoke(RiaSession session, T element);

        public bool Evaluate(RiaSession session, object element, string propertyName, string param)
        {
            return element is T && this.Invoke(session, (T)element);
        }
    }

    /// <summary>
    /// How a predicate is offered: a programmable-only predicate is used by code and filters but
    /// not listed to the user, a server-only one is not offered to the client; a global one is
    /// available where no context type is given; the results of one that uses the cache are kept
    /// for the session.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class PredicateConfigurationAttribute : Attribute
    {
        public PredicateConfigurationAttribute(bool isProgrammableOnly = false, bool inverse = false, bool useCache = false, bool isGlobal = false, bool isServerOnly = false)
        {
            this.IsProgrammableOnly = isProgrammableOnly;
            this.Inverse = inverse;
            this.UseCache = useCache;
            this.IsGlobal = isGlobal;
            this.IsServerOnly = isServerOnly;
        }

        public bool IsProgrammableOnly { get; private set; }

        public bool Inverse { get; private set; }

        public bool UseCache { get; private set; }

        public bool IsGlobal { get; private set; }

        public bool IsServerOnly { get; private set; }

        public static PredicateConfigurationAttribute GetFromType(Type type)
        {
            return type == null ? null : (PredicateConfigurationAttribute)GetCustomAttribute(type, typeof(PredicateConfigurationAttribute), false);
        }
    }
}
