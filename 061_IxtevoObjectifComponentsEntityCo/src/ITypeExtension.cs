/*
 * Answers questions about model types: whether they are generic or flagged abstract, name lookup
 * that widens outward through owners, a dotted namespace, and the elements that reference a type.
 * That last query is answered by three Criteria queries over attributes, method return types and
 * parameters. Their results go into one dictionary keyed by Id, so duplicates collapse.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class ITypeExtension
	{
		public static bool IsGeneric(this IType type)
		{
			return (type.TypeParameters.Count != 0);
		}

		public static bool IsAbstract(this IType type, IElement contextProjectOrOrganization)
		{
			// Only the exact string "yes" counts as abstract; any other value, or null, gives
			// false.
			return (type.GetPropertyValueAsString("abstract", contextProjectOrOrganization) == "yes");
		}

		public static IType FindTypeByName(this IType type, string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			// Lookup order is the type itself, then its type parameters by exact name, then the
			// owning type or package. Names found in inner scopes therefore win over outer ones.
			if (type.TechnicalName == typeName)
			{
				return type;
			}
			IType tp = null;
			tp = type.TypeParameters.FirstOrDefault(c => string.Equals(c.TechnicalName, typeName));
			if (tp != null)
			{
				return tp;
			}
			if (type.Owner == null)
			{
				return null;
			}
			if (type.Owner is IType)
			{
				return ((IType)type.Owner).FindTypeByName(typeName);
			}
			if (type.Owner is IPackage)
			{
				return ((IPackage)type.Owner).FindTypeByName(typeName);
			}

			return null;
		}

		public static string GetNamespaceName(this IType type, IElement contextProjectOrOrganization)
		{
			string result = null;
			// Prepends owner type names from inner to outer, so Inner owned by Outer gives
			// "Outer.Inner".
			for (IType c = type; c != null; c = c.Owner as IType)
			{
				result = c.TechnicalName + (string.IsNullOrEmpty(result) ? "" : ("." + result));
			}
			// The enclosing package's namespace goes in front, so package namespace "a.b" gives
			// "a.b.Outer.Inner".
			result = type.GetEnclosingPackage().GetNamespaceName(contextProjectOrOrganization) + (string.IsNullOrEmpty(result) ? "" : ("." + result));
			if (string.IsNullOrEmpty(result))
			{
				result = type.TechnicalName;
			}
			return result;
		}

		public static IList<IElement> GetTypeReferences(this IType type, RiaFramework.RiaServices.RiaSession session)
		{
			NHibernate.ISession config = session.GetNHibernateSession();
			return type.GetTypeReferences(config);
		}

		public static IList<IElement> GetTypeReferences(this IType type, NHibernate.ISession session)
		{
			// Keyed by Id, so an element that references the type through several roles is listed
			// once.
			IDictionary<long, IElement> references = new Dictionary<long, IElement>();
			type.AddTypeReferences<IAttribute>(session, "Type", references);
			type.AddTypeReferences<IMethod>(session, "ReturnType", references);
			// For parameters, the parameter's Owner is recorded instead of the parameter itself.
			type.AddTypeReferences<IParameter>(session, "Type", references, true);
			return references.Values.ToList();
		}

		private static void AddTypeReferences<TTypeReference>(this IType type, NHibernate.ISession session, string roleName,
			IDictionary<long, IElement> references, bool addParentAsReference = false)
			where TTypeReference : RiaFramework.RiaServices.IElementEntity
		{
			foreach (IElement typeReference in session.CreateCriteria(typeof (TTypeReference)).Add(Restrictions.Eq(roleName, type)).List<IElement>())
			{
				// References whose Owner is null are skipped.
				IElement reference = (addParentAsReference ? typeReference.Owner : typeReference);
				IElement alreadyContainedReference;
				if (reference != null && !references.TryGetValue(reference.Id, out alreadyContainedReference))
				{
					references.Add(reference.Id, reference);
				}
			}
		}
	}
}
