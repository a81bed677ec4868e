/*
 * Keeps a link's routing data for a diagram view. CopyFromViewData fills four notifying properties
 * from the matching view data, and the waypoint string is parsed into positions only when it is
 * read. The setters are internal, and each one raises a change notification only when the value
 * really differs. The constructor passes waypoint-string changes on as changes to the derived
 * array, and the observed ids tie this model to its own entity and to its stereotype.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.GoalDerivedReqLinkSimpleViewData))]
	public class GoalDerivedReqLinkSimpleViewModel: ViewModel
	{
		private string _waypointsAsString;

		private EdgeJoinKind _currentEdgeJoinKind;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;

		public string WaypointsAsString
		{
			get
			{
				return this._waypointsAsString;
			}

			internal set
			{
				if (this._waypointsAsString != value)
				{
					this._waypointsAsString = value;
					this.FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		public EdgeJoinKind CurrentEdgeJoinKind
		{
			get
			{
				return this._currentEdgeJoinKind;
			}

			internal set
			{
				if (this._currentEdgeJoinKind != value)
				{
					this._currentEdgeJoinKind = value;
					this.FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}

			internal set
			{
				if (this._stereoTypeName != value)
				{
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}

			internal set
			{
                var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				// The new id is always stored, even when no notification follows. A change that
				// EqualsIgnoreVersion treats as equal, such as a version-only difference, updates
				// the field without notifying.
				if (oldValue == null && this._stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))
				{
	                this.FirePropertyChanged("StereoTypeId");
				}
			}
		}



		public GoalDerivedReqLinkSimpleViewModel()
		{
			// WaypointsAsArray has no backing field and raises no notification of its own, so
			// bindings to it refresh only because this handler turns each WaypointsAsString
			// notification into one for WaypointsAsArray.
			this.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "WaypointsAsString")
				{
					this.FirePropertyChanged("WaypointsAsArray");
				}
			};
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataAsT = (Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.GoalDerivedReqLinkSimpleViewData)viewData;
			this.WaypointsAsString = viewDataAsT.WaypointsAsString;
			this.CurrentEdgeJoinKind = viewDataAsT.CurrentEdgeJoinKind;
			this.StereoTypeName = viewDataAsT.StereoTypeName;
			this.StereoTypeId = viewDataAsT.StereoTypeId;
		}

		/// <summary>
		/// Yields zero, one or two ids: the model's own EntityId and the stereotype id, each only
		/// when it is not null.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
		}

		/// <summary>
		/// A new array is built on every read, so callers that change it do not affect later reads.
		/// </summary>
		public Position[] WaypointsAsArray
		{
            get
            {
                if (WaypointsAsString == null)
                {
                    return new Position[0];
                }

                // Spaces separate entries, commas separate coordinates, and the invariant culture
                // fixes the dot as decimal mark. For example, "10,20 30.5,40" gives (10,20) and
                // (30.5,40), and an empty string gives an empty array.
                var pos = WaypointsAsString.Split(new string[]{" "}, StringSplitOptions.RemoveEmptyEntries);
                var length = pos.Length;
                var waypointsXY = new Position[length];
                for (int i = 0; i < length; i++)
                {
                    var p = pos[i].Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
                    // Each entry must hold at least two numbers; any parts after the second comma
                    // are ignored.
                    waypointsXY[i] = new Position(Convert.ToDouble(p[0], System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(p[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                return waypointsXY;
            }
        }
	}
}
