using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// Provides a predicate to verify if a stereotype is or is a child of the set
	/// stereo types according from a list defined in a config.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class StereoTypeIsInHierarchyOf : PredicateBase<IStereoType>
	{
		/// <summary>
		/// Check if the stereotype is or is a child from any 'param'.
		/// </summary>
		/// <param name="session">Session</param>
		/// <param name="stereotype">The stereotype.</param>
		/// <param name="propertyName">Not used.</param>
		/// <param name="param">List of stereotypes name to be evaluated.</param>
		/// <returns>True if the element stereotype is or is a child from any 'param' stereotype.</returns>
		public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
		{
			if (stereotype == null) throw new ArgumentNullException(nameof(stereotype));

			// An empty param, or one holding only commas and spaces below, lets every stereotype
			// pass.
			if (string.IsNullOrEmpty(param)) return true;

			var session2 = session.GetNHibernateSession();

			var wrapParams = new List<string>();
			foreach (var p in param.Split(','))
			{
				string trimmedParam = p.Trim();
				
				if (!string.IsNullOrWhiteSpace(trimmedParam))
					wrapParams.Add(trimmedParam);
			}

			if (wrapParams.Count == 0) return true;

			// The hierarchical id, e.g. "3,8,", loses its trailing comma so it forms a valid SQL
			// IN list.
			var sourceIds = stereotype.HierarchicalSuperStereotypeId.TrimEnd().TrimEnd(',');

			var query = "SELECT COUNT(1) FROM IStereoType";
			// Only the stereotype and its ancestors are checked; unlike
			// StereoTypeIsOrIsChildByName, derived stereotypes are not considered.
			query += $" WHERE (IStereoTypeID IN ({sourceIds}) AND ";
			query += " Name IN (:oneOfStereoTypes))";

			var result = session2.CreateSQLQuery(query).SetParameterList("oneOfStereoTypes", wrapParams).List<object>();

			return result.Count() == 1 && (int)result.First() > 0;
		}
	}
}
