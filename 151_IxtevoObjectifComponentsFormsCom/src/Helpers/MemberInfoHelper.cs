using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers {
	/// <summary>
	/// Helper class providing static methods for working with MemberInfo.
	/// </summary>
	public static class MemberInfoHelper {
		/// <summary>
		/// Gets SubsetsAttribute for the given MemberInfo if available.
		/// </summary>
		/// <remarks>
		/// SubsetsAttribute are inherited.
		/// </remarks>
		/// <param name="memberInfo">MemberInfo</param>
		/// <returns>SubsetsAttribute or null</returns>
		public static SubsetsAttribute GetSubsetsAttribute(this MemberInfo memberInfo) {
			// Defaults to not inheriting, although the remarks say the attribute is inherited.
			return GetSubsetsAttribute(memberInfo, false);
		}

		/// <summary>
		/// Gets SubsetsAttribute for the given MemberInfo if available.
		/// </summary>
		/// <param name="memberInfo">MemberInfo</param>
		/// <param name="inherit">Flag that is it possible to inherit the Atribute from a base class</param>
		/// <returns>SubsetsAttribute or null</returns>
		public static SubsetsAttribute GetSubsetsAttribute(this MemberInfo memberInfo, bool inherit) {
			if (memberInfo == null) {
				return null;
			}

			// If several attributes are present, only the first one returned by reflection is
			// used.
			return memberInfo.GetCustomAttributes(typeof (SubsetsAttribute), inherit).FirstOrDefault() as SubsetsAttribute;
		}

		/// <summary>
		/// Gets DomainElementPropertyAttribute for the given MemberInfo if available.
		/// </summary>
		/// <param name="memberInfo">MemberInfo</param>
		/// <returns>DomainElementPropertyAttribute or null</returns>
		public static DomainElementPropertyAttribute GetDomainElementPropertyAttribute(this MemberInfo memberInfo) {
			return GetDomainElementPropertyAttribute(memberInfo, false);
		}

		/// <summary>
		/// Gets DomainElementPropertyAttribute for the given MemberInfo if available.
		/// </summary>
		/// <param name="memberInfo">MemberInfo</param>
		/// <param name="inherit">Flag that is it possible to inherit the Atribute from a base class</param>
		/// <returns>DomainElementPropertyAttribute or null</returns>
		public static DomainElementPropertyAttribute GetDomainElementPropertyAttribute(this MemberInfo memberInfo, bool inherit) {
			if (memberInfo == null) {
				return null;
			}

			return memberInfo.GetCustomAttributes(typeof(DomainElementPropertyAttribute), inherit).FirstOrDefault() as DomainElementPropertyAttribute;
		}

		/// <summary>
		/// Determines whether the member info is read only.
		/// </summary>
		/// <param name="memberInfo">The member info.</param>
		/// <returns>True if the member info is read only</returns>
		public static bool IsReadOnlyProperty(this MemberInfo memberInfo) {
			// only detect non-converted memberinfos
			if (memberInfo.Name == "Id" || memberInfo.Name == "Version") {
				// Id and Version are read-only only when declared on IElement or marked as domain
				// element instance properties. Members with these names elsewhere fall through to
				// the checks below.
				if (memberInfo.DeclaringType == typeof(IElement) || memberInfo.GetCustomAttributes(typeof(DomainElementInstancePropertyAttribute), false).Any()) {
					return true;
				}
			}
			// Inverse domain element properties are always read-only, even for non-property
			// members.
			if (memberInfo.GetCustomAttributes(typeof(InverseDomainElementPropertyAttribute), false).Any()) {
				return true;
			}

			PropertyInfo asProperty = memberInfo as PropertyInfo;
			if (asProperty == null) {
				return false;
			}

			// The property is treated as writable when it has no restriction attribute. Any form
			// kind other than ReadWrite, None included, makes it read-only.
			QueryAccessRestrictionAttribute restriction = QueryAccessRestrictionAttribute.GetFromType(asProperty);
			return restriction != null && restriction.FormAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite;
		}

		/// <summary>
		/// Determines whether the member info is read only.
		/// </summary>
		/// <param name="memberInfo">The member info.</param>
		/// <param name="checkFormAccessRestriction">Use FORM QueryAccessRestriction if true otherwise SEARCH QueryAccessRestriction</param>
		/// <returns>True if the member info is read only</returns>
		public static bool IsReadOnlyProperty(this MemberInfo memberInfo, bool checkFormAccessRestriction) {
			// only detect non-converted memberinfos
			if (memberInfo.Name == "Id" || memberInfo.Name == "Version") {
				if (memberInfo.DeclaringType == typeof(IElement) || memberInfo.GetCustomAttributes(typeof(DomainElementInstancePropertyAttribute), false).Any()) {
					return true;
				}
			}
			if (memberInfo.GetCustomAttributes(typeof(InverseDomainElementPropertyAttribute), false).Any()) {
				return true;
			}

			PropertyInfo asProperty = memberInfo as PropertyInfo;
			if (asProperty == null) {
				return false;
			}

			QueryAccessRestrictionAttribute restriction = QueryAccessRestrictionAttribute.GetFromType(asProperty);
			// The same rule as the single-argument overload, but the caller selects either the
			// form kind or the query kind. Passing true gives the single-argument result.
			return restriction != null && (checkFormAccessRestriction ? restriction.FormAccessRestrictionKind : restriction.QueryAccessRestrictionKind) != QueryAccessRestrictionKind.ReadWrite;
		}

		/// <summary>
		/// Determines whether the property accords to a ReadOnly Constrain
		/// </summary>
		/// <param name="propertyInfo">The property info.</param>
		/// <returns>true if an access restriction constraint is set to ReadOnly for the current property</returns>
		public static bool HasReadOnlyRestriction(this PropertyInfo propertyInfo) {
			if (propertyInfo == null) {
				return false;
			}

			QueryAccessRestrictionAttribute restriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
			// Only an explicit Read kind counts here. ReadWrite, None and a missing attribute all
			// return false.
			return restriction != null && restriction.FormAccessRestrictionKind == QueryAccessRestrictionKind.ReadOnly;
		}

		/// <summary>
		/// Determines whether the property has no access restriction
		/// </summary>
		/// <param name="propertyInfo">The property info.</param>
		/// <returns>true if the form access restriction of the property is set to none.</returns>
		public static bool HasNoAccessRestriction(this PropertyInfo propertyInfo) {
			if (propertyInfo == null) {
				return false;
			}

			QueryAccessRestrictionAttribute restriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
			// A missing attribute returns false, not "no restriction"; only an explicit None kind
			// returns true.
			return restriction != null && restriction.FormAccessRestrictionKind == QueryAccessRestrictionKind.ReadWrite;
		}

		/// <summary>
		/// Determines whether the member is a the built in read only relationship.
		/// </summary>
		/// <param name="memberInfo">The member info.</param>
		/// <returns>True if the member is the read only built in relationship property.</returns>
		public static bool IsBuiltInRelationshipPropertyReadOnly(this MemberInfo memberInfo) {
			if (memberInfo == null) {
				throw new ArgumentNullException("memberInfo");
			}

			// the DeclaringType is null if the IL code does not refer to a TypeDef metadata(like the PropertyMock)
			if (memberInfo.DeclaringType == null) {
				return false;
			}
			// This is the reverse of the usual check: it holds when IDependsRelationship can be
			// assigned to the declaring type, so the declaring type is IDependsRelationship itself
			// or one of its bases, not one of its implementations.
			if (memberInfo.DeclaringType.IsAssignableFrom(typeof (IDependsRelationship))) {
				if (memberInfo.Name == "ClientElement" || memberInfo.Name == "ServerElement" || memberInfo.Name == "Parent") {
					return true;
				}
			}

			// Any member declared on a supported relationship type, or on a type derived from one,
			// counts as read-only, whatever its name.
			if (FormStereoTypeFilters.SupportedRelationshipTypes.Any(type => type.IsAssignableFrom(memberInfo.DeclaringType))) {
				return true;
			}

			return false;
		}

		public static bool TryGetCollectionEntriesType(this MemberInfo collectionMemberInfo, IEnumerable<object> collection, out Type collectionEntriesType) {
			collectionEntriesType = null;

			if (collectionMemberInfo is PropertyInfo) {
				// For a property, the entry type comes from the runtime collection instance and
				// not from the declared property type. A non-generic collection object yields no
				// argument and the method returns false.
				collectionEntriesType = collection.GetType().GetGenericArguments().FirstOrDefault();
			}
			else if (collectionMemberInfo is MethodInfo asMethod) {
				// For a method, the declared return type is used, and the collection argument is
				// ignored.
				collectionEntriesType = asMethod.ReturnType.GetGenericArguments().FirstOrDefault();
			}

			return collectionEntriesType != null;
		}

		public static bool TryGetCollectionSubsetsInfo(this MemberInfo collectionMemberInfo, Type collectionEntriesType, out string subsetsPropertyName, out string subsetsSubTypeName) {
			SubsetsAttribute subsetsAttribute = collectionMemberInfo.GetSubsetsAttribute();
			if (subsetsAttribute != null) {
				subsetsPropertyName = subsetsAttribute.PropertyName;
				subsetsSubTypeName = subsetsAttribute.SubTypeName;

				// Editing in the context of SemanticElement can never result in an effect on the current Diagram or one of its ancestors.
				// An edit of a ownedElements collection might have an effect on the current Diagram if there is a Containment relationship.
				switch (subsetsPropertyName) {
					case "SemanticElement":
					case "DiagramElements":
						return false;
					// An OwnedElements edit ends here only when the entry type is not a supported
					// relationship type; a supported relationship type may be a Containment
					// relationship, so that edit falls through and returns true.
					case "OwnedElements" when !FormStereoTypeFilters.SupportedRelationshipTypeFullNames.Contains(collectionEntriesType.FullName):
						return false;
				}
			}
			else
				// Currently a DiagramElement is the only type that has the DomainElementProperty attribute:
			{
				// Without a subsets attribute, subsetsPropertyName is always null, so
				// TryQueryIsContextSource cannot consult its callback for this member. It also
				// returns true even when neither attribute is present.
				DomainElementPropertyAttribute attribute = collectionMemberInfo.GetDomainElementPropertyAttribute();
				subsetsPropertyName = null;
				subsetsSubTypeName = attribute?.SubTypeName;
			}

			return true;
		}

		public static bool TryQueryIsContextSource(this MemberInfo collectionMemberInfo, Type collectionEntriesType, bool? expectedContextIsSource, string subsetsPropertyName, Func<string, bool> contextIsSource, out bool isContextSource) {
			if (collectionEntriesType.IsLegacyRelationshipPropertySource(collectionMemberInfo)) {
				isContextSource = true;
			}
			else if (collectionEntriesType.IsLegacyRelationshipPropertyTarget(collectionMemberInfo)) {
				isContextSource = false;
			}
			else {
				// Used only when neither legacy check matched. Without a subsets property name the
				// context is taken to be the target and the callback is never invoked.
				isContextSource = subsetsPropertyName != null && contextIsSource(subsetsPropertyName);
			}

			// A null expectation accepts either direction. Otherwise the query fails when the
			// computed direction differs, e.g. expected true but computed false returns false,
			// while isContextSource still carries the computed value.
			return (expectedContextIsSource == null) || (expectedContextIsSource == isContextSource);
		}
	}
}
