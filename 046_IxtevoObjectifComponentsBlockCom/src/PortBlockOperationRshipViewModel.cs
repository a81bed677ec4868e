/*
 * Holds one relationship between a port and a block operation, filled from a
 * PortBlockOperationRshipViewData by CopyFromViewData and partly written back by CopyToViewData.
 * The public setters store the value, run Validate, which passes a null error for each of the five
 * properties, then raise FirePropertyChanged; the three internal setters skip Validate.
 * GetObservedEntityIds lists the ids of the related entities, and
 * GetDevianceCommandContextEntityIds supplies the block operation id alone.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	 /// ViewModel representing a PortBlockOperationRship.
	 /// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortBlockOperationRshipViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.None, Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic)]
    public class PortBlockOperationRshipViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region Fields
		/// <summary>
		/// Names are strings compared by value in their setters; ids are EntityId instances
		/// compared with EqualsIgnoreVersion.
		/// </summary>
		private string _blockOperationName;
		private string _stereoTypeName;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _blockOperationId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _blockId;
		#endregion Fields
        #region Constructors
		 public PortBlockOperationRshipViewModel()
		{
		}
		#endregion Constructors
        #region Methods
		/// <summary>
		/// Runs the five validators in field order; the public setters call it after each real
		/// change.
		/// </summary>
		protected override void Validate()
		{
            ValidateBlockOperationName();
            ValidateStereoTypeName();
            ValidateBlockOperationId();
            ValidateStereoTypeId();
			ValidateBlockId();
		}
		private void ValidateBlockOperationName()
		{
			string validationError = null;
			
			SetValidationError("BlockOperationName",validationError);
		}
		private void ValidateStereoTypeName()
		{
			string validationError = null;
			
			SetValidationError("StereoTypeName",validationError);
		}
		private void ValidateBlockOperationId()
		{
			string validationError = null;
			
			SetValidationError("BlockOperationId",validationError);
		}
		private void ValidateStereoTypeId()
		{
			string validationError = null;
			
			SetValidationError("StereoTypeId",validationError);
		}
		private void ValidateBlockId()
		{
			string validationError = null;
			
			SetValidationError("BlockId",validationError);
		}
		/// <summary>
		/// Assigns through the setters, so internal setters for StereoTypeName, StereoTypeId and
		/// BlockId are reached here. The cast throws InvalidCastException if viewData is of another
		/// type.
		/// </summary>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var portCastViewData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortBlockOperationRshipViewData)viewData;
			BlockOperationName = portCastViewData.BlockOperationName;
			StereoTypeName = portCastViewData.StereoTypeName;
			BlockOperationId = portCastViewData.BlockOperationId;
			StereoTypeId = portCastViewData.StereoTypeId;
			BlockId = portCastViewData.BlockId;
        }
		/// <summary>
		/// Writes back only BlockOperationName and BlockOperationId; the stereotype name,
		/// stereotype id and block id flow only from view data into this view model.
		/// </summary>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var portCastViewData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortBlockOperationRshipViewData)viewData;
			portCastViewData.BlockOperationName = BlockOperationName;
			portCastViewData.BlockOperationId = BlockOperationId;
		}
		/// <summary>
		/// Yields non-null ids in order: own EntityId, block operation, stereotype, block. With
		/// only BlockOperationId and BlockId set it yields those two, in that order.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if(EntityId != null) 
			{
				yield return EntityId;
			}
			if(BlockOperationId != null)
			{
				yield return BlockOperationId;
			}
			if(StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if(BlockId != null)
			{
				yield return BlockId;
			}
		}
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetDevianceCommandContextEntityIds()
		{
			// No null check, so the sequence always holds exactly one element, which is null when
			// no block operation id is set.
			yield return BlockOperationId;
		}
		#endregion Methods
		#region Properties
		/// <summary>
		 /// The blockOperationName of the PortBlockOperationRship.
		 /// </summary>
		public string BlockOperationName
		{
			get
			{
				return _blockOperationName;
			}
			set
			{
				if(_blockOperationName != value)
				{
					var oldValue = _blockOperationName;
					_blockOperationName = value;
					Validate();
					FirePropertyChanged("BlockOperationName");
				}
			}
		}
		/// <summary>
		 /// The stereoTypeName of the PortBlockOperationRship.
	     /// This property is settable only internally.
		 /// </summary>
        public string StereoTypeName 
        {
            get
			{
				return _stereoTypeName;
			}
            internal set
			{
				if(_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
        }
		/// <summary>
		 /// The blockOperationId of the PortBlockOperationRship.
		 /// </summary>
		public Ixtevo.RiaFramework.RiaViewData.EntityId BlockOperationId
		{
			get
			{
				return _blockOperationId;
			}
			// Always stores the id and runs Validate, but notifies only if it changed apart from
			// its version: null to null stays silent, null to an id fires.
			set
			{
				var oldValue = _blockOperationId;
				_blockOperationId = value;
				Validate();
				if((oldValue == null && _blockOperationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_blockOperationId)))
				{
					FirePropertyChanged("BlockOperationId");
				}
			}
		}
		/// <summary>
		 /// The stereoTypeId of the PortBlockOperationRship.
	     /// This property is settable only internally.
		 /// </summary>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId 
        {
            get
			{
				return _stereoTypeId;
			}
            // Internal and without Validate; notifies under the same version-ignoring rule as
            // BlockOperationId.
            internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
        }
		/// <summary>
		 /// The blockId of the PortBlockOperationRship.
	     /// This property is settable only internally.
		 /// </summary>
        public Ixtevo.RiaFramework.RiaViewData.EntityId BlockId 
        {
            get
			{
				return _blockId;
			}
            // Same as StereoTypeId: internal, no Validate, notification only when the block id
            // changes apart from its version.
            internal set
			{
				var oldValue = _blockId;
				_blockId = value;
				if((oldValue == null && _blockId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_blockId)))
				{
					FirePropertyChanged("BlockId");
				}
			}
        }
		#endregion Properties
    }
}
