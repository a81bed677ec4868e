/*
 * Represents a diagram link of another kind, with the same shape as the control link: a waypoint
 * string, edge join kind and stereotype data loaded by CopyFromViewData. The constructor wires a
 * handler that turns every WaypointsAsString change into a WaypointsAsArray notification, because
 * the array is recomputed from the string on each read.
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
	[ViewModel(typeof(TestCaseVerifyReqLinkSimpleViewData))]
	public class TestCaseVerifyReqLinkSimpleViewModel : ViewModel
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
				// Silent when only the version of the id changes or null stays null; a new or
				// different id notifies.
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

        public TestCaseVerifyReqLinkSimpleViewModel()
		{
			// Without this handler, views bound to WaypointsAsArray would never hear that the
			// route string changed.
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
			var data = (TestCaseVerifyReqLinkSimpleViewData)viewData;
			WaypointsAsString = data.WaypointsAsString;
			CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
		}

		/// <summary>
		/// Reports the link's own entity and its stereotype, skipping whichever is null.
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
		/// Each read splits on spaces into points and each point on commas into x and y, parsed
		/// with invariant culture. Example: "5,5 12.25,8" gives (5,5) and (12.25,8); a null string
		/// gives an empty array, and every point needs at least two numbers.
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
