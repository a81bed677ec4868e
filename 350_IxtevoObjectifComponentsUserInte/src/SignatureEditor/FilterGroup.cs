using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor
{
    /// <summary>
    /// Combines the registered predicates with a logical AND. Filter never changes, so it can be
    /// handed out once and still reflects later AddFilter and RemoveFilter calls.
    /// </summary>
    public class FilterGroup
    {
        private readonly List<Predicate<object>> _filters;

        public Predicate<object> Filter { get; private set; }

        public FilterGroup()
		{
            this._filters = new List<Predicate<object>>();
            // Always chain to internally defined Predicate:
            this.Filter = InternalFilter;
		}

        // The Filter Chain. For each registered Predicate invoke Filter
        //   NOTE: Predicate<T>.Invoke(T obj) returns true if the specified object meets the conditions of
        //   the Predicate. In this case the conditions are defined in each subscribed Predicate method
        //   that can potentially look like bool InternalFilter(object o) { return ((GroupData)o).Grp.GrpID > 1; }
        private bool InternalFilter(object o)
        {
            // With no predicates every object passes. Evaluation stops at the first false, and
            // later predicates are not invoked.
            foreach(Predicate<object> predicate in this._filters)
            {
                if(!predicate.Invoke(o))
                {
                    return false;
                }
            }
            return true;
        }

        public void AddFilter(Predicate<object> filter)
        {
            this._filters.Add(filter);
        }

        /// <summary>
        /// Matches by delegate equality and removes only the first match, so a predicate added
        /// twice stays active once.
        /// </summary>
        public void RemoveFilter(Predicate<object> filter)
        {
            if(this._filters.Contains(filter))
            {
                this._filters.Remove(filter);
            }
        }
    }
}
