/*
 * Computes a Boolean for each requested activity port id. The value is true when the port lists no
 * accepted states, or when the server element of the port's IDependsRelationship row is currently
 * in one of its accepted states. Ids are sent in batches through raw SQL on the NHibernate
 * session. Every id starts as false, and each port id the query returns flips its entry to true.
 * The revision-point overload returns empty tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using NHibernate;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate.Transform;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
	public class IsValidStateOnActivityPort : CalculatedQueryProperty<ActivityPort>
	{
		#region Public properties
		public override Type PropertyType
		{
			get
			{
				return typeof (Boolean);
			}
		}

		public override PropertyTypeKind PropertyTypeKind
		{
			get
			{
				return PropertyTypeKind.Boolean;
			}
		}
		#endregion

		#region Public methods
		public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<String> activityPortIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			additionalObservedEntityIds = new Hashtable();
			// Every port is false until the query returns it, so ports missing from the result
			// stay false rather than being absent. The keys are the caller's id strings, so a
			// returned PortId replaces the preset entry only if its ToString text equals the input
			// id.
			propertyValuesByKey = new Hashtable(activityPortIds.ToDictionary(id => id, id => false));
			propertyIdsByKey = new Hashtable(activityPortIds.ToDictionary(id => id, id => id));

			// This loop consumes the caller's list. Each pass removes up to three blocks of at
			// most 1000 ids and builds one query from them. For example, 2500 ids give blocks of
			// 1000, 1000 and 500 in a single query, and the list ends empty.
			while (activityPortIds.Count > 0)
			{
				var whereStatements = new List<String>();
				for (var i = 0; i < 3; i++)
				{
					if (activityPortIds.Count > 0)
					{
						var constMaximumNumberOfIdsInWhereStatement = Math.Min(1000, activityPortIds.Count);

						whereStatements.Add(
							String.Format(
							"ACTIVITYPORT.ID in ({0})", String.Join(", ", activityPortIds.GetRange(0, constMaximumNumberOfIdsInWhereStatement))));

						activityPortIds.RemoveRange(0, constMaximumNumberOfIdsInWhereStatement);
					}
				}

				// The OR'd IN blocks go into both halves of the UNION through the shared {0}
				// placeholder.
				var whereStatement = String.Format(" AND ({0})", String.Join(" OR ", whereStatements));

				var sqlQuery = String.Format(
					// Retrieve ids for port elements that are in valid current state
					   @"SELECT ACTIVITYPORT.ID as PortId FROM ACTIVITYPORT INNER JOIN IDependsRelationship ON ACTIVITYPORT.ID = IDependsRelationship.IDependsRelationshipID INNER JOIN IElement as PortElement ON IDependsRelationship.ServerElementID = PortElement.IElementID INNER JOIN AcceptedActivityPortState ON ACTIVITYPORT.ID = AcceptedActivityPortState.ActivityPortID WHERE PortElement.CurrentStateID = AcceptedActivityPortState.StateElementID {0}" +
					   // Add port ids that do not have any valid states specified so they can all be valid
					   @"UNION SELECT ACTIVITYPORT.ID as PortId FROM ACTIVITYPORT LEFT JOIN AcceptedActivityPortState ON ACTIVITYPORT.ID = AcceptedActivityPortState.ActivityPortID Where ActivityPortID is NULL {0};",
					   whereStatement);


				foreach (var hashtable in nhSession.CreateSQLQuery(sqlQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
				{
					var activityPortId = hashtable["PortId"].ToString();
					propertyValuesByKey[activityPortId] = true;
				}
			}
		}

		public override void GetPropertyValuesByKey(ISession nhSession, Int64 revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<String> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			additionalObservedEntityIds = new Hashtable();
			propertyIdsByKey = new Hashtable();
			propertyValuesByKey = new Hashtable();
		}
		#endregion
	}
}
