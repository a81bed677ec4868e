/*
 * Builds a history entry for one element revision by joining the revision with its revision point.
 * CopyFromEntityRevision first loads the RevisionPoint through the session. It then fills the
 * date, id, description, creating user name, published flag and entity id from that point. The
 * entity version, name, stereotype and current state come from the revision itself.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	/// <summary>
	/// Binds ElementHistoryEntryViewData to IElementRevision sources through the revision base
	/// class, whose CopyFromEntityRevision hook is overridden here.
	/// </summary>
	public class ElementHistoryEntryViewDataService : RevisionViewDataServiceBase<ElementHistoryEntryViewData, IElementRevision> {
		
		/// <summary>
		/// The revision point is looked up by an EntityId made from the revision's
		/// IElementRevisionPointId as a string, with 0 as the third argument, so every point field
		/// comes from a session query rather than from the revision object. Stereotype and
		/// current-state fields are set only when those references are non-null; otherwise they
		/// keep their prior values, so a revision with no stereotype yields no StereoTypeId or
		/// StereoTypeName.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ElementHistoryEntryViewData resultViewData, Object parentEntity, IElementRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter) {
			/*
					CoreViewDataBaseGenerator.cs
				*/		


			/*query$Extension.con*/
			RevisionPoint revisPoint = session.QueryEntity<RevisionPoint>(new EntityId(typeof(RevisionPoint),sourceEntity.IElementRevisionPointId.ToString(),0));

			/*
					query$AssignDateProperty.cs
				*/
			resultViewData.Date = revisPoint.Time;
			/*
					query$AssignRevisionPointId.cs
				*/
			resultViewData.RevisionPointId = revisPoint.Id;
			/*
					query$AssignDescription.cs
				*/
			resultViewData.Description = revisPoint.Description;
			/*
					query$AssignInteractionProperty.cs
				*/
			resultViewData.EntityVersion = sourceEntity.EntityVersion;
			/*query$AssignUserInfo.con*/resultViewData.UserName = revisPoint.GetCreatingUserName(session)/*query$AssignUserInfo.*/;
			/*
					query$AssignIsRevisionPointPublished.cs
				*/
			resultViewData.IsRevisionPointPublished = revisPoint.IsPublished;
			/*
					query$AssignEntityId.cs
				*/
			resultViewData.RevisionPointEntityId = session.GetEntityId(revisPoint);
			/*
					CoreViewDataBaseGenerator.cs
				*/
				if (sourceEntity != null) {
					/*
					CoreViewDataBaseGenerator.cs
				*/

				/*
					query$AssignName.cs
				*/
			resultViewData.Name = sourceEntity.Name;
			/*
					query$AssignStereoTypeProperty.cs
				*/


					if(sourceEntity.StereoType != null) {
					
						/*
					query$AssignId.cs
				*/
			resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
			/*
					query$AssignName.cs
				*/
			resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
			
					}
				
			/*
					query$AssignCurrentStateProperty.cs
				*/


					if(sourceEntity.CurrentState != null) {
					/*
					query$AssignIcon.cs
				*/
			resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
			/*
					query$AssignId.cs
				*/
			resultViewData.CurrentStateId = session.GetEntityId(sourceEntity.CurrentState);
			/*
					query$AssignName.cs
				*/
			resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
			
					}
				
			/*
					CoreViewDataBaseGenerator.cs
				*/

				
			}

			/*
					CoreViewDataBaseGenerator.cs
				*/

		}
		/*
					CoreViewDataBaseGenerator.cs
				*/
	}
}
