/*
 * Two view models mirror diagram view data: a generalisation link with a stereotype, a waypoint
 * string and an edge join kind, and a node holding a class diagram name and a stereotype. Each is
 * filled by CopyFromViewData, which casts the incoming view data to its paired type and assigns
 * through internal setters that raise a property change only when the value really changes. Entity
 * ids are compared with EqualsIgnoreVersion, so an id that differs only in version is stored
 * without notification. GetObservedEntityIds yields the model's own id plus each referenced id
 * that is not null.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
		#region ClassGeneralisationLinkSimpleViewModel

		[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(ClassGeneralisationLinkSimpleViewData))]
		public class ClassGeneralisationLinkSimpleViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
		{
			public ClassGeneralisationLinkSimpleViewModel()
			{
				// WaypointsAsArray is computed and has no setter, so this handler re-announces it
				// whenever WaypointsAsString changes; without it, bindings to the array would keep
				// showing the old points.
				PropertyChanged += new PropertyChangedEventHandler((sender, e) =>
				{
					if (e.PropertyName == "WaypointsAsString")
						FirePropertyChanged("WaypointsAsArray");
				});
			}


			#region Properties

			private string _stereoTypeName;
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

	
			private string _waypointsAsString;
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


			/// <summary>
			/// Parsed again on every read: points are separated by spaces, coordinates by commas,
			/// and numbers are read with the invariant culture. For example "10,20 30.5,40" gives
			/// (10,20) and (30.5,40). Null or an empty string gives an empty array; a point with
			/// only one number makes split[1] throw IndexOutOfRangeException, a non-numeric part
			/// throws FormatException, and a third number is ignored.
			/// </summary>
			public Position[] WaypointsAsArray
			{
				get
				{
					if (WaypointsAsString == null)
					{
						return new Position[0];
					}
					else
					{
						// RemoveEmptyEntries keeps double or trailing spaces from producing empty
						// points.
						string[] WaypointStrings = WaypointsAsString.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						int xCount = WaypointStrings.Length;
						Position[] result = new Position[xCount];
						for(int  i = 0 ; i < xCount ; i++)
						{
							string[] split = WaypointStrings[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
							result[i] = new Position(Convert.ToDouble(split[0], System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(split[1], System.Globalization.CultureInfo.InvariantCulture));
						}
						return result;
					}
				}
			}

			private EdgeJoinKind _currentEdgeJoinKind;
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

			private EntityId _stereoTypeId;
			public EntityId StereoTypeId
			{
				get { return _stereoTypeId; }
				internal set
				{
					// The new value is stored before comparing, so the field is updated even when
					// no notification follows. A notification fires when the id goes from null to
					// a value, or when the old id differs from the new one apart from its version.
					EntityId old = _stereoTypeId;
					_stereoTypeId = value;
					if ((old == null && _stereoTypeId != null) ||
						(old != null && ! old.EqualsIgnoreVersion(_stereoTypeId)) )

					{
						FirePropertyChanged("StereoTypeId");
					}
				}
			}

			private EntityId _generalisationId;
			public EntityId GeneralisationId
			{
				get { return _generalisationId; }
				// Only CopyFromViewData sets this, using the same version-insensitive comparison
				// as StereoTypeId.
				private set
				{
					EntityId old = _generalisationId;
					_generalisationId = value;
					if ((old == null && _generalisationId != null) ||
						(old != null && ! old.EqualsIgnoreVersion(_generalisationId)) )

					{
						FirePropertyChanged("GeneralisationId");
					}
				}
			}


			#endregion

			/// <summary>
			/// A view data of any other type makes the cast throw InvalidCastException. Assigning
			/// through the setters means each changed value raises its own notification, and the
			/// WaypointsAsString change also re-announces WaypointsAsArray.
			/// </summary>
			protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
			{
				var viewDataT = (ClassGeneralisationLinkSimpleViewData)viewData;
				StereoTypeName = viewDataT.StereoTypeName;
				StereoTypeId = viewDataT.StereoTypeId;
				WaypointsAsString = viewDataT.WaypointsAsString;
				CurrentEdgeJoinKind = viewDataT.CurrentEdgeJoinKind;
				GeneralisationId = viewDataT.GeneralisationId;
			}

			/// <summary>
			/// Yields in order the own id, the stereotype id and the generalisation id, skipping
			/// any that are null.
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
				if (GeneralisationId != null)
				{
					yield return GeneralisationId;
				}
			}
		}
		#endregion

		#region RequirementClassDiagramNodeClassDiagramViewModel

    /// <summary>
    /// Holds a class diagram name plus a stereotype name and id, following the same copy and
    /// notification rules as the link view model above, without waypoints.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(RequirementClassDiagramNodeClassDiagramViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementClassDiagramNodeClassDiagramViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {
        public RequirementClassDiagramNodeClassDiagramViewModel()
        {
        }

        #region Properties

		private string _classDiagramName;
		public string ClassDiagramName
		{
			get { return _classDiagramName; }
			internal set
			{
				if (_classDiagramName != value)
				{
					_classDiagramName = value;
					FirePropertyChanged("ClassDiagramName");
				}
			}
		}

		private string _stereoTypeName;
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
    private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				// As in the link view model, a change of version alone is stored silently.
				EntityId old = _stereoTypeId;
				_stereoTypeId = value;
				if ((old == null && _stereoTypeId != null) ||
					(old != null && ! old.EqualsIgnoreVersion(_stereoTypeId)) )

				{
						FirePropertyChanged("StereoTypeId");
				}
			}
		}

		#endregion

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var viewDataT = (RequirementClassDiagramNodeClassDiagramViewData)viewData;
			ClassDiagramName = viewDataT.ClassDiagramName;
			StereoTypeName = viewDataT.StereoTypeName;
			StereoTypeId = viewDataT.StereoTypeId;
		}

		/// <summary>
		/// Yields the own id and then the stereotype id, each only when not null.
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
  }
  #endregion
}
