/*
 * Represents one diagram link: its route as a space-separated waypoint string, its edge join kind
 * and its stereotype data, all filled from view data by CopyFromViewData through internal setters.
 * A handler added in the constructor re-raises each WaypointsAsString change as a WaypointsAsArray
 * change, since the array is parsed anew from the string on every read.
 */
using System;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	[ViewModel(typeof(TestCaseControlLinkSimpleViewData))]
	public class TestCaseControlLinkSimpleViewModel : ViewModel
	{
		private string _waypointsAsString;
		public string WaypointsAsString
		{
			get
			{
				return _waypointsAsString;
			}
			internal set
			{
				if (_waypointsAsString == value) return;
				var oldValue = _waypointsAsString;
				_waypointsAsString = value;
				FirePropertyChanged("WaypointsAsString");
			}
		}

		private EdgeJoinKind _currentEdgeJoinKind;
		public EdgeJoinKind CurrentEdgeJoinKind
		{
			get
			{
				return _currentEdgeJoinKind;
			}
			internal set
			{
				if (_currentEdgeJoinKind == value) return;
				var oldValue = _currentEdgeJoinKind;
				_currentEdgeJoinKind = value;
				FirePropertyChanged("CurrentEdgeJoinKind");
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName == value) return;
				var oldValue = _stereoTypeName;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Notifies on a new id or one that differs ignoring version; a version-only change
				// stays silent.
				if (
					(oldValue == null && _stereoTypeId != null)
					||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                )
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

        public TestCaseControlLinkSimpleViewModel()
		{
			// WaypointsAsArray has no backing field or notification of its own, so this handler
			// keeps bindings to it current.
			PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "WaypointsAsString")
				{
					FirePropertyChanged("WaypointsAsArray");
				}
			};
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (TestCaseControlLinkSimpleViewData)viewData;
			WaypointsAsString = data.WaypointsAsString;
			CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
		}

		/// <summary>
		/// Yields the link's entity id and its stereotype id, each only when non-null.
		/// </summary>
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
		}

		/// <summary>
		/// Parses on every read: the string splits on spaces, each element into x and y on commas,
		/// with invariant culture so a dot is the decimal separator. Example: "10,20 30.5,40"
		/// yields (10,20) and (30.5,40); null yields an empty array, and each element needs at
		/// least two numbers.
		/// </summary>
		public Position[] WaypointsAsArray
		{
			get
			{
				if (WaypointsAsString == null)
				{
					return new Position[0];
				}
				var posElements = WaypointsAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				var numberOfPoints = posElements.Length;
				var result = new Position[numberOfPoints];
				for (int i = 0; i < numberOfPoints; i++)
				{
					var posSpecs = posElements[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					result[i] = new Position(Convert.ToDouble(posSpecs[0], System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(posSpecs[1], System.Globalization.CultureInfo.InvariantCulture));
				}
				return result;
			}
		}
	}
}
