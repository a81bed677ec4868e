/*
 * Holds the display state of one delegate member of a class: its name, return type and stereotype
 * names and ids, a stereotype hierarchy string, and an ordering position with its id.
 * CopyFromViewData fills all eight values through their setters, which announce each change. The
 * Name, ReturnTypeId, StereoTypeId and StereoTypeHierarchy setters additionally rerun Validate.
 * CopyToViewData returns only Name, ReturnTypeId and StereoTypeId, and GetObservedEntityIds yields
 * each id that is not null.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>Represents a Delegate within a Class</summary>
	[ViewModel(typeof(ClassNodeDelegateViewData))]
	public class ClassNodeDelegateViewModel : ValidatingViewModel
	{
      #region Fields

		/// <summary>
		/// Backing fields; writes go through the matching properties so that notices and validation
		/// stay tied to the stored values.
		/// </summary>
		private string _returnTypeName;
		private string _name;
		private EntityId _returnTypeId;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private String _stereoTypeHierarchy;
		private long _position;
		private EntityId _elementPositionId;
      #endregion

        public ClassNodeDelegateViewModel()
        {

        }

		#region Properties

		/// <summary>Gets the return type name of the delegate</summary>
		public string ReturnTypeName
		{
			get
			{
				return _returnTypeName;
			}
			// Internal: only this assembly sets the return type name, and the change is announced
			// without validation.
			internal set
			{
				if (_returnTypeName != value)
				{
					_returnTypeName = value;
					FirePropertyChanged("ReturnTypeName");
				}
			}
		}

		/// <summary>Gets the name of the delegate</summary>
		public string Name
		{
			get
			{
			   return _name;
			}
			// An equal name is ignored. A different one, including null, is stored, triggers a
			// full eight-key Validate, and is then announced.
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

		/// <summary>Gets the unique identifier to the return type definition</summary>
		public EntityId ReturnTypeId
		{
			get
			{
				return _returnTypeId;
			}
			// The field is overwritten on every call and Validate always runs, but ReturnTypeId is
			// announced only when the id changes ignoring version. For example, R v1 to R v2 stays
			// silent, null to R raises a notice, and null to null does not.
			set
			{
			   EntityId _oldReturnTypeId = _returnTypeId;
					_returnTypeId = value;
				Validate();
			   if ((_oldReturnTypeId == null && _returnTypeId != null) ||
				    (_oldReturnTypeId != null && !_oldReturnTypeId.EqualsIgnoreVersion(_returnTypeId)))
				{
					FirePropertyChanged("ReturnTypeId");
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
			// Same rule as ReturnTypeId: stored and validated every time, announced only on a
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
		/// Eight checks run in a fixed order, each handing null to SetValidationError, so a full
		/// pass reports no error for any key.
		/// </summary>
		protected override void Validate()
		{
			ValidateReturnTypeName();
			ValidateName();
			ValidateReturnTypeId();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidatePosition();
			ValidateElementPositionId();
		}

		private void ValidateReturnTypeName()
		{
			string _result = null;
			SetValidationError("ReturnTypeName", _result);
		}

		private void ValidateName()
		{
			string _result = null;
			SetValidationError("Name", _result);
		}

		private void ValidateReturnTypeId()
		{
			string _result = null;
			SetValidationError("ReturnTypeId", _result);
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
			var data = (ClassNodeDelegateViewData)viewData;
			// Assigned through the setters in this order, so Validate can run up to four times
			// while loading and each differing value raises its own notice.
			ReturnTypeName = data.ReturnTypeName;
			Name = data.Name;
			ReturnTypeId = data.ReturnTypeId;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ClassNodeDelegateViewData)viewData;
			// Writes back just these three values; the names, hierarchy and position are not
			// copied to the view data here.
			data.Name = Name;
			data.ReturnTypeId = ReturnTypeId;
			data.StereoTypeId = StereoTypeId;
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The order is EntityId, ReturnTypeId, StereoTypeId, ElementPositionId, with nulls
            // skipped; for example, only EntityId and StereoTypeId set gives two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ReturnTypeId != null)
            {
                yield return ReturnTypeId;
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
			// A changed hierarchy string is stored, revalidated across all eight keys, then
			// announced; an identical string is ignored.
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

		/// <summary>Gets the position to order the Delegates</summary>
		public long Position
		{
			get
			{
				return _position;
			}
			// Settable only inside the assembly. A long compared by value, so 7 over 7 raises
			// nothing, while 7 to 8 announces Position.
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
			   // Stores every new id but announces only a version-blind change, and unlike
			   // ReturnTypeId does not run Validate.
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
