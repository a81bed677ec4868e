/*
 * Single element item with name, stereotype name, stereotype id, current-state id and a hierarchy
 * string, all copied from ElementWithCurrentStateIdViewData. Text properties raise change on value
 * inequality. The two id properties store every value but raise change only when the id differs
 * ignoring version. Observed ids are the model's own id plus whichever referenced ids are set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementWithCurrentStateIdViewData"/> view data.
	/// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementWithCurrentStateIdViewData))]
public class ElementWithCurrentStateIdViewModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private string _name;
	public string Name
		{
			get { return _name; }
			internal set
			{
				// Strings compare by value, so reloading identical text raises no event.
				if (_name != value) { _name = value; FirePropertyChanged("Name"); }
			}
		}
		
		private string _stereoTypeName;
	public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value) { _stereoTypeName = value; FirePropertyChanged("StereoTypeName"); }
			}
		}
		
		private EntityId _stereoTypeId;
	public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				// The new value is stored first, whatever the result. Null to id fires, an id to
				// the same id in another version stays silent, and id to null depends on
				// EqualsIgnoreVersion's result for null.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}   
			
		private EntityId _currentStateId;
	public EntityId CurrentStateId
		{
			get { return _currentStateId; }
			internal set
			{
				var oldValue = _currentStateId;
				_currentStateId = value;
				// Same store-then-compare rule as StereoTypeId.
				if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
			}
		}
		
		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementWithCurrentStateIdViewData)viewData;
			
			// Assigned in this order; each setter decides for itself whether to raise change.
			this.Name = vd.Name;
			this.StereoTypeName = vd.StereoTypeName;
			this.StereoTypeId = vd.StereoTypeId;
			this.CurrentStateId = vd.CurrentStateId;
			this.StereoTypeHierarchy = vd.StereoTypeHierarchy;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Up to three ids in fixed order: own, stereotype, current state. Nulls are skipped
			// and duplicates are kept.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
			if (this.CurrentStateId != null)
			{
				yield return this.CurrentStateId;
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				// Raises change only when the hierarchy text differs by value.
				if (_stereoTypeHierarchy != value) { _stereoTypeHierarchy = value; FirePropertyChanged("StereoTypeHierarchy"); }
			}
		}
	}
}
