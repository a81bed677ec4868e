/*
 * Holds the read-only side of a requirement dependency link: stereotype name and id, the waypoint
 * string, the join kind and the id of the underlying relationship. Values arrive through
 * CopyFromViewData, which pushes each view data field through the non-public setters, so each real
 * change raises a property-changed notification; the hand-written part of the class relies on the
 * WaypointsAsString one to refresh its parsed array. GetObservedEntityIds reports the non-null
 * entity ids the model depends on.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System.Collections.Generic;
    using System.Collections;
    using System.Windows;
    using System.Runtime.CompilerServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

    
    [ViewModel(typeof(RequirementDependsLinkSimpleViewData))]
    public partial class RequirementDependsLinkSimpleViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {
		
		private string _stereoTypeName;
		private string _waypointsAsString;
		private EdgeJoinKind _currentEdgeJoinKind;
		private EntityId _stereoTypeId;
		private EntityId _dependsReqRshipId;

    
        public string StereoTypeName 
		{
			get 
			{
				return _stereoTypeName;
			}
			internal set 
			{
				// The equality guard means assigning the same string again raises no notification.
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		public string WaypointsAsString 
		{
			get 
			{
				return _waypointsAsString;
			}
			internal set 
			{
				if (_waypointsAsString != value)
				{
					_waypointsAsString = value;
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}
		public EdgeJoinKind CurrentEdgeJoinKind 
		{
			get 
			{
				return _currentEdgeJoinKind;
			}
			internal set 
			{
				if (_currentEdgeJoinKind != value)
				{
					_currentEdgeJoinKind = value;
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}
		public EntityId StereoTypeId 
		{
			get 
			{
				return _stereoTypeId;
			}
			internal set 
			{
				// The new id is stored before the comparison, so an id that differs only in
				// version replaces the old one without any notification.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Notifies when an id appears where there was none, or when the old id differs
				// from the new one ignoring version.
				if((oldValue == null && _stereoTypeId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		/// <summary>
		/// The cast throws InvalidCastException for any other view data type; each property is set
		/// through its setter so only changed values notify.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementDependsLinkSimpleViewData)viewData;
            
            StereoTypeName = data.StereoTypeName;
            WaypointsAsString = data.WaypointsAsString;
            CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            StereoTypeId = data.StereoTypeId;
            DependsReqRshipId = data.DependsReqRshipId;
        }
        
		/// <summary>
		/// Yields lazily, in order, this model's own id, the stereotype id and the relationship id,
		/// skipping any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
	    {
	        if (EntityId != null)
	        {
	            yield return EntityId;
	        }
            var id0 = StereoTypeId;
            if (id0 != null)
            {
	            yield return id0;
            }
            var id1 = DependsReqRshipId;
            if (id1 != null)
            {
	            yield return id1;
            }
	    }
        public EntityId DependsReqRshipId 
		{
			get 
			{
				return _dependsReqRshipId;
			}
			// The private setter leaves CopyFromViewData as the only writer of this id.
			private set 
			{
				var oldValue = _dependsReqRshipId;
				_dependsReqRshipId = value;
				if((oldValue == null && _dependsReqRshipId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_dependsReqRshipId)))
				{
					FirePropertyChanged("DependsReqRshipId");
				}
			}
		}
	
    }
}
