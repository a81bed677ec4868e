/*
 * Holds the display state of one communicates link: stereotype name and id, waypoint text, the
 * current edge join kind and a relationship id. CopyFromViewData fills these from a
 * UseCaseCommunicatesLinkSimpleViewData, and each setter notifies only on a real change.
 * WaypointsAsArray parses the waypoint text into Position values on every read. The constructor
 * ties the array's notification to WaypointsAsString, so bindings on the array refresh when the
 * text changes.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(UseCaseCommunicatesLinkSimpleViewData))]
	public class UseCaseCommunicatesLinkSimpleViewModel : ViewModel
	{
		private string _stereoTypeName;
		private string _waypointsAsString;
		private EdgeJoinKind _currentEdgeJoinKind;
		private EntityId _stereoTypeId;
		private EntityId _communicatesRelationshipId;

		public UseCaseCommunicatesLinkSimpleViewModel()
		{
			// WaypointsAsArray has no backing field, so it can only signal a change through the
			// WaypointsAsString notification. Without this handler, views bound to the array would
			// keep showing old waypoints.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "WaypointsAsString")
				{
					FirePropertyChanged("WaypointsAsArray");
				}
			};
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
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
				// Value comparison on strings, so copying identical waypoint text raises neither
				// this notification nor the derived WaypointsAsArray one.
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
				// The new id is stored before the check. Versions are ignored, so an id that only
				// changes version updates the field silently.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public EntityId CommunicatesRelationshipId
		{
			get
			{
				return _communicatesRelationshipId;
			}
			// Private setter: only CopyFromViewData assigns the relationship id.
			private set
			{
				var oldValue = _communicatesRelationshipId;
				_communicatesRelationshipId = value;
				if (oldValue == null && _communicatesRelationshipId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_communicatesRelationshipId))
				{
					FirePropertyChanged("CommunicatesRelationshipId");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			UseCaseCommunicatesLinkSimpleViewData typedViewData = (UseCaseCommunicatesLinkSimpleViewData)viewData;
			StereoTypeName = typedViewData.StereoTypeName;
			WaypointsAsString = typedViewData.WaypointsAsString;
			CurrentEdgeJoinKind = typedViewData.CurrentEdgeJoinKind;
			StereoTypeId = typedViewData.StereoTypeId;
			CommunicatesRelationshipId = typedViewData.CommunicatesRelationshipId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}

			if (CommunicatesRelationshipId != null)
			{
				yield return CommunicatesRelationshipId;
			}
		}
		public Position[] WaypointsAsArray
		{
			get
			{
				// Null text yields an empty array rather than null, so callers can iterate without
				// a null check.
				if (WaypointsAsString == null)
				{
					return new Position[] { };
				}

				// Tokens are space-separated x,y pairs, and repeated spaces are dropped. Example:
				// "10,20  30.5,40" gives (10,20) and (30.5,40). An empty string gives an empty
				// array.
				string[] positions = WaypointsAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

				int length = positions.Length;

				Position[] waypointArray = new Position[length];

				for (int i = 0; i < length; i++)
				{
					string[] coords = positions[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					// InvariantCulture makes '.' the decimal separator whatever the user's locale.
					// Each token needs at least two comma parts that parse as numbers, otherwise
					// the read throws. Parts after the second are ignored.
					waypointArray[i] = new Position(Convert.ToDouble(coords[0], CultureInfo.InvariantCulture), Convert.ToDouble(coords[1], CultureInfo.InvariantCulture));
				}

				return waypointArray;
			}
		}
	}
}
