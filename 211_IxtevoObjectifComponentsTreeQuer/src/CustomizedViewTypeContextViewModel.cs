// auto generated

#region Model

using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{	
	/// <summary>
	/// Details about an entity.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(CustomizedViewTypeContextViewData))]
	public class CustomizedViewTypeContextViewModel : ValidatingViewModel
	{
		

#region Members  
		
		
		
		private bool _hierarchical;

		private bool _isSource;

		private string _contextElementName;

		private string _stereoTypeName;

		private EntityId _contextElementId;

		private EntityId _stereoTypeId;

		private long _position;

		private EntityId _elementPositionId;

		private string _elementContextName;
		
#endregion
	
		
#region Constructors

		/// <summary>
		/// Creates a new ViewModel based on the underlying ViewData
		/// </summary>
		public CustomizedViewTypeContextViewModel() : base()
		{
		}


#endregion
	
#region Validation

		/// <summary>
		/// Validates this ViewModel and all public properties. The
		/// result will be stored in the validationResults member.
		/// </summary>
		protected override void Validate()
		{
			// Every property validator runs on any change, so one setter refreshes the errors of
			// all properties.
			ValidateHierarchical();
			ValidateIsSource();
			ValidateContextElementName();
			ValidateStereoTypeName();
			ValidateContextElementId();
			ValidateStereoTypeId();
			ValidatePosition();
			ValidateElementPositionId();
			ValidateElementContextName();
		}


		private void ValidateHierarchical()
		{
			
			string validationMessage = null;

			// Validation für Hierarchical abschließen.
			SetValidationError("Hierarchical", validationMessage);
		}


		private void ValidateIsSource()
		{
			
			string validationMessage = null;

			// Validation für IsSource abschließen.
			SetValidationError("IsSource", validationMessage);
		}


		private void ValidateContextElementName()
		{
			
			string validationMessage = null;

			// Validation für ContextElementName abschließen.
			SetValidationError("ContextElementName", validationMessage);
		}


		private void ValidateStereoTypeName()
		{
			
			string validationMessage = null;

			// Validation für StereoTypeName abschließen.
			SetValidationError("StereoTypeName", validationMessage);
		}


		private void ValidateContextElementId()
		{
			
			string validationMessage = null;

			// Validation für ContextElementId abschließen.
			SetValidationError("ContextElementId", validationMessage);
		}


		private void ValidateStereoTypeId()
		{
			
			string validationMessage = null;

			// Validation für StereoTypeId abschließen.
			SetValidationError("StereoTypeId", validationMessage);
		}

#endregion

#region IViewModelOperations implementation

		/// <summary>
		/// Copys the public properties from the given view data to the view models public properties.
		/// </summary>
		/// <param name="viewData">View data to get the properties from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Each setter fires its own event. ContextElementDisplayName has no setter and depends
			// on two values, so it is raised once at the end, after both are set.
			CustomizedViewTypeContextViewData viewDataCasted = (CustomizedViewTypeContextViewData)viewData;
			this.Hierarchical = viewDataCasted.Hierarchical;
			this.IsSource = viewDataCasted.IsSource;
			this.ContextElementName = viewDataCasted.ContextElementName;
			this.StereoTypeName = viewDataCasted.StereoTypeName;
			this.ContextElementId = viewDataCasted.ContextElementId;
			this.StereoTypeId = viewDataCasted.StereoTypeId;
			this.Position = viewDataCasted.Position;
			this.ElementPositionId = viewDataCasted.ElementPositionId;
			this.ElementContextName = viewDataCasted.ElementContextName;
			// ContextElementName's setter does not raise this event, so without this line the
			// display name would go stale after a load.
			this.FirePropertyChanged("ContextElementDisplayName");
		}

		/// <summary>
		/// Copys the public properties from the view model to the given view datas public properties.
		/// </summary>
		/// <param name="viewData">View data to set the properties to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			// Only the user-editable fields go back to the view data: Hierarchical, IsSource,
			// ContextElementId, Position and ElementPositionId.
			CustomizedViewTypeContextViewData viewDataCasted = (CustomizedViewTypeContextViewData)viewData;
			viewDataCasted.Hierarchical = this.Hierarchical;
			viewDataCasted.IsSource = this.IsSource;
			// Not copying ContextElementName, because it should not be transfered from viewmodel to viewdata.
			// Not copying StereoTypeName, because it should not be transfered from viewmodel to viewdata.
			viewDataCasted.ContextElementId = this.ContextElementId;
			// Not copying StereoTypeId, because it should not be transfered from viewmodel to viewdata.
			viewDataCasted.Position = this.Position;
			viewDataCasted.ElementPositionId = this.ElementPositionId;
			// Not copying ElementContextName, because it should not be transfered from viewmodel to viewdata.
		}

		/// <summary>
		/// Gets the entity ids of all entities the modelcontext has to observe. E.g. the model context adds the corresponding view model to the to observe queue.
		/// </summary>
		/// <returns>Entity ids of the entities the model context has to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Stereotype and element position ids are observed too, so changes to those entities
			// reach this model; null ids are skipped.
			if (this.EntityId != null) yield return this.EntityId;
			if (this.ContextElementId != null) yield return this.ContextElementId;
			if (this.StereoTypeId != null) yield return this.StereoTypeId;
			if (this.ElementPositionId != null) yield return this.ElementPositionId;
		}

#endregion
	
		
#region Properties  

		public bool Hierarchical 
		{ 
			get { return _hierarchical; }
			set
			{
				// Validation and the event run only on a real change.
				if (_hierarchical != value) 
				{ 
					bool oldValue = _hierarchical; 
					_hierarchical = value; 
					Validate(); 
					FirePropertyChanged("Hierarchical"); 
				} 
			}
		}
		
		public bool IsSource 
		{ 
			get { return _isSource; }
			set
			{
				if (_isSource != value) 
				{ 
					bool oldValue = _isSource; 
					_isSource = value; 
					Validate(); 
					FirePropertyChanged("IsSource"); 
				} 
			}
		}
		
		public string ContextElementName 
		{ 
			get { return _contextElementName; }
			internal set
			{
				// Changing this name alone does not raise ContextElementDisplayName.
				if (_contextElementName != value) 
				{ 
					_contextElementName = value; 
					FirePropertyChanged("ContextElementName"); 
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
		
		public EntityId ContextElementId 
		{ 
			get { return _contextElementId; }
			set
			{
				// The field is set and Validate runs before the change check. A version-only
				// change is stored and validated but fires no event.
				EntityId currentValue = _contextElementId; 
				_contextElementId = value; 
				Validate(); 
				// Ids that differ only in version count as equal; non-null to null still fires.
				if ((currentValue == null && _contextElementId != null) || (currentValue != null && !currentValue.EqualsIgnoreVersion( _contextElementId))) 
				{ 
					FirePropertyChanged("ContextElementId"); 
				} 
			}
		}
		
		public EntityId StereoTypeId 
		{ 
			get { return _stereoTypeId; }
			internal set
			{
				EntityId currentValue = _stereoTypeId; 
				_stereoTypeId = value; 
				if ((currentValue == null && _stereoTypeId != null) || (currentValue != null && !currentValue.EqualsIgnoreVersion( _stereoTypeId))) 
				{ 
					FirePropertyChanged("StereoTypeId"); 
				} 
			}
		}		
#endregion
	
		
#region Properties  

		public long Position 
		{ 
			get { return _position; }
			set
			{
				if (_position != value) 
				{ 
					long oldValue = _position; 
					_position = value; 
					Validate(); 
					FirePropertyChanged("Position"); 
				} 
			}
		}
		
		public EntityId ElementPositionId 
		{ 
			get { return _elementPositionId; }
			set
			{
				// Same rule as ContextElementId: always stored and validated, event only when the
				// id differs beyond its version.
				EntityId currentValue = _elementPositionId; 
				_elementPositionId = value; 
				Validate(); 
				if ((currentValue == null && _elementPositionId != null) || (currentValue != null && !currentValue.EqualsIgnoreVersion( _elementPositionId))) 
				{ 
					FirePropertyChanged("ElementPositionId"); 
				} 
			}
		}
		
		private void ValidateElementPositionPosition()
		{
			
			string validationMessage = null;

			// Validation für ElementPositionPosition abschließen.
			SetValidationError("ElementPositionPosition", validationMessage);
		}

		private void ValidateElementPositionId()
		{
			
			string validationMessage = null;

			// Validation für ElementPositionId abschließen.
			SetValidationError("ElementPositionId", validationMessage);
		}

#endregion

#region Validation

		private void ValidatePosition()
		{
			
			string validationMessage = null;

			// Validation für Position abschließen.
			SetValidationError("Position", validationMessage);
		}

#endregion
	
		
#region Properties  

		/// <summary>
		/// Gets and sets the ElementContextName.
		/// </summary>
		public string ElementContextName
		{
			get { return _elementContextName; }
			set
			{
				if (_elementContextName != value)
				{
					 string oldValue = _elementContextName;
					 _elementContextName = value;
                    // Raised before validation and the name's own event, so bound displays refresh
                    // when the workspace context changes.
                    FirePropertyChanged("ContextElementDisplayName");
                    Validate();
					FirePropertyChanged("ElementContextName");
				}
			}
		}
#endregion

#region Validation

		private void ValidateElementContextName()
		{
			
			string validationMessage = null;

			// Validation für ElementContextName abschließen.
			SetValidationError("ElementContextName", validationMessage);
		}

#endregion

        #region Properties

        /// <summary>
        /// the full name displayed in result table
        /// </summary>
        public string ContextElementDisplayName
        {
            get
            {
                // The context is appended only when it is non-blank and differs from the active
                // workspace name. Example: name "Order", context "Sales", active workspace "Main"
                // gives "Order (Sales)"; with active workspace "Sales" it gives "Order".
                if (!string.IsNullOrWhiteSpace(ElementContextName) &&
                    ElementContextName != ApplicationService.ActiveWorkspace?.Name)
                {
                    return string.Format("{0} ({1})", ContextElementName, ElementContextName);
                }

                // With no active workspace the comparison is against null, so any non-blank
                // context is appended.
                return ContextElementName;
            }
        }

        #endregion
    }
}

#endregion
