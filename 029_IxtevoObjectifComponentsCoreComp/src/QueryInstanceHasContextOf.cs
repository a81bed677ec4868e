/*
 * Checks a query instance's context against a param of the form "ElementFullName" or
 * "ElementFullName|StereoTypeName". The full name must equal the query type's
 * ContextElementFullName. For Artifact and ArtifactRelationship contexts, a further check on the
 * query type's context stereotype can also apply.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class QueryInstanceHasContextOf : PredicateBase<QueryInstance>
	{
		public override bool Invoke(RiaSession session, QueryInstance element, string propertyName, string param)
		{
			if (string.IsNullOrEmpty(param))
			{
				return false;
			}

			string[] splittedParameter = param.Split('|');
			string elementFullName = splittedParameter[0];
			IStereoType contextStereoType = null;

			// A stereotype is looked up only when the split yields exactly two parts; one part, or
			// three or more, leaves it null.
			if (splittedParameter.Length == 2)
			{
				string contextStereoTypeName = splittedParameter[1];
				contextStereoType = GetContextStereoType(session, element, contextStereoTypeName);
			}

			if (elementFullName != element.QueryType.ContextElementFullName)
			{
				return false;
			}
			else if (
				   (contextStereoType != null) 
				&& 
				elementFullName == typeof(Artifact).FullName || elementFullName == typeof(ArtifactRelationship).FullName
				)
			{
				// Fails when the query type has no context stereotype, or when a stereotype was
				// resolved from param and differs from it.
				if (
					   (element.QueryType.ContextStereoType == null)
					|| (
					     (contextStereoType != null)
					     && (!contextStereoType.Equals(element.QueryType.ContextStereoType))
				        )
					)
				{ 
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Resolves the name against the session's context for the query instance, which must be a
		/// Project or an Organization; any other context, or an unknown name, throws.
		/// </summary>
		private static IStereoType GetContextStereoType(RiaSession session, QueryInstance contextElement, string contextStereoTypeName)
		{
			IStereoType contextStereoType = null;
			IElement context = session.GetContext(contextElement);
			if (context is Project project)
			{
				contextStereoType = project.GetStereoTypeByName(session, contextStereoTypeName);
			}
			var organization = context as Organization;
			if (organization != null)
			{
				contextStereoType = organization.GetStereoTypeByName(session, contextStereoTypeName);
			}

			if (contextStereoType == null)
			{
				throw new Exception(string.Format("StereoType {0} does not exist.", contextStereoTypeName));
			}

			return contextStereoType;
		}
	}
}
