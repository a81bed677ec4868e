namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters
{
    using System;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    ///     Specific bit-set extensions
    /// </summary>
    public static class FilterExtensions
    {
        /// <summary>
        /// "*" selects all collections for the filter.
        /// </summary>
        private const string AllCollectionsName = "*";

        private const string IsOfTypePredicateType = "IsOfType";

        private const string AnyElementInHierarchyIsOfTypePredicateType = "AnyElementInHierarchyIsOfType";

        private const string AnyElementInHierarchyHasStereotypePredicateType = "AnyElementInHierarchyHasStereotype";

        private const string HasStereoTypeOrSubStereoTypeByNamePredicateType = "HasStereoTypeOrSubStereoTypeByName";

        private const string StereoTypeHasNamePredicateType = "StereoTypeHasName";

        private const string StereoTypeIsOrIsChildByNamePredicateType = "StereoTypeIsOrIsChildByName";

        /// <summary>
        /// Creates the all collections filter.
        /// </summary>
        /// <param name="entityOrWrapperFullTypeName">Name of the entity or wrapper full type.</param>
        /// <returns>The entity filter</returns>
        public static Filter CreateAllCollectionsFilter(this string entityOrWrapperFullTypeName)
        {
            return entityOrWrapperFullTypeName.CreateFilter(AllCollectionsName);
        }

        /// <summary>
        /// Creates the filter.
        /// </summary>
        /// <param name="entityOrWrapperFullTypeName">Name of the entity or wrapper full type.</param>
        /// <param name="collectionName">Name of the collection.</param>
        /// <returns>The entity filter</returns>
        public static Filter CreateFilter(this string entityOrWrapperFullTypeName, string collectionName)
        {
            // The context type is always IElement. The extended type name is not read, so every
            // filter built here has the same context type and differs only in CollectionName.
            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = collectionName
            };
            return filter;
        }

        /// <summary>
        /// Stereotype of the current entity must be or be derived from the provided stereotype.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddStereoTypeIsOrIsChildByNameCondition(this CombinedCondition condition, string stereoTypeName, bool negate = false)
        {
            // This overload fixes the combination operator to And.
            return AddStereoTypeIsOrIsChildByNameCondition(condition, stereoTypeName, Operator.AND, negate);
        }

        /// <summary>
        /// Stereotype of the current entity must be or be derived from the provided stereotype with a given predicate operator.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddStereoTypeIsOrIsChildByNameCondition(this CombinedCondition condition, string stereoTypeName, Operator combinationOperatorToPreviousCondition, bool negate = false)
        {
            // The predicate name is passed as a string. It must match a predicate the filter
            // engine knows, or the condition cannot be evaluated.
            return AddSubCondition(condition, StereoTypeIsOrIsChildByNamePredicateType, stereoTypeName, combinationOperatorToPreviousCondition, negate);
        }

        /// <summary>
        ///     Adds a condition which tests if any element in the hierarchy of the context element is of the given type.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="fullTypeName">The full name of the type.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddAnyElementInHierarchyIsOfTypeCondition(this CombinedCondition condition, string fullTypeName, bool negate = false)
        {
            // This overload fixes the combination operator to And.
            return AddAnyElementInHierarchyIsOfTypeCondition(condition, fullTypeName, Operator.AND, negate);
        }

        /// <summary>
        /// Adds a condition which tests if any element in the hierarchy of the context element is of the given type.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="fullTypeName">The full name of the type.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddAnyElementInHierarchyIsOfTypeCondition(this CombinedCondition condition, string fullTypeName, Operator combinationOperatorToPreviousCondition, bool negate = false)
        {
            return AddSubCondition(condition, AnyElementInHierarchyIsOfTypePredicateType, fullTypeName, combinationOperatorToPreviousCondition, negate);
        }

        /// <summary>
        /// Adds a condition which tests if any element in the hierarchy of the context element has the given stereotype.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddAnyElementInHierarchyHasStereotypeCondition(this CombinedCondition condition, string stereoTypeName, bool negate = false)
        {
            // Unlike the StereoTypeIsOrIsChild and AnyElementInHierarchyIsOfType shorthands, this
            // overload does not set CombinationOperatorToPreviousCondition. The new condition
            // keeps the PredicateCondition default.
            return AddSubCondition(condition, AnyElementInHierarchyHasStereotypePredicateType, stereoTypeName, negate);
        }

        /// <summary>
        /// Adds a condition which tests if any element in the hierarchy of the context element has the given stereotype with a given predicate operator.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddAnyElementInHierarchyHasStereotypeCondition(this CombinedCondition condition, string stereoTypeName, Operator combinationOperatorToPreviousCondition, bool negate = false)
        {
            return AddSubCondition(condition, AnyElementInHierarchyHasStereotypePredicateType, stereoTypeName, combinationOperatorToPreviousCondition, negate);
        }

        /// <summary>
        ///     Adds a condition which is using the IsOfType predicate.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="fullTypeName">The full name of the type.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddIsOfTypeCondition(this CombinedCondition condition, string fullTypeName, bool negate = false)
        {
            // No operator is set here, so the PredicateCondition default applies. Use the overload
            // with an Operator to choose And or Or explicitly.
            return AddSubCondition(condition, IsOfTypePredicateType, fullTypeName, negate);
        }

        /// <summary>
        /// Adds a condition which is using the IsOfType predicate with a given predicate operator.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="fullTypeName">The full name of the type.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddIsOfTypeCondition(this CombinedCondition condition, string fullTypeName, Operator combinationOperatorToPreviousCondition, bool negate = false)
        {
            return AddSubCondition(condition, IsOfTypePredicateType, fullTypeName, combinationOperatorToPreviousCondition, negate);
        }

        /// <summary>
        /// Adds a condition which tests if the current element has the provided stereotype or one of its children.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddHasStereoTypeOrSubStereoTypeByNameCondition(this CombinedCondition condition, string stereoTypeName, bool negate = false)
        {
            // No operator is set here either. Callers relying on And must use the overload that
            // takes an Operator.
            return AddSubCondition(condition, HasStereoTypeOrSubStereoTypeByNamePredicateType, stereoTypeName, negate);
        }

        /// <summary>
        /// Adds a condition which tests if the current element has the provided stereotype or one of its children with a given predicate operator.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddHasStereoTypeOrSubStereoTypeByNameCondition(this CombinedCondition condition, string stereoTypeName, Operator combinationOperatorToPreviousCondition, bool negate = false)
        {
            return AddSubCondition(condition, HasStereoTypeOrSubStereoTypeByNamePredicateType, stereoTypeName, combinationOperatorToPreviousCondition, negate);
        }

        /// <summary>
        /// Adds a condition which tests if the current element has the provided stereotype.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The combined condition</returns>
        public static CombinedCondition AddStereoTypeHasNameCondition(this CombinedCondition condition, string stereoTypeName, Operator combinationOperatorToPreviousCondition = Operator.AND, bool negate = false)
        {
            // ReSharper disable InvertIf
            if (condition == null)
            {
                // The other Add helpers also throw when condition is null, so a missing chain
                // start fails fast instead of being silently ignored.
                throw new ArgumentNullException(nameof(condition));
            }

            // Whitespace-only names are rejected too, but they are reported as
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(stereoTypeName))
            {
                throw new ArgumentNullException(nameof(stereoTypeName));
            }

            // The name is checked again inside GetStereoTypeHasNameCondition. The check above only
            // makes the failure happen before anything is built.
            PredicateCondition newCondition = stereoTypeName.GetStereoTypeHasNameCondition(combinationOperatorToPreviousCondition, negate);
            // The sub condition is added to the passed instance, which is returned, so calls can
            // be chained on the same object.
            condition.AddSubCondition(newCondition);
            return condition;
        }

        /// <summary>
        /// Builds a condition which tests if the current element has the provided StereoType.
        /// </summary>
        /// <param name="stereoTypeName">Name of the stereo type.</param>
        /// <param name="predicateOperator">The predicate operator.</param>
        /// <param name="negate">
        /// <para>if set to <c>true</c> [negate].</para>
        /// <para>needs to be negated <c>true</c> otherwise not.</para>
        /// </param>
        /// <returns>The condition if the StereoType name is not null</returns>
        public static PredicateCondition GetStereoTypeHasNameCondition(this string stereoTypeName, Operator predicateOperator = Operator.AND, bool negate = false)
        {
            // This is the only builder that validates its parameter. The generic AddSubCondition
            // helpers accept a null or empty param unchanged.
            if (string.IsNullOrWhiteSpace(stereoTypeName))
            {
                throw new ArgumentNullException(nameof(stereoTypeName));
            }

            PredicateCondition predicateCondition = new PredicateCondition
            {
                PredicateType = StereoTypeHasNamePredicateType,
                Param = stereoTypeName,
                CombinationOperatorToPreviousCondition = predicateOperator,
                Negate = negate
            };
            return predicateCondition;
        }

        /// <summary>
        /// Adds a simple condition to the combined condition with a provided predicate.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="predicateName">Name of the predicate.</param>
        /// <param name="param">The parameter to the predicate definition.</param>
        /// <param name="negate">Should the condition negated?</param>
        /// <returns>The combined condition with the additional sub condition</returns>
        public static CombinedCondition AddSubCondition(this CombinedCondition condition, string predicateName, string param, bool negate = false)
        {
            // ReSharper disable once InvertIf
            if (condition == null)
            {
                throw new ArgumentNullException(nameof(condition));
            }

            // This overload leaves CombinationOperatorToPreviousCondition at its default. Callers
            // that need a specific operator must use the overload below.
            condition.AddSubCondition(predicateName.GetPredicateCondition(param, negate));

            return condition;
        }

        /// <summary>
        /// Adds a simple condition to the combined condition with a provided predicate.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="predicateName">Name of the predicate.</param>
        /// <param name="param">The parameter to the predicate definition.</param>
        /// <param name="combinationOperatorToPreviousCondition">The predicate operator.</param>
        /// <param name="negate">Should the condition negated?</param>
        /// <returns>The combined condition with the additional sub condition</returns>
        public static CombinedCondition AddSubCondition(this CombinedCondition condition, string predicateName, string param, Operator combinationOperatorToPreviousCondition, bool negate = false)
        {
            if (condition == null)
            {
                throw new ArgumentNullException(nameof(condition));
            }

            // The caller's operator decides how this sub condition combines with the one added
            // before it. The first sub condition has no predecessor.
            condition.AddSubCondition(predicateName.GetPredicateCondition(param, combinationOperatorToPreviousCondition, negate));
            return condition;
        }

        /// <summary>
        /// Gets the is of type condition.
        /// </summary>
        /// <param name="predicateType">Type of the predicate.</param>
        /// <param name="negate">if set to <c>true</c> [negate].</param>
        /// <returns>The predicate condition</returns>
        public static PredicateCondition GetIsOfTypeCondition(this string predicateType, bool negate = false)
        {
            // The extended string becomes the predicate parameter, meaning the type name. The
            // predicate type is always IsOfType, and no operator is set.
            return GetPredicateCondition(IsOfTypePredicateType, predicateType, negate);
        }

        /// <summary>
        /// Builds a condition without an operator; the one that includes an operator is the
        /// overload below.
        /// </summary>
        private static PredicateCondition GetPredicateCondition(this string predicateType, string param, bool negate)
        {
            PredicateCondition predicateCondition = new PredicateCondition
            {
                PredicateType = predicateType,
                Param = param,
                Negate = negate
            };
            return predicateCondition;
        }

        private static PredicateCondition GetPredicateCondition(this string predicateType, string param, Operator combinationOperatorToPreviousCondition, bool negate)
        {
            PredicateCondition predicateCondition = new PredicateCondition
            {
                PredicateType = predicateType,
                Param = param,
                CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition,
                Negate = negate
            };
            return predicateCondition;
        }
    }
}
