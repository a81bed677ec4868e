/*
 * Holds the display state of one attribute in a tree. CopyFromViewData fills the names, the type
 * and stereotype labels, the ids, the position and the stereotype hierarchy from
 * AttributeViewData. Each setter raises a property-changed event only when the value really
 * changes, and the id properties ignore a difference in version alone. GetObservedEntityIds hands
 * the base ViewModel whichever ids are set. SubElements, its sort criteria and IsExpanded are
 * local view state that the copy never touches.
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
	/// The ViewModel attribute ties this model to AttributeViewData, and the command settings allow
	/// every extended command kind. The data-backed properties have internal setters, so only this
	/// assembly can write them, while any view can read them.
	/// </summary>
	[ViewModel(typeof(AttributeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
	public class AttributeViewModel : ViewModel
	{
		/// <summary>
		/// Created once and exposed without a setter, so bindings always see the same list
		/// instance. CopyFromViewData leaves its contents untouched.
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


		public AttributeViewModel()
		{
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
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
				// The new id is stored before the comparison, so the field takes it even when no
				// event fires. Null to null is silent, and null to any id raises TypeId. An id for
				// the same entity with only a different version raises nothing.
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
				// Same rule as TypeId: the field is always replaced, and the event depends only on
				// the comparison that ignores version.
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
			// The cast throws InvalidCastException if any other ViewData type arrives. Every value
			// goes through its setter, so only the properties whose values differ raise events.
			var attributeViewData = (AttributeViewData)viewData;

			TypeTechnicalName = attributeViewData.TypeTechnicalName;
			StereoTypeName = attributeViewData.StereoTypeName;
			TypeId = attributeViewData.TypeId;
			StereoTypeId = attributeViewData.StereoTypeId;
			Name = attributeViewData.Name;
			Position = attributeViewData.Position;
			ElementPositionId = attributeViewData.ElementPositionId;
			TechnicalName = attributeViewData.TechnicalName;
			StereoTypeHierarchy = attributeViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// This is a lazy iterator, so the ids are read at enumeration time, not when the method is
		/// called. They come in the order entity, type, stereotype, element position, with nulls
		/// skipped. For example, if only EntityId and StereoTypeId are set, two ids are yielded; if
		/// all are null, the sequence is empty.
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

		#region AttributeViewData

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
		/// The position is compared by value, so copying the same number again raises no event.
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
				// The field always takes the new id. The event fires on a change from null to an
				// id, or when the old id does not match the new one once version is ignored.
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
