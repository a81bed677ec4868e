/*
 * Flat view model for one access record: access time, names, a state icon as bytes, the state
 * name, a hierarchy string and three referenced entity ids. All of these are set only from
 * ElementAccessViewData in CopyFromViewData. Plain properties raise change on inequality. The id
 * properties compare with EqualsIgnoreVersion, so an id that differs only in version is stored
 * without an event. GetObservedEntityIds returns the own id plus each non-null referenced id, and
 * the deviance command context is ElementId.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessViewData"/> view data.
	/// </summary>/// <summary>
	/// <para>Supported commands in <see cref="ViewModelCommandSettings"/>: SupportsDevianceCommands</para>
	/// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessViewData))]
[ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic)]public class ElementAccessViewModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private System.DateTime _accessDateTime;
	public System.DateTime AccessDateTime
		{
			get { return _accessDateTime; }
			internal set
			{
				// DateTime compares by value, so an equal time copied again raises nothing.
				if (_accessDateTime != value) { _accessDateTime = value; FirePropertyChanged("AccessDateTime"); }
			}
		}
		
		private string _name;
	public string Name
		{
			get { return _name; }
			internal set
			{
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
		
		private byte[] _currentStateIcon;
	public byte[] CurrentStateIcon
		{
			get { return _currentStateIcon; }
			internal set
			{
				// Arrays compare by reference. A new array with the same bytes raises change,
				// while the same array changed in place does not.
				if (_currentStateIcon != value) { _currentStateIcon = value; FirePropertyChanged("CurrentStateIcon"); }
			}
		}
		
		private string _currentStateName;
	public string CurrentStateName
		{
			get { return _currentStateName; }
			internal set
			{
				if (_currentStateName != value) { _currentStateName = value; FirePropertyChanged("CurrentStateName"); }
			}
		}
		
		private EntityId _elementId;
	public EntityId ElementId
		{
			get { return _elementId; }
			internal set
			{
				// The field is always overwritten before the check, so a version-only difference
				// still stores the new id. Traces: null to id fires; id to the same id with
				// another version does not fire; null to null does not fire. Id to null depends on
				// what EqualsIgnoreVersion returns for null.
				var oldValue = _elementId;
				_elementId = value;
				if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
				{
					FirePropertyChanged("ElementId");
				}
			}
		}
		
		private EntityId _stereoTypeId;
	public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Same store-then-compare rule as ElementId.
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
				// Same store-then-compare rule as ElementId.
				if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
			}
		}

		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessViewData)viewData;
			
			// Each assignment may raise its own event, in this order, so handlers can see some
			// properties already updated and others not.
			this.AccessDateTime = vd.AccessDateTime;
			this.Name = vd.Name;
			this.StereoTypeName = vd.StereoTypeName;
			this.CurrentStateIcon = vd.CurrentStateIcon;
			this.CurrentStateName = vd.CurrentStateName;
			this.ElementId = vd.ElementId;
			this.StereoTypeId = vd.StereoTypeId;
			this.CurrentStateId = vd.CurrentStateId;
			this.StereoTypeHierarchy = vd.StereoTypeHierarchy;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to four ids in this fixed order. Duplicates are not removed, and null ids
			// are skipped.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.ElementId != null)
			{
				yield return this.ElementId;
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
				// Compares strings by value, like the other text properties.
				if (_stereoTypeHierarchy != value) { _stereoTypeHierarchy = value; FirePropertyChanged("StereoTypeHierarchy"); }
			}
		}

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// ElementId is yielded even when null, unlike in GetObservedEntityIds, so the sequence
			// can hold a null.
			yield return this.ElementId;
		}
	}
}
