/*
 * Carries the display state of one class property in a tree. CopyFromViewData takes the names,
 * type and stereotype labels, ids, position and stereotype hierarchy from ClassPropertyViewData.
 * Each setter notifies bindings only on a real change, and the three id properties treat ids that
 * differ only in version as equal. GetObservedEntityIds returns whichever of the four ids are set.
 * SubElements, its sort criteria and IsExpanded are local view state that the copy leaves alone.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// The ViewModel attribute ties this model to ClassPropertyViewData. The internal setters limit
	/// writes of the data-backed properties to this assembly.
	/// </summary>
	[ViewModel(typeof(ClassPropertyViewData))]
	public class ClassPropertyViewModel : ViewModel
	{
		/// <summary>
		/// Readonly and exposed without a setter, so bindings always see one list instance.
		/// CopyFromViewData does not fill it.
		/// </summary>
		private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
		private string _technicalName;
		private string _typeTechnicalName;
		private string _stereoTypeName;
		private EntityId _typeId;
		private EntityId _stereoTypeId;
		private TreeViewSortCriteria _subElementsSortCriteria;
		private bool _isExpanded;
		private string _name;
		private long _position;
		private EntityId _elementPositionId;
		private string _stereoTypeHierarchy;


		public ClassPropertyViewModel()
		{
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		public string TechnicalName
		{
			get { return _technicalName; }
			internal set
			{
				if (_technicalName != value)
				{
					_technicalName = value;
					FirePropertyChanged("TechnicalName");
				}
			}
		}

		public string TypeTechnicalName
		{
			get { return _typeTechnicalName; }
			internal set
			{
				if (_typeTechnicalName != value)
				{
					_typeTechnicalName = value;
					FirePropertyChanged("TypeTechnicalName");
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

		public EntityId TypeId
		{
			get { return _typeId; }
			internal set
			{
				// Stores the new id before comparing. Null to null, or a same-entity id with
				// another version, raises no event; null to an id does.
				EntityId oldValue = _typeId;
				_typeId = value;
				if (oldValue == null && _typeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId))
				{
					FirePropertyChanged("TypeId");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		#region ViewModel

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException for any other ViewData type. Each value passes through
			// its setter, so unchanged values stay silent.
			var classPropertyViewData = (ClassPropertyViewData)viewData;

			TypeTechnicalName = classPropertyViewData.TypeTechnicalName;
			StereoTypeName = classPropertyViewData.StereoTypeName;
			TypeId = classPropertyViewData.TypeId;
			StereoTypeId = classPropertyViewData.StereoTypeId;
			Name = classPropertyViewData.Name;
			Position = classPropertyViewData.Position;
			ElementPositionId = classPropertyViewData.ElementPositionId;
			TechnicalName = classPropertyViewData.TechnicalName;
			StereoTypeHierarchy = classPropertyViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// This is a lazy iterator, so the ids are read at enumeration time. They come in the order
		/// entity, type, stereotype, element position, with nulls skipped. For example, with only
		/// EntityId and TypeId set it yields two ids; with all four null it yields none.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (TypeId != null)
			{
				yield return TypeId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (ElementPositionId != null)
			{
				yield return ElementPositionId;
			}
		}

		#endregion

		#region ClassPropertyViewData

		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// The position is compared by value, so copying the same number again is silent.
		/// </summary>
		public long Position
		{
			get { return _position; }
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged("Position");
				}
			}
		}

		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			internal set
			{
				// The field always takes the new id, and the event depends on the comparison that
				// ignores version, as with the other ids.
				EntityId oldValue = _elementPositionId;
				_elementPositionId = value;
				if (oldValue == null && _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion
	}
}
