/*
 * Builds extra filter conditions that limit time-recording tree grid queries to rows tied to the
 * user of the session. The public entry point picks a condition by the runtime type of the grid
 * service and returns null for any other service. Each branch first loads the user from the
 * session's user entity id and throws a message-keyed exception if no user is found. Activity
 * grids get two Exists subqueries joined by OR, over resources and working times. Resource grids
 * and working-time grids get a direct user id equality condition.
 */
using System;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	public class TimeRecordingConditionFactory
	{
		#region Fields
		/// <summary>
		/// Supplies the session info that holds the user entity id, and is passed on to the entity
		/// query.
		/// </summary>
		RiaSession _session;
		#endregion

		#region Constructor
		public TimeRecordingConditionFactory( RiaSession session )
		{
			_session = session;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The type checks run in order. A service of none of the three types yields null instead
		/// of a condition.
		/// </summary>
		public ConditionBase CreateAdditionalQueryConditionForTreeGridService( TreeGridServiceBase service )
		{
			if( service is ActivityTimeRecordingViewTreeGridService )
				return CreateActivityCondition();

			if( service is ActivityResourceTimeRecordingViewTreeGridService )
				return CreateActivityResourceCondition();

			if( service is ActivityWorkingTimeRecordingViewTreeGridService )
				return CreateActivityWorkingTimeCondition();

			return null;
		}

		public User GetCurrentUser()
		{
			// The cast throws if the session info is not an ObjectifSessionInfo.
			var info = (ObjectifSessionInfo)_session.SessionInfo;
			return EntityService.QueryEntity<User>( _session, info.UserEntityId );
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// An activity matches if at least one resource row or at least one working-time row
		/// belongs to the user. For example, an activity whose only link to user 7 is a booked
		/// working time still matches.
		/// </summary>
		ConditionBase CreateActivityCondition()
		{
			var user = GetCurrentUser();
			if( user == null )
				throw new Exception( "_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser" );

			var existsActivityResourcesByUserIdCondition = CreateExistsConditionWithWhereCondition( "ActivityResources", CreateActivityResourcesByUserCondition( user.Id ) );
			var existsActivityWorkingTimesByUserIdCondition = CreateExistsConditionWithWhereCondition( "ActivityWorkingTimes", CreateActivityWorkingTimesByUserCondition( user.Id ) );

			var condition = new CombinedCondition();
			condition.AddSubCondition( existsActivityResourcesByUserIdCondition );
			// Set on the second subcondition, this operator joins it to the first inside the
			// group, giving (resources OR working times).
			existsActivityWorkingTimesByUserIdCondition.CombinationOperatorToPreviousCondition = Operator.OR; //This is the intended result condition
			condition.AddSubCondition( existsActivityWorkingTimesByUserIdCondition );
			condition.CombinationOperatorToPreviousCondition = Operator.AND; //This condition must be combined with existing conditions. Wrong operator might cause parentheses problems

			return condition;
		}

		ConditionBase CreateActivityResourceCondition()
		{
			var user = GetCurrentUser();
			if( user == null )
				throw new Exception( "_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser" );

			return CreateActivityResourcesByUserCondition( user.Id );
		}

		ConditionBase CreateActivityWorkingTimeCondition()
		{
			var user = GetCurrentUser();
			if( user == null )
				throw new Exception( "_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser" );

			return CreateActivityWorkingTimesByUserCondition( user.Id );
		}

		/// <summary>
		/// With no where condition, the Exists test passes whenever any related row exists on the
		/// navigation path.
		/// </summary>
		ConditionBase CreateExistsCondition( string navigationPath )
		{
			return CreateExistsConditionWithWhereCondition( navigationPath, null );
		}

		ConditionBase CreateExistsConditionWithWhereCondition( string navigationPath, ConditionBase whereCondition )
		{
			return new SubQueryCondition { SubQueryNavigationPath = navigationPath, SqlOperator = "Exists", SubQueryWhereCondition = whereCondition };
		}

		ConditionBase CreateActivityResourcesByUserCondition( long userId )
		{
			// The id is sent as text, so user 42 becomes "42". The path follows the resource
			// through its project user to the user.
			var condition = new QueryCondition
			{
				PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
				PropertyName = "User Id",
				PropertyTypeKind = TreeQueryPropertyTypeKind.Long.ToString(),
				NavigationPath = "ActivityResource.ProjectUser.User",
				SqlOperator = "=",
				Param = userId.ToString()
			};

			return condition;
		}

		ConditionBase CreateActivityWorkingTimesByUserCondition( long userId )
		{
			// Same equality test as for resources, but reached through the working time's project
			// user.
			var condition = new QueryCondition
			{
				PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
				PropertyName = "User Id",
				PropertyTypeKind = TreeQueryPropertyTypeKind.Long.ToString(),
				NavigationPath = "ActivityWorkingTime.ProjectUser.User",
				SqlOperator = "=",
				Param = userId.ToString()
			};

			return condition;
		}
		#endregion
	}
}
