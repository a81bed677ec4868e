/*
 * Keeps the display state of one link drawn on a diagram: stereotype name and id, bend points,
 * edge join kind and the id in RefinesReqRshipId. CopyFromViewData fills all five from a
 * RequirementRefinesLinkSimpleViewData. Each setter notifies only when its value actually changes.
 * GetObservedEntityIds names the ids the model observes. Bend points are stored as text and parsed
 * into positions on every read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Windows;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementRefinesLinkSimpleViewData))]
	public class RequirementRefinesLinkSimpleViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private string _waypointsAsString;
		private EdgeJoinKind _currentEdgeJoinKind;
		private string _stereoTypeName;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _refinesReqRshipId;

		#region construction and destruction

		public RequirementRefinesLinkSimpleViewModel()
		{
			// WaypointsAsArray is derived from the text on each read, so re-raising the text's
			// notice under the array's name makes bindings refresh it.
			PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName == "WaypointsAsString")
					{
						FirePropertyChanged("WaypointsAsArray");
					}
				};
		}

		#endregion construction and destruction

		#region public properties

		public string WaypointsAsString
		{
			get { return _waypointsAsString; }
			internal set
			{
				if (_waypointsAsString != value)
				{
					_waypointsAsString = value;
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}
		public Position[] WaypointsAsArray
		{
			get
			{
				// Null gives an empty array, and an empty or all-space string does too, as
				// RemoveEmptyEntries yields no entries.
				if (WaypointsAsString == null)
				{
					return new Position[0];
				}

				// Pairs are "x,y" separated by spaces. For example, "3,4 8.5,1" gives (3, 4) and
				// (8.5, 1). Each pair needs at least two comma-separated numbers, and further
				// numbers are ignored.
				var a = WaypointsAsString.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
				var aLength = a.Length;
				var result = new Position[aLength];
				for (var i = 0; i < aLength; i++)
				{
					var an = a[i].Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);

					// Invariant culture reads a point as the decimal separator on every locale,
					// which the comma separator requires.
					result[i] = new Position(Convert.ToDouble(an[0], CultureInfo.InvariantCulture),
						Convert.ToDouble(an[1], CultureInfo.InvariantCulture));
				}
				return result;
			}
		}
		public EdgeJoinKind CurrentEdgeJoinKind
		{
			get { return _currentEdgeJoinKind; }
			internal set
			{
				if (_currentEdgeJoinKind != value)
				{
					_currentEdgeJoinKind = value;
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				// The new id is stored first. If EqualsIgnoreVersion reports it equal to the old
				// id, it is kept without a notice, and null replacing null is silent too.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		public Ixtevo.RiaFramework.RiaViewData.EntityId RefinesReqRshipId
		{
			get { return _refinesReqRshipId; }
			private set
			{
				var oldValue = _refinesReqRshipId;
				_refinesReqRshipId = value;
				if ((oldValue == null && _refinesReqRshipId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_refinesReqRshipId))))
				{
					FirePropertyChanged("RefinesReqRshipId");
				}
			}
		}

		#endregion public properties

		#region public functions

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			// A ViewData of any other type makes this cast throw InvalidCastException.
			var specificViewData = (RequirementRefinesLinkSimpleViewData) viewData;
			StereoTypeName = specificViewData.StereoTypeName;
			StereoTypeId = specificViewData.StereoTypeId;
			WaypointsAsString = specificViewData.WaypointsAsString;
			CurrentEdgeJoinKind = specificViewData.CurrentEdgeJoinKind;
			// RefinesReqRshipId has a private setter, so only this copy assigns it.
			RefinesReqRshipId = specificViewData.RefinesReqRshipId;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// The current ids are read when the sequence is enumerated, with nulls left out.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (RefinesReqRshipId != null)
			{
				yield return RefinesReqRshipId;
			}
		}

		#endregion public functions
	}
}
