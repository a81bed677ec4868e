/*
 * Finds the glossary that belongs to a Project or Organization and returns it as
 * GlossaryWindowData view data. ExecuteCommand picks one of two lookups by operation id.
 * GetOrCreateGlossary takes the owner from contextEntity and, if the owner has no glossary,
 * creates one, links it and saves it. GetGlossary takes the owner from the session context and
 * never creates one. Other owner types or ids throw.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices
{
	public class GlossaryService : IModelService
	{
		public ViewData GetOrCreateGlossary(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			Glossary glossary = null;
			if (contextEntity is Project)
			{
				glossary = (contextEntity as Project).Glossary;
			}
			else if (contextEntity is Organization)
			{
				glossary = (contextEntity as Organization).Glossary;
			}
			else
			{
				throw new Exception("contextEntity-Type is not supported.");
			}

			if (glossary == null)
			{
				// create a new glossary
				glossary = new Glossary();
				glossary.Name = "Glossar";
				glossary.StereoType = session.GetGlobalStereoTypeByType(typeof(Glossary));
				// The same type test as above links the new glossary back to its single owner.
				if (contextEntity is Project)
				{
					glossary.Project = contextEntity as Project;
				}
				else if (contextEntity is Organization)
				{
					glossary.Organization = contextEntity as Organization;
				}
				// The glossary is saved before it is queried as view data below.
				session.SaveOrUpdate(glossary);
			}

			if (glossary == null)
			{
				throw new Exception("Failed to get or create glossary.");
			}

			return ViewDataServiceFactory.QueryViewData<GlossaryWindowData>(session, glossary);
		}

		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData viewData = null;
			// Ids must match exactly, including case.
			if (operationId == "GetOrCreateGlossary")
			{
				viewData = this.GetOrCreateGlossary(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "GetGlossary")
			{
				viewData = this.GetGlossary(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return viewData;
		}

		public ViewData GetGlossary(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			Glossary glossary = null;
			// This ignores the contextEntity argument, so the two lookups may see different
			// owners.
			var entity = session.GetContext();
			if(entity is Project project)
			{
				glossary = project.Glossary;
			}
			else if (entity is Organization organization)
			{
				glossary = organization.Glossary;
			}
			else
			{
				throw new Exception("contextEntity-Type is not supported.");
			}

			// Here a missing glossary is an error, not a reason to create one.
			if (glossary == null)
			{
				throw new Exception("Failed to get or create glossary.");
			}

			return ViewDataServiceFactory.QueryViewData<GlossaryWindowData>(session, glossary);
		}
	}
}
