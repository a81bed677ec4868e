using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Implements the view-model BlockNodeReferencePropertyViewModel
	/// </summary>
	[ViewModel(typeof(BlockNodeReferencePropertyViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class BlockNodeReferencePropertyViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		public BlockNodeReferencePropertyViewModel()
		{
		}

		// Cardinality
		private string _cardinality;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public string Cardinality
		{
			get
			{
				return _cardinality;
			}
			internal set
			{
				if (_cardinality != value)
				{
					_cardinality = value;
					FirePropertyChanged("Cardinality");
				}
			}
		}

		// Name
		private string _name;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		// StereoTypeName
		private string _stereoTypeName;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		// StereoTypeId
		private EntityId _stereoTypeId;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The field is stored before the comparison, so a new id that differs only in
				// version is kept without a change notice.
				EntityId previousId = _stereoTypeId;
				_stereoTypeId = value;
				// Old null and new non-null counts as a change; both null does not. A change from
				// non-null to null depends on EqualsIgnoreVersion handling a null argument.
				bool changed = (previousId == null)
					? _stereoTypeId != null
					: !previousId.EqualsIgnoreVersion(_stereoTypeId);
				if (changed)
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		// TypeId
		private EntityId _typeId;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public EntityId TypeId
		{
			get
			{
				return _typeId;
			}
			internal set
			{
				EntityId previousId = _typeId;
				_typeId = value;
				// Same rule as StereoTypeId: version-only changes are stored but not announced.
				bool changed = (previousId == null)
					? _typeId != null
					: !previousId.EqualsIgnoreVersion(_typeId);
				if (changed)
				{
					FirePropertyChanged("TypeId");
				}
			}
		}

		// TypeName
		private string _typeName;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public string TypeName
		{
			get
			{
				return _typeName;
			}
			internal set
			{
				if (_typeName != value)
				{
					_typeName = value;
					FirePropertyChanged("TypeName");
				}
			}
		}

		// StereoTypeHierarchy
		private string _stereoTypeHierarchy;

		/// <summary>
		/// Get the value of the corresponding Model attribute.
		/// </summary>
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		/// <summary>
		/// This view model only reads view data; it has no CopyToViewData, and its setters are
		/// internal, so these values are display-only.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			BlockNodeReferencePropertyViewData _viewData = (BlockNodeReferencePropertyViewData)viewData;

			this.Cardinality = _viewData.Cardinality;
			this.Name = _viewData.Name;
			this.StereoTypeName = _viewData.StereoTypeName;
			this.StereoTypeId = _viewData.StereoTypeId;
			this.TypeName = _viewData.TypeName;
			this.TypeId = _viewData.TypeId;
			this.StereoTypeHierarchy = _viewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// The type and stereotype are observed as well as the property itself, so renaming either
		/// can refresh the displayed names.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}

			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}

			if (this.TypeId != null)
			{
				yield return this.TypeId;
			}
		}

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return this.EntityId;
		}
	}
}
