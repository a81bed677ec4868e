/*
 * Holds the display state of one event member of a class: its name, its type and stereotype names
 * and ids, a stereotype hierarchy string, and an ordering position with its id. CopyFromViewData
 * loads every field through the property setters, and each setter raises a change notice. The
 * Name, TypeId, StereoTypeId and StereoTypeHierarchy setters also rerun Validate. CopyToViewData
 * writes back only Name, TypeId and StereoTypeId, and GetObservedEntityIds reports whichever of
 * the four ids are set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>Represents a ClassEvent within a Class (Element kind event)</summary>
	[ViewModel(typeof(ClassNodeClassEventViewData))]
	public class ClassNodeClassEventViewModel : ValidatingViewModel
	{
      #region Fields

		/// <summary>
		/// Backing fields; each is written only through its property setter, so change notices and
		/// validation stay in step with the stored values.
		/// </summary>
		private string _typeName;
		private string _name;
		private EntityId _typeId;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private String _stereoTypeHierarchy;
		private long _position;
		private EntityId _elementPositionId;
      #endregion

        public ClassNodeClassEventViewModel()
        {

        }

		#region Properties

		/// <summary>Gets the type name of the event</summary>
		public string TypeName
		{
			get
			{
				return _typeName;
			}
			// Internal, so only code in this assembly, such as CopyFromViewData, sets the type
			// name. This setter does not call Validate.
			internal set
			{
				if (_typeName != value)
				{
					_typeName = value;
					FirePropertyChanged("TypeName");
				}
			}
		}

		/// <summary>Gets the name of the event</summary>
		public string Name
		{
			get
			{
			   return _name;
			}
			// A changed name, null included, is stored, then Validate runs over all eight keys
			// before Name is announced; an equal string does nothing.
			set
			{
			   if (_name != value)
			   {
						_name = value;
					Validate();
					FirePropertyChanged("Name");
			   }
			}
		}

		/// <summary>Gets the unique identifier to the type definition</summary>
		public EntityId TypeId
		{
			get
			{
				return _typeId;
			}
			// The field always takes the new value, even when only its version differs, but TypeId
			// is announced only when the id itself changes. For example, old A v1 to new A v2
			// raises no notice, null to A raises one, and null to null raises none.
			set
			{
			   EntityId _oldTypeId = _typeId;
					_typeId = value;
				Validate();
			   if ((_oldTypeId == null && _typeId != null) ||
				    (_oldTypeId != null && !_oldTypeId.EqualsIgnoreVersion(_typeId)))
				{
					FirePropertyChanged("TypeId");
				}
			}
		}

		/// <summary>Gets the StereoTypeName</summary>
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

		/// <summary>Gets the StereoTypeId</summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			// Uses the same version-blind change test as TypeId; Validate runs on every
			// assignment, changed or not.
			set
			{
			   EntityId _oldStereoTypeId = _stereoTypeId;
					_stereoTypeId = value;
				Validate();
			   if ((_oldStereoTypeId == null && _stereoTypeId != null) ||
				    (_oldStereoTypeId != null && !_oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		#endregion
		#region Validation


		/// <summary>
		/// Eight checks run in fixed order, each passing null to SetValidationError, so a full pass
		/// reports no error for any of the eight keys.
		/// </summary>
		protected override void Validate()
		{
			ValidateTypeName();
			ValidateName();
			ValidateTypeId();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidatePosition();
			ValidateElementPositionId();
		}

		private void ValidateTypeName()
		{
			string _result = null;
			SetValidationError("TypeName", _result);
		}

		private void ValidateName()
		{
			string _result = null;
			SetValidationError("Name", _result);
		}

		private void ValidateTypeId()
		{
			string _result = null;
			SetValidationError("TypeId", _result);
		}

		private void ValidateStereoTypeName()
		{
			string _result = null;
			SetValidationError("StereoTypeName", _result);
		}

		private void ValidateStereoTypeId()
		{
			string _result = null;
			SetValidationError("StereoTypeId", _result);
		}

      #endregion
        #region MapViewData2ViewModel / MapViewModel2ViewData

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ClassNodeClassEventViewData)viewData;
			// Loading runs the setters in this order. Validate can therefore run up to four times
			// (Name, TypeId, StereoTypeId, StereoTypeHierarchy), and each changed field raises its
			// own notice.
			TypeName = data.TypeName;
			Name = data.Name;
			TypeId = data.TypeId;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ClassNodeClassEventViewData)viewData;
			// Only these three values are written back; the names, hierarchy and position are not
			// written here.
			data.Name = Name;
			data.TypeId = TypeId;
			data.StereoTypeId = StereoTypeId;
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Ids are yielded in a fixed order and nulls are skipped; for example, with only
            // EntityId and TypeId set the sequence has two entries.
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

		/// <summary>Gets the Stereotype Hierarchy as configured in the database</summary>
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
			   if (_stereoTypeHierarchy != value)
			   {
						_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
			   }
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string _result = null;
			SetValidationError("StereoTypeHierarchy", _result);
		}

		/// <summary>Gets the position to order the events</summary>
		public long Position
		{
			get
			{
				return _position;
			}
			// A long compared by value, so setting 3 over 3 raises nothing.
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged("Position");
				}
			}
		}

		/// <summary>Gets the counter of the position</summary>
		public EntityId ElementPositionId
		{
			get
			{
				return _elementPositionId;
			}
         internal set
			{
			   // Unlike TypeId, this internal setter does not run Validate, though it announces a
			   // change by the same version-blind test.
			   EntityId _oldElementPositionId = _elementPositionId;
					_elementPositionId = value;
               if ((_oldElementPositionId == null && _elementPositionId != null) ||
				    (_oldElementPositionId != null && !_oldElementPositionId.EqualsIgnoreVersion(_elementPositionId)))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		private void ValidatePosition()
		{
			string _result = null;
			SetValidationError("Position", _result);
		}

		private void ValidateElementPositionId()
		{
			string _result = null;
			SetValidationError("ElementPositionId", _result);
	    }
    }
}
