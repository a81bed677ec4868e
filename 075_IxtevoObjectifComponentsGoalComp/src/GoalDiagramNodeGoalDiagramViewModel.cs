/*
 * Keeps a diagram node's view model in step with its view data. CopyFromViewData casts the
 * incoming data and passes name, stereotype name and stereotype id through internal setters that
 * raise change notices only on a real change. GetObservedEntityIds reports the ids this node
 * depends on.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	[ViewModel(typeof(GoalDiagramNodeGoalDiagramViewData))]
	public class GoalDiagramNodeGoalDiagramViewModel : ViewModel
	{
		#region Public Properties

		#region Name

		private string _name;

		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;

					FirePropertyChanged(nameof(Name));
				}
			}
		}

		#endregion

		#region StereoTypeName

		private string _stereoTypeName;

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;

					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		#endregion

		#region StereoTypeId

		private EntityId _stereoTypeId;

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// The new id is stored before the check, so it is kept even when no notice fires.
				// Null to null stays silent, and a non-null old id notifies only when
				// EqualsIgnoreVersion reports a difference.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		#endregion

		#endregion

		#region Protected Methods

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if given view data of another type.
			var typedViewData = (GoalDiagramNodeGoalDiagramViewData) viewData;
			
			Name = typedViewData.Name;
			StereoTypeName = typedViewData.StereoTypeName;
			StereoTypeId = typedViewData.StereoTypeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields zero, one or two ids, skipping whichever of the two is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		#endregion
	}
}
