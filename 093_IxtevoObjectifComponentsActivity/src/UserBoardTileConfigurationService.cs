/*
 * Handles server operations for two kinds of user board tile content, earned value and
 * organization resource planning. For each kind there are four operations. Query operations build
 * dialog view data from a tile or from an existing content entity. Save operations copy dialog
 * values into the content, creating it on the first save. Delete operations remove the content
 * together with the tile's cached view for that kind. A tile's content is always read as the first
 * entry of its collection for that kind, so only that entry is ever shown, edited or deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
	/// <summary>
	/// Holds no fields, so every call works only on the session and the arguments it is given.
	/// </summary>
	public class UserBoardTileConfigurationService : IModelService
	{
		/// <summary>
		/// Compares operationId by exact, case-sensitive string equality against eight names, and
		/// any other value, null included, throws. The arguments are passed through unchanged; only
		/// the save operations read inputViewDatas.
		/// </summary>
		public ViewData ExecuteCommand( string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			ViewData resultData = null;

			if( operationId == "QueryCreateEarnedValueTileContentDialog" )
			{
				resultData = this.QueryCreateEarnedValueTileContentDialog( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "QueryEditEarnedValueTileContentDialog" )
			{
				resultData = this.QueryEditEarnedValueTileContentDialog( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "SaveEarnedValueTileContentDialog" )
			{
				resultData = this.SaveEarnedValueTileContentDialog( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "DeleteEarnedValueTileContent" )
			{
				resultData = this.DeleteEarnedValueTileContent( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "QueryCreateOrganizationResourcePlanningTileContentDialog" )
			{
				resultData = this.QueryCreateOrganizationResourcePlanningTileContentDialog( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "QueryEditOrganizationResourcePlanningTileContentDialog" )
			{
				resultData = this.QueryEditOrganizationResourcePlanningTileContentDialog( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "SaveOrganizationResourcePlanningTileContentDialog" )
			{
				resultData = this.SaveOrganizationResourcePlanningTileContentDialog( session, contextEntity, inputViewDatas, filter );
			}
			else if( operationId == "DeleteOrganizationResourcePlanningTileContent" )
			{
				resultData = this.DeleteOrganizationResourcePlanningTileContent( session, contextEntity, inputViewDatas, filter );
			}
			else
			{
				throw new Exception( string.Format( "Unknown operation id: {0}", operationId ) );
			}

			return resultData;
		}

		public ViewData QueryCreateEarnedValueTileContentDialog( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			// Only a tile is accepted here. A content entity or any other object yields null
			// rather than an error, unlike the save operation.
			UserBoardTile tile = contextEntity as UserBoardTile;

			if( tile == null )
			{
				return null;
			}

			// If the tile already has earned value content, this create dialog is filled from it,
			// so create and edit give the same data for a tile that has content.
			var existingContent = tile.UserBoardEarnedValueTileContents.FirstOrDefault() as UserBoardEarnedValueTileContent;

			return this.CreateEarnedValueTileContentDialog( session, tile, existingContent );
		}

		public ViewData QueryEditEarnedValueTileContentDialog( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			UserBoardTile tile = null;
			UserBoardEarnedValueTileContent content = null;

			// The context may be the content itself or its tile. With a tile, the first content
			// may be null, which gives a dialog with default values.
			if( contextEntity is UserBoardEarnedValueTileContent )
			{
				content = (UserBoardEarnedValueTileContent)contextEntity;
				tile = content.UserBoardTile as UserBoardTile;
			}
			else if( contextEntity is UserBoardTile )
			{
				tile = (UserBoardTile)contextEntity;
				content = tile.UserBoardEarnedValueTileContents.FirstOrDefault() as UserBoardEarnedValueTileContent;
			}
			else
			{
				return null;
			}

			return this.CreateEarnedValueTileContentDialog( session, tile, content );
		}

		/// <summary>
		/// The tile must not be null, because its Element is read at once. ProjectId is set only
		/// when that element is a Project.
		/// </summary>
		private ViewData CreateEarnedValueTileContentDialog( RiaSession session, UserBoardTile tile, UserBoardEarnedValueTileContent existingContent )
		{
			var viewData = new UserBoardEarnedValueTileContentDialogData();

			var project = tile.Element as Project;
			Activity contextActivity = null;

			if( project != null )
			{
				viewData.ProjectId = EntityService.GetEntityId( session, project );
			}

			if( existingContent != null )
			{
				viewData.EntityId = EntityService.GetEntityId( session, existingContent );
				contextActivity = existingContent.ContextActivity;
				viewData.EarnedValueKind = existingContent.EarnedValueKind;
			}
			else
			{
				// Dialogs for tiles without content start with earned value kind 0.
				viewData.EarnedValueKind = 0;
			}

			// Fallback when there is no content or the content has no activity. On a project with
			// root activities A and B, a new dialog proposes A, while existing content pointing at
			// C keeps C. Without a project, the activity fields stay unset.
			if( contextActivity == null && project != null && project.RootActivities.FirstOrDefault() != null )
			{
				contextActivity = project.RootActivities.FirstOrDefault();
			}

			if( contextActivity != null )
			{
				viewData.ContextActivityId = EntityService.GetEntityId( session, contextActivity );
				viewData.ContextActivityName = contextActivity.Name;
			}

			return viewData;
		}

		public ViewData SaveEarnedValueTileContentDialog( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			// First() throws on an empty sequence. A first item of another type throws
			// ArgumentException instead.
			var data = inputViewDatas.First() as UserBoardEarnedValueTileContentDialogData;

			if( data == null )
			{
				throw new ArgumentException( "inputViewDatas" );
			}

			UserBoardTile tile = null;
			UserBoardEarnedValueTileContent content = null;

			if( contextEntity is UserBoardEarnedValueTileContent )
			{
				content = (UserBoardEarnedValueTileContent)contextEntity;
				tile = (UserBoardTile)( (UserBoardEarnedValueTileContent)contextEntity ).UserBoardTile;
			}
			else if( contextEntity is UserBoardTile )
			{
				tile = (UserBoardTile)contextEntity;
				content = tile.UserBoardEarnedValueTileContents.FirstOrDefault() as UserBoardEarnedValueTileContent;
			}
			else
			{
				throw new ArgumentException( "contextEntity" );
			}

			// The first save for a tile creates the content with an empty name and the global
			// stereotype for its type. It links the content to the tile and registers it with the
			// session before the dialog values are applied.
			if( content == null )
			{
				content = new UserBoardEarnedValueTileContent( session );
				content.Name = string.Empty;
				content.StereoType = session.GetGlobalStereoTypeByType( typeof( UserBoardEarnedValueTileContent ) );
				content.UserBoardTile = tile;
				session.SaveOrUpdate( content );
			}

			Activity activity = null;

			// A null ContextActivityId clears the content's activity rather than keeping the
			// previous one.
			if( data.ContextActivityId != null )
			{
				activity = EntityService.QueryEntity<Activity>( session, data.ContextActivityId );
			}

			content.ContextActivity = activity;

			content.EarnedValueKind = data.EarnedValueKind;

			// Save returns no view data, so a caller that needs the stored values must query the
			// dialog again.
			return null;
		}

		public ViewData DeleteEarnedValueTileContent( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			UserBoardTile tile = null;
			UserBoardEarnedValueTileContent content = null;

			// There is no else branch here. Any other context object leaves content null, and the
			// method quietly does nothing.
			if( contextEntity is UserBoardEarnedValueTileContent )
			{
				content = (UserBoardEarnedValueTileContent)contextEntity;
				tile = content.UserBoardTile as UserBoardTile;
			}
			else if( contextEntity is UserBoardTile )
			{
				tile = (UserBoardTile)contextEntity;
				content = tile.UserBoardEarnedValueTileContents.FirstOrDefault() as UserBoardEarnedValueTileContent;
			}

			if( content != null )
			{
				session.Delete( content );

				// The cache is removed only when content was actually deleted. That way a cached
				// tile view built from the removed content is dropped with it.
				this.DeleteTileContentCache( session, tile, typeof( UserBoardTileEarnedValueViewData ) );
			}

			return null;
		}

		public ViewData QueryCreateOrganizationResourcePlanningTileContentDialog( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			// As with earned value, only a tile context is accepted, and an existing content fills
			// the create dialog.
			UserBoardTile tile = contextEntity as UserBoardTile;

			if( tile == null )
			{
				return null;
			}

			var existingContent = tile.UserBoardOrganizationResourcePlanningTileContents.FirstOrDefault() as UserBoardOrganizationResourcePlanningTileContent;

			return this.CreateOrganizationResourcePlanningTileContentDialog( session, tile, existingContent );
		}

		public ViewData QueryEditOrganizationResourcePlanningTileContentDialog( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			UserBoardTile tile = null;
			UserBoardOrganizationResourcePlanningTileContent content = null;

			// The context is resolved as in the earned value edit path: either the content and its
			// tile, or the tile and its first content.
			if( contextEntity is UserBoardOrganizationResourcePlanningTileContent )
			{
				content = (UserBoardOrganizationResourcePlanningTileContent)contextEntity;
				tile = content.UserBoardTile as UserBoardTile;
			}
			else if( contextEntity is UserBoardTile )
			{
				tile = (UserBoardTile)contextEntity;
				content = tile.UserBoardOrganizationResourcePlanningTileContents.FirstOrDefault() as UserBoardOrganizationResourcePlanningTileContent;
			}
			else
			{
				return null;
			}

			return this.CreateOrganizationResourcePlanningTileContentDialog( session, tile, content );
		}

		/// <summary>
		/// Unlike the earned value dialog, no tile or project data goes into this view data. Only
		/// the content's own settings and its entity id are used.
		/// </summary>
		private ViewData CreateOrganizationResourcePlanningTileContentDialog( RiaSession session, UserBoardTile tile, UserBoardOrganizationResourcePlanningTileContent existingContent )
		{
			var viewData = new UserBoardOrganizationResourcePlanningTileContentDialogData();

			if( existingContent == null )
			{
				// Defaults for a tile without content are interval 2, no fixed minimum or maximum
				// date, and a relative maximum of 12 intervals of time unit 2.
				viewData.DataPointInterval = 2;

				viewData.ReportMinDate = null;
				viewData.ReportMaxDate = null;
				viewData.ReportMaxDateRelativeIntervalCount = 12;
				viewData.ReportMaxDateRelativeIntervalTimeUnit = 2;
			}
			else
			{
				// Existing values are copied field by field. EntityId is set only in this branch
				// and keeps the view data's default for new content.
				viewData.DataPointInterval = existingContent.DataPointInterval;

				viewData.ReportMinDate = existingContent.ReportMinDate;
				viewData.ReportMaxDate = existingContent.ReportMaxDate;
				viewData.ReportMaxDateRelativeIntervalCount = existingContent.ReportMaxDateRelativeIntervalCount;
				viewData.ReportMaxDateRelativeIntervalTimeUnit = existingContent.ReportMaxDateRelativeIntervalTimeUnit;

				viewData.EntityId = EntityService.GetEntityId( session, existingContent );
			}

			return viewData;
		}

		public ViewData SaveOrganizationResourcePlanningTileContentDialog( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			// Same input check as the earned value save: an empty sequence throws from First(),
			// and a wrong type throws ArgumentException.
			var data = inputViewDatas.First() as UserBoardOrganizationResourcePlanningTileContentDialogData;

			if( data == null )
			{
				throw new ArgumentException( "inputViewDatas" );
			}

			UserBoardTile tile = null;
			UserBoardOrganizationResourcePlanningTileContent content = null;

			if( contextEntity is UserBoardOrganizationResourcePlanningTileContent )
			{
				content = (UserBoardOrganizationResourcePlanningTileContent)contextEntity;
				tile = (UserBoardTile)( (UserBoardOrganizationResourcePlanningTileContent)contextEntity ).UserBoardTile;
			}
			else if( contextEntity is UserBoardTile )
			{
				tile = (UserBoardTile)contextEntity;
				content = tile.UserBoardOrganizationResourcePlanningTileContents.FirstOrDefault() as UserBoardOrganizationResourcePlanningTileContent;
			}
			else
			{
				throw new ArgumentException( "contextEntity" );
			}

			// Creates and registers the content on the first save, exactly as for earned value
			// content.
			if( content == null )
			{
				content = new UserBoardOrganizationResourcePlanningTileContent( session );
				content.Name = string.Empty;
				content.StereoType = session.GetGlobalStereoTypeByType( typeof( UserBoardOrganizationResourcePlanningTileContent ) );
				content.UserBoardTile = tile;
				session.SaveOrUpdate( content );
			}

			// All five settings are overwritten from the dialog. Null dates in the dialog clear
			// the stored dates.
			content.DataPointInterval = data.DataPointInterval;

			content.ReportMinDate = data.ReportMinDate;
			content.ReportMaxDate = data.ReportMaxDate;
			content.ReportMaxDateRelativeIntervalCount = data.ReportMaxDateRelativeIntervalCount;
			content.ReportMaxDateRelativeIntervalTimeUnit = data.ReportMaxDateRelativeIntervalTimeUnit;

			return null;
		}

		public ViewData DeleteOrganizationResourcePlanningTileContent( RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter )
		{
			UserBoardTile tile = null;
			UserBoardOrganizationResourcePlanningTileContent content = null;

			// Any other context type leaves content null, so the call has no effect and returns
			// null.
			if( contextEntity is UserBoardOrganizationResourcePlanningTileContent )
			{
				content = (UserBoardOrganizationResourcePlanningTileContent)contextEntity;
				tile = content.UserBoardTile as UserBoardTile;
			}
			else if( contextEntity is UserBoardTile )
			{
				tile = (UserBoardTile)contextEntity;
				content = tile.UserBoardOrganizationResourcePlanningTileContents.FirstOrDefault() as UserBoardOrganizationResourcePlanningTileContent;
			}

			if( content != null )
			{
				session.Delete( content );

				// Drops the tile's cached resource planning view after the content is deleted.
				this.DeleteTileContentCache( session, tile, typeof( UserBoardTileOrganizationResourcePlanningViewData ) );
			}

			return null;
		}

		/// <summary>
		/// Looks up the view type registered for viewDataType and deletes the tile cache tagged
		/// with it. If no view type is registered or no cache matches, nothing is deleted.
		/// </summary>
		private void DeleteTileContentCache( RiaSession session, UserBoardTile tile, Type viewDataType )
		{
			ViewType viewType = session.GetViewType( viewDataType );

			if( viewType != null )
			{
				// The match compares the cache's stored ViewTypeUuid with the string form of
				// ViewUuid, so both must use the same text format. Only the first matching cache
				// is removed.
				var cache = tile.UserBoardTileContentCaches.FirstOrDefault( c => c.ViewTypeUuid == viewType.ViewUuid.ToString() );

				if( cache != null )
				{
					session.Delete( cache );
				}
			}
		}
	}
}
