/*
 * A view model for a view group item that refers to a block diagram. It mirrors the name and
 * stereotype values from its view data and owns one child, a current element state view model.
 * String setters notify only on an actual change. The stereotype id setter compares ids regardless
 * of version. The child is parented to this model both in its setter and in AddChild, and
 * GetChildren lists it. Observed entity ids are the item's own id and its stereotype id.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModelAttribute(typeof(ViewGroupItemReferencedBlockDiagramViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class ViewGroupItemReferencedBlockDiagramViewModel : ViewModel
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
				// The field is always overwritten, even when no event fires. Example: replacing id
				// X version 1 with X version 2 stores the new version silently, while null to null
				// stores null and also raises nothing.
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
				// Identity comparison, so a new instance with identical content still raises
				// PropertyChanged and is re-parented.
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
		/// Appends the state child to whatever the base class reports.
		/// </summary>
		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_currentElementStateView);
			return children;
		}

		/// <summary>
		/// The field is set directly here, bypassing the setter, so adding the state child raises
		/// no PropertyChanged. Every child, including those handled by the base, is parented to
		/// this model afterwards.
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
		/// Setters are internal or private, so values change through this copy. The factory call
		/// returns the view model for the given data; when the data has no state child, the
		/// property is cleared to null.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ViewGroupItemReferencedBlockDiagramViewData)viewData;
			
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
		}
		
		#endregion CopyViewDataHelpers
		#region EntityIdHelper
		
		/// <summary>
		/// Yields the own id first and then the stereotype id, skipping either one when it is null,
		/// so zero to two ids come back.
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
