/*
 * Holds a property's default value in several typed slots: string, bool, long, double, an enum
 * value id, and a reference id with its name. CopyFromViewData fills them from a
 * DefaultPropertyViewData. The setters are internal and call FirePropertyChanged only when the
 * stored value changes. GetObservedEntityIds reports the model's own id together with whichever of
 * the two slot ids are set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(DefaultPropertyViewData))]
	public class DefaultPropertyViewModel : ViewModel
	{
		#region Constructor

		public DefaultPropertyViewModel()
		{
		}

		#endregion

		#region View data methods

		/// <summary>
		/// Every typed slot is copied through its internal setter, so only slots whose value
		/// actually changes raise a notification.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var defaultPropertyViewData = (DefaultPropertyViewData)viewData;

			ValueAsEnumValueId = defaultPropertyViewData.ValueAsEnumValueId;
			ValueAsReferenceName = defaultPropertyViewData.ValueAsReferenceName;
			ValueAsReferenceId = defaultPropertyViewData.ValueAsReferenceId;

			ValueAsString = defaultPropertyViewData.ValueAsString;
			ValueAsBool = defaultPropertyViewData.ValueAsBool;
			ValueAsLong = defaultPropertyViewData.ValueAsLong;
			ValueAsDouble = defaultPropertyViewData.ValueAsDouble;
		}

		/// <summary>
		/// Yields the model's own id, then the enum value id, then the reference id, skipping any
		/// that are null; with none set the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ValueAsEnumValueId != null)
			{
				yield return ValueAsEnumValueId;
			}

			if (ValueAsReferenceId != null)
			{
				yield return ValueAsReferenceId;
			}
		}

		#endregion

		#region Properties

		private string _valueAsString;
		public string ValueAsString
		{
			get { return _valueAsString; }
			internal set
			{
				if (_valueAsString != value)
				{
					_valueAsString = value;
					FirePropertyChanged("ValueAsString");
				}
			}
		}

		private bool? _valueAsBool;
		public bool? ValueAsBool
		{
			get { return _valueAsBool; }
			internal set
			{
				if (_valueAsBool != value)
				{
					_valueAsBool = value;
					FirePropertyChanged("ValueAsBool");
				}
			}
		}

		private long? _valueAsLong;
		public long? ValueAsLong
		{
			get { return _valueAsLong; }
			internal set
			{
				if (_valueAsLong != value)
				{
					_valueAsLong = value;
					FirePropertyChanged("ValueAsLong");
				}
			}
		}
		private EntityId _valueAsEnumValueId;
		public EntityId ValueAsEnumValueId
		{
			get
			{
				return _valueAsEnumValueId;
			}

			internal set
			{
				// The new id is stored before the comparison, so a change in version alone is kept
				// but raises no notification; assigning null over null also stays silent.
				var oldValue = _valueAsEnumValueId;
				_valueAsEnumValueId = value;

				if ((oldValue == null && _valueAsEnumValueId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_valueAsEnumValueId)))
				{
					FirePropertyChanged("ValueAsEnumValueId");
				}
			}
		}
		private string _valueAsReferenceName;
		public string ValueAsReferenceName
		{
			get
			{
				return _valueAsReferenceName;
			}

			internal set
			{
				if (_valueAsReferenceName != value)
				{
					_valueAsReferenceName = value;
					FirePropertyChanged("ValueAsReferenceName");
				}
			}
		}
		private EntityId _valueAsReferenceId;
		public EntityId ValueAsReferenceId
		{
			get
			{
				return _valueAsReferenceId;
			}

			internal set
			{
				// Same rule as ValueAsEnumValueId: assigning null over null, or an id equal to the
				// old one apart from its version, stores it without firing.
				var oldValue = _valueAsReferenceId;
				_valueAsReferenceId = value;

				if ((oldValue == null && _valueAsReferenceId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_valueAsReferenceId)))
				{
					FirePropertyChanged("ValueAsReferenceId");
				}
			}
		}

		private double? _valueAsDouble;
		public double? ValueAsDouble
		{
			get { return _valueAsDouble; }
			internal set
			{
				// With a NaN value, != is always true, so assigning NaN again fires each time.
				if (_valueAsDouble != value)
				{
					_valueAsDouble = value;
					FirePropertyChanged("ValueAsDouble");
				}
			}
		}

		#endregion
	}
}
