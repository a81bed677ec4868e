/*
 * A view model for a view group item that refers to an internal block diagram. It holds a name,
 * stereotype details and one current element state child, all copied from its view data. Setters
 * raise PropertyChanged only when a value actually changes. For the stereotype id, a change means
 * a different id regardless of version. The state child is kept parented to this model and is
 * reported among its children. The item's own id and its stereotype id are the observed entity
 * ids.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModelAttribute(typeof(ViewGroupItemReferencedInternalBlockDiagramViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class ViewGroupItemReferencedInternalBlockDiagramViewModel : ViewModel
	{
		#region Properties
		
		public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.Diagram | CommandExtensionKind.Model;

		private string _name;
		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					var oldValue = _name;
					
					_name = value;
					
					FirePropertyChanged("Name");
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
					var oldValue = _stereoTypeName;
					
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
				// The new id is stored unconditionally. The event fires when null becomes non-null
				// or when the old id differs from the new one regardless of version, so a
				// version-only change is stored without notification.
				var oldValue = _stereoTypeId;
				
				_stereoTypeId = value;
				
				if (oldValue == null && _stereoTypeId != null
				    || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					
					_stereoTypeHierarchy = value;
					
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		
		private CurrentElementStateViewModel _currentElementStateView;
		public CurrentElementStateViewModel CurrentElementStateView
		{
			get { return _currentElementStateView; }
			private set
			{
				// Checks reference identity, not content; assigning the same instance again does
				// nothing.
				if (!ReferenceEquals(_currentElementStateView, value))
				{
					_currentElementStateView = value;
					
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}
		
		#endregion Properties
		#region ViewModelTreeHelpers

		/// <summary>
		/// The base class's children plus the state child.
		/// </summary>
		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_currentElementStateView);
			return children;
		}

		/// <summary>
		/// Writing the field directly avoids the setter's PropertyChanged. SetParentViewModel runs
		/// after the switch for every child, whichever branch took it.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "CurrentElementStateView":
					_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			
			childViewModel.SetParentViewModel(this);
		}

		#endregion ViewModelTreeHelpers
		#region CopyViewDataHelpers
		
		/// <summary>
		/// The cast throws for other ViewData types. The state child comes from the factory when
		/// the data carries one and is set to null otherwise, with each assignment going through
		/// its setter.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ViewGroupItemReferencedInternalBlockDiagramViewData)viewData;
			
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
		}
		
		#endregion CopyViewDataHelpers
		#region EntityIdHelper
		
		/// <summary>
		/// Order is fixed: own id, then stereotype id, each only when not null.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		#endregion EntityIdHelper
	}
}
