/*
 * Decides whether an element sits under a project by reading its comma-separated
 * HierarchicalOwnerId. With a param it looks for that id among the ancestor ids; without one it
 * asks NHibernate for a Project among them.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class ElementIsInProject : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			var commaCount = element.HierarchicalOwnerId.Count(c => c==',');
			if (commaCount >= 2)
			{
				// For "1,5,9," (three commas), trimming gives "1,5,9" and cutting at the last
				// comma leaves "1,5", so the final id is dropped; fewer than two commas returns
				// false.
				var level2Id = element.HierarchicalOwnerId.TrimEnd(',');
				level2Id = level2Id.Substring(0, level2Id.LastIndexOf(','));
				if (!string.IsNullOrWhiteSpace(param))
				{
					return level2Id.Split(',').Contains(param);
				}
				else
				{
					var nHibernateSession = session.GetNHibernateSession();

					var project = nHibernateSession.CreateQuery($"from Project project where id in ({level2Id})").UniqueResult<Project>();
					return project != null;
				}
			}
			return false;
		}
	}
}
