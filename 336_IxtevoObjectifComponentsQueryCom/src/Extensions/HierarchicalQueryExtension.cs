using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    /// <summary>
    /// A derived type name, when set, takes precedence over the declared one.
    /// </summary>
    public static class HierarchicalQueryExtension
    {
        /// <summary>
        /// Should be used in all cases, except when you need the declared context type (like in the HierarchicalQueryPage)
        /// </summary>
        public static string GetEntityOrDerivedTypeFullName(this HierarchicalQuery hierarchicalQuery)
        {
            if (!string.IsNullOrWhiteSpace(hierarchicalQuery.DerivedEntityOrWrapperTypeFullName))
                return hierarchicalQuery.DerivedEntityOrWrapperTypeFullName;

            return hierarchicalQuery.EntityOrWrapperTypeFullName;
        }

        /// <summary>
        /// Should be used in all cases, except when you need the declared stereotype (like in the HierarchicalQueryPage)
        /// </summary>
        public static IStereoType GetEntityOrDerivedStereoType(this HierarchicalQuery hierarchicalQuery)
        {
            // The derived type name, not the derived stereotype, decides the choice, so a derived
            // name with a null derived stereotype gives null.
            if (!string.IsNullOrWhiteSpace(hierarchicalQuery.DerivedEntityOrWrapperTypeFullName))
                return hierarchicalQuery.DerivedContextStereoType;

            return hierarchicalQuery.ContextStereoType;
        }

        public static string GetEntityOrDerivedTypeFullName(this HierarchicalQueryJoin hierarchicalQueryJoin)
        {
            if (!string.IsNullOrWhiteSpace(hierarchicalQueryJoin.DerivedEntityOrWrapperTypeFullName))
                return hierarchicalQueryJoin.DerivedEntityOrWrapperTypeFullName;

            return hierarchicalQueryJoin.EntityOrWrapperTypeFullName;
        }

        public static IStereoType GetEntityOrDerivedStereoType(this HierarchicalQueryJoin hierarchicalQueryJoin)
        {
            // As for the query: the derived type name picks the derived stereotype, even when that
            // stereotype is null.
            if (!string.IsNullOrWhiteSpace(hierarchicalQueryJoin.DerivedEntityOrWrapperTypeFullName))
                return hierarchicalQueryJoin.DerivedContextStereoType;

            return hierarchicalQueryJoin.ContextStereoType;
        }
    }
}
