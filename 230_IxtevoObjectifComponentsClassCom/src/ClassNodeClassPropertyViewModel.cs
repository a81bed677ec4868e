/*
 * Holds the display state of one property member of a class: its name, its type and stereotype
 * names and ids, a stereotype hierarchy string, and an ordering position with its id. All eight
 * values arrive through CopyFromViewData, which assigns each one via its setter, so every changed
 * value is announced. The four public setters (Name, TypeId, StereoTypeId, StereoTypeHierarchy)
 * also rerun Validate. Only Name, TypeId and StereoTypeId go back through CopyToViewData, and
 * GetObservedEntityIds lists the ids that are set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>Represents a ClassProperty within a Class (Element kind property)</summary>
	[ViewModel(typeof(ClassNodeClassPropertyViewData))]
	public class ClassNodeClassPropertyViewModel : ValidatingViewModel
	{
      #region Fields

		/// <summary>
		/// Backing fields, each changed only through its property so that notices and validation
		/// follow every write.
		/// </summary>
		private string _typeName;
		private string _name;
		private string _stereoTypeName;
		private EntityId _typeId;
		private EntityId _stereoTypeId;
		private String _stereoTypeHierarchy;
		private long _position;
		private EntityId _elementPositionId;
      #endregion

        public ClassNodeClassPropertyViewModel()
        {

        }

		#region Properties

		/// <summary>Gets the type name of the property</summary>
		public string TypeName
		{
			get
			{
				return _typeName;
			}
			// Settable only inside this assembly; a changed type name is announced without running
			// Validate.
			internal set
			{
				if (_typeName != value)
				{
					_typeName = value;
					FirePropertyChanged("TypeName");
				}
			}
		}

		/// <summary>Gets the name of the property</summary>
		public string Name
		{
			get
			{
			   return _name;
			}
			// String comparison is by value: assigning the same text does nothing, while a new
			// value, or null over text, is stored, validated and announced.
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

		/// <summary>Gets the stereotype name of the property</summary>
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

		/// <summary>Gets the unique identifier to the type definition</summary>
		public EntityId TypeId
		{
			get
			{
				return _typeId;
			}
			// The new id is stored and validated on every assignment, but TypeId is announced only
			// if it differs ignoring version. For example, A v1 to A v2 is silent, null to A is
			// announced, and null to null is silent.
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

		/// <summary>Gets the unique identifier of the stereotype</summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			// Follows the TypeId pattern: always stored and validated, announced only on a
			// version-blind change.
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
		/// Runs the eight per-key checks in fixed order. Each sets a null error for its key, so a
		/// pass reports no error for any of them.
		/// </summary>
		protected override void Validate()
		{
			ValidateTypeName();
			ValidateName();
			ValidateStereoTypeName();
			ValidateTypeId();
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

		private void ValidateStereoTypeName()
		{
			string _result = null;
			SetValidationError("StereoTypeName", _result);
		}

		private void ValidateTypeId()
		{
			string _result = null;
			SetValidationError("TypeId", _result);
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
			var data = (ClassNodeClassPropertyViewData)viewData;
			// Assigned in this order through the setters, so Validate may run up to four times
			// during one load and each changed value fires its own notice.
			TypeName = data.TypeName;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			TypeId = data.TypeId;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ClassNodeClassPropertyViewData)viewData;
			// Only Name, TypeId and StereoTypeId are copied out; the remaining five values are not
			// written here.
			data.Name = Name;
			data.TypeId = TypeId;
			data.StereoTypeId = StereoTypeId;
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields EntityId, TypeId, StereoTypeId and ElementPositionId in that order, skipping
            // nulls; if all four are null the sequence is empty.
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
			// Changed text is stored, all eight keys are revalidated, then StereoTypeHierarchy is
			// announced.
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

		/// <summary>Gets the position to order the properties</summary>
		public long Position
		{
			get
			{
				return _position;
			}
			// Internal and compared by value, so the position changes only from assembly code, and
			// a repeat value such as 5 over 5 raises nothing.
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
			   // Always stores the new id, but announces it only on a version-blind change and,
			   // unlike TypeId, never runs Validate.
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
