/*
 * Keeps the display state of one link drawn on a diagram: stereotype name and id, bend points,
 * edge join kind and the id in DerivedReqRshipId. CopyFromViewData loads all five from a
 * RequirementDerivedLinkSimpleViewData. Each setter raises its notice only on a real change.
 * GetObservedEntityIds reports the ids the model depends on. Bend points are held as text and
 * turned into positions whenever they are read.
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
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDerivedLinkSimpleViewData))]
	public class RequirementDerivedLinkSimpleViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private string _waypointsAsString;
		private EdgeJoinKind _currentEdgeJoinKind;
		private string _stereoTypeName;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _derivedReqRshipId;

		#region construction and destruction

		public RequirementDerivedLinkSimpleViewModel()
		{
			// The position array is recomputed on each get, so forwarding the text's notice under
			// the array's name keeps bindings on it current.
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
				// Null returns an empty array. So does an empty or all-space string, because
				// RemoveEmptyEntries leaves no entries.
				if (WaypointsAsString == null)
				{
					return new Position[0];
				}

				// The text is space-separated "x,y" pairs. For example, "5,5 5,20.25" gives (5, 5)
				// and (5, 20.25). Every entry needs at least two comma-separated numbers, and any
				// past the second are ignored.
				var a = WaypointsAsString.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
				var aLength = a.Length;
				var result = new Position[aLength];
				for (var i = 0; i < aLength; i++)
				{
					var an = a[i].Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);

					// Invariant culture fixes the point as decimal separator whatever the locale,
					// since the comma already separates x and y.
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
				// The assignment happens before the comparison. An id equal under
				// EqualsIgnoreVersion still replaces the old one, just without a notice, and null
				// over null stays silent.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		public Ixtevo.RiaFramework.RiaViewData.EntityId DerivedReqRshipId
		{
			get { return _derivedReqRshipId; }
			private set
			{
				var oldValue = _derivedReqRshipId;
				_derivedReqRshipId = value;
				if ((oldValue == null && _derivedReqRshipId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_derivedReqRshipId))))
				{
					FirePropertyChanged("DerivedReqRshipId");
				}
			}
		}

		#endregion public properties

		#region public functions

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			// The cast throws InvalidCastException unless the view data is this exact type.
			var specificViewData = (RequirementDerivedLinkSimpleViewData) viewData;
			StereoTypeName = specificViewData.StereoTypeName;
			StereoTypeId = specificViewData.StereoTypeId;
			WaypointsAsString = specificViewData.WaypointsAsString;
			CurrentEdgeJoinKind = specificViewData.CurrentEdgeJoinKind;
			// DerivedReqRshipId's setter is private, so this copy is its only writer.
			DerivedReqRshipId = specificViewData.DerivedReqRshipId;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// The ids are read only when the sequence is enumerated, and nulls are skipped.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (DerivedReqRshipId != null)
			{
				yield return DerivedReqRshipId;
			}
		}

		#endregion public functions
	}
}
