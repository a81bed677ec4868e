/*
 * Holds the state of an item-flow link between a source port and a target port, and derives two
 * flags that say whether flow from source to target or from target to source fits the ports'
 * in/out and conjugation settings. Data arrives from an ItemFlowLinkSemanticViewData through
 * CopyFromViewData, which runs every value through the property setters. Only the name, the
 * invalid and query-only flags and the element and stereotype ids are written back by
 * CopyToViewData. Each setter raises PropertyChanged only on a real change, and a handler
 * registered in the constructor reacts to port-related notifications by recomputing both direction
 * flags. GetObservedEntityIds yields the non-null ids this link refers to.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
/// <summary>
/// The attribute pairs this view model with ItemFlowLinkSemanticViewData, which is the type
/// CopyFromViewData and CopyToViewData cast their argument to.
/// </summary>
[ViewModel(typeof(ItemFlowLinkSemanticViewData))]
   public class ItemFlowLinkSemanticViewModel : ValidatingViewModel
   {
   	/// <summary>
   	/// Backing fields for the properties below; each is written only through its property so that
   	/// change notifications and validation run.
   	/// </summary>
   	private bool _isInvalid;
   	private bool _sourcePortIn;
   	private bool _sourcePortOut;
   	private bool _sourcePortIsConjugated;
   	private bool _targetPortIn;
   	private bool _targetPortOut;
   	private bool _targetPortIsConjugated;
   	private string _name;
   	private string _stereoTypeName;
   	private EntityId _sourcePortId;
   	private EntityId _targetPortId;
   	private EntityId _clientElementId;
   	private EntityId _serverElementId;
   	private EntityId _stereoTypeId;
   	private bool _isQueryOnly;

   	/// <summary>
   	/// Setting a different value re-runs the whole Validate pass before notifying; setting the same
   	/// value does nothing.
   	/// </summary>
   	public bool IsInvalid
   	{
   	    get { return _isInvalid; } 
   	    set 
   	    {
   	        if (_isInvalid != value)
   	        {
   	            _isInvalid = value;
   	            Validate();
   	            FirePropertyChanged("IsInvalid");
   	        }
   	    }
   	}
   	
   	/// <summary>
   	/// The six port flags have internal setters and are filled from view data; a change
   	/// notification from any of them triggers CheckIfFlowDirectionIsValid through the constructor's
   	/// handler.
   	/// </summary>
   	public bool SourcePortIn
   	{
   	    get { return _sourcePortIn; } 
   	    internal set 
   	    {
   	        if (_sourcePortIn != value)
   	        {
   	            _sourcePortIn = value;
   	            FirePropertyChanged("SourcePortIn");
   	        }
   	    }
   	}
   	
   	public bool SourcePortOut
   	{
   	    get { return _sourcePortOut; } 
   	    internal set 
   	    {
   	        if (_sourcePortOut != value)
   	        {
   	            _sourcePortOut = value;
   	            FirePropertyChanged("SourcePortOut");
   	        }
   	    }
   	}

    public bool SourcePortIsConjugated
   	{
   	    get { return _sourcePortIsConjugated; } 
   	    internal set 
   	    {
   	        if (_sourcePortIsConjugated != value)
   	        {
   	            _sourcePortIsConjugated = value;
   	            FirePropertyChanged("SourcePortIsConjugated");
   	        }
   	    }
   	}

   	public bool TargetPortIn
   	{
   	    get { return _targetPortIn; } 
   	    internal set 
   	    {
   	        if (_targetPortIn != value)
   	        {
   	            _targetPortIn = value;
   	            FirePropertyChanged("TargetPortIn");
   	        }
   	    }
   	}
   	
   	public bool TargetPortOut
   	{
   	    get { return _targetPortOut; } 
   	    internal set 
   	    {
   	        if (_targetPortOut != value)
   	        {
   	            _targetPortOut = value;
   	            FirePropertyChanged("TargetPortOut");
   	        }
   	    }
   	}
   	
   	public bool TargetPortIsConjugated
   	{
   	    get { return _targetPortIsConjugated; } 
   	    internal set 
   	    {
   	        if (_targetPortIsConjugated != value)
   	        {
   	            _targetPortIsConjugated = value;
   	            FirePropertyChanged("TargetPortIsConjugated");
   	        }
   	    }
   	}
   	
   	/// <summary>
   	/// Compared with string equality, so assigning an equal string raises no notification and skips
   	/// validation.
   	/// </summary>
   	public string Name
   	{
   	    get { return _name; } 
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
   	
   	/// <summary>
   	/// The new id is stored before the comparison, and the notification fires only when the id
   	/// changed while ignoring version. Example: null to an id fires; an id to the same id with a
   	/// newer version does not.
   	/// </summary>
   	public EntityId SourcePortId
   	{
   	    get { return _sourcePortId; } 
   	    internal set 
   	    {
   	        EntityId oldValue = _sourcePortId;
   	        _sourcePortId = value;
   	        if (oldValue == null && _sourcePortId != null || 
   	            oldValue != null && !oldValue.EqualsIgnoreVersion(_sourcePortId))
   	        {
   	            FirePropertyChanged("SourcePortId");
   	        }
   	    }
   	}
   	
   	public EntityId TargetPortId
   	{
   	    get { return _targetPortId; } 
   	    internal set 
   	    {
   	        EntityId oldValue = _targetPortId;
   	        _targetPortId = value;
   	        if (oldValue == null && _targetPortId != null || 
   	            oldValue != null && !oldValue.EqualsIgnoreVersion(_targetPortId))
   	        {
   	            FirePropertyChanged("TargetPortId");
   	        }
   	    }
   	}
   	
   	/// <summary>
   	/// Unlike the boolean properties, Validate runs on every assignment here, even when the id is
   	/// unchanged; only the notification depends on the version-insensitive comparison.
   	/// </summary>
   	public EntityId ClientElementId
   	{
   	    get { return _clientElementId; } 
   	    set 
   	    {
   	        EntityId oldValue = _clientElementId;
   	        _clientElementId = value;
   	        Validate();
   	        if (oldValue == null && _clientElementId != null || 
   	            oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId))
   	        {
   	            FirePropertyChanged("ClientElementId");
   	        }
   	    }
   	}
   	
   	public EntityId ServerElementId
   	{
   	    get { return _serverElementId; } 
   	    set 
   	    {
   	        EntityId oldValue = _serverElementId;
   	        _serverElementId = value;
   	        Validate();
   	        if (oldValue == null && _serverElementId != null || 
   	            oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId))
   	        {
   	            FirePropertyChanged("ServerElementId");
   	        }
   	    }
   	}
   	
   	public EntityId StereoTypeId
   	{
   	    get { return _stereoTypeId; } 
   	    set 
   	    {
   	        EntityId oldValue = _stereoTypeId;
   	        _stereoTypeId = value;
   	        Validate();
   	        if (oldValue == null && _stereoTypeId != null || 
   	            oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
   	        {
   	            FirePropertyChanged("StereoTypeId");
   	        }
   	    }
   	}
   	
   	/// <summary>
   	/// A changed value re-runs Validate before the notification, as with IsInvalid and Name.
   	/// </summary>
   	public bool IsQueryOnly
   	{
   	    get { return _isQueryOnly; } 
   	    set 
   	    {
   	        if (_isQueryOnly != value)
   	        {
   	            _isQueryOnly = value;
   	            Validate();
   	            FirePropertyChanged("IsQueryOnly");
   	        }
   	    }
   	}
   	
   	/// <summary>
   	/// Subscribes the view model to its own PropertyChanged so the direction flags follow the port
   	/// ids and port flags without each setter calling the check itself.
   	/// </summary>
   	public ItemFlowLinkSemanticViewModel()
	{
			// Only port ids and port flags are listed; the two direction properties also raise
			// PropertyChanged, but they are not in this switch, so updating them does not start
			// the check again.
			PropertyChanged += (sender, e) =>
   			{
   				// update flow direction
   				switch (e.PropertyName)
   				{
		   	        case "SourcePortId":
		   	        case "SourcePortIn":
		   	        case "TargetPortId":
		   	        case "TargetPortIn":
		   	        case "SourcePortOut":
		   	        case "TargetPortOut":
		   	        case "SourcePortIsConjugated":
		   	        case "TargetPortIsConjugated":
		   	            CheckIfFlowDirectionIsValid();
		   	            break;
   				}
   			};
   	}
   	
   	/// <summary>
   	/// Runs one check per property plus the two derived direction flags, each passing its result to
   	/// SetValidationError under the property's name.
   	/// </summary>
   	protected override void Validate()
   	{
   		ValidateIsInvalid();
		ValidateSourcePortIn();
		ValidateSourcePortOut();
		ValidateSourcePortIsConjugated();
		ValidateTargetPortIn();
		ValidateTargetPortOut();
		ValidateTargetPortIsConjugated();
		ValidateName();
		ValidateStereoTypeName();
		ValidateSourcePortId();
		ValidateTargetPortId();
		ValidateClientElementId();
		ValidateServerElementId();
		ValidateStereoTypeId();
		ValidateIsQueryOnly();
		ValidateIsFlowDirectionTargetToSourceValid();
		ValidateIsFlowDirectionSourceToTargetValid();
	}
	
	/// <summary>
	/// Each of these checks builds no error and passes null for its property name.
	/// </summary>
	private void ValidateIsInvalid()
   	{
   		string error = null;
   		SetValidationError("IsInvalid", error);
   	}
	
	private void ValidateSourcePortIn()
   	{	
   		string error = null;
   		SetValidationError("SourcePortIn", error);
   	}
	
	private void ValidateSourcePortOut()
   	{	
   		string error = null;
   		SetValidationError("SourcePortOut", error);
   	}
	
	private void ValidateSourcePortIsConjugated()
   	{	
   		string error = null;
   		SetValidationError("SourcePortIsConjugated", error);
   	}
	
	private void ValidateTargetPortIn()
   	{	
   		string error = null;
   		SetValidationError("TargetPortIn", error);
   	}
	
	private void ValidateTargetPortOut()
   	{	
   		string error = null;
   		SetValidationError("TargetPortOut", error);
   	}
	
	private void ValidateTargetPortIsConjugated()
   	{	
   		string error = null;
   		SetValidationError("TargetPortIsConjugated", error);
   	}

	private void ValidateName()
   	{	
   		string error = null;
   		SetValidationError("Name", error);
   	}
	
	private void ValidateStereoTypeName()
   	{	
   		string error = null;
   		SetValidationError("StereoTypeName", error);
   	}
	
	private void ValidateSourcePortId()
   	{	
   		string error = null;
   		SetValidationError("SourcePortId", error);
   	}
	
	private void ValidateTargetPortId()
   	{	
   		string error = null;
   		SetValidationError("TargetPortId", error);
   	}
	
	private void ValidateClientElementId()
   	{	
   		string error = null;
   		SetValidationError("ClientElementId", error);
   	}
	
	private void ValidateServerElementId()
   	{	
   		string error = null;
   		SetValidationError("ServerElementId", error);
   	}
	
	private void ValidateStereoTypeId()
   	{	
   		string error = null;
   		SetValidationError("StereoTypeId", error);
   	}
	
	private void ValidateIsQueryOnly()
   	{	
   		string error = null;
   		SetValidationError("IsQueryOnly", error);
   	}
	
	/// <summary>
	/// The cast throws InvalidCastException if the argument is not an ItemFlowLinkSemanticViewData.
	/// </summary>
	protected override void CopyFromViewData(ViewData viewData)
   	{
    	ItemFlowLinkSemanticViewData Viewdata = (ItemFlowLinkSemanticViewData)viewData;
    	// Assigning through the setters fires notifications, so each changed port id or port flag
    	// recomputes the direction flags as it arrives, possibly from half-copied port state.
    	IsInvalid = Viewdata.IsInvalid;
		SourcePortIn = Viewdata.SourcePortIn;
		SourcePortOut = Viewdata.SourcePortOut;
		SourcePortIsConjugated = Viewdata.SourcePortIsConjugated;
		TargetPortIn = Viewdata.TargetPortIn;
		TargetPortOut = Viewdata.TargetPortOut;
		TargetPortIsConjugated = Viewdata.TargetPortIsConjugated;
		Name = Viewdata.Name;
		StereoTypeName = Viewdata.StereoTypeName;
		SourcePortId = Viewdata.SourcePortId;
		TargetPortId = Viewdata.TargetPortId;
		ClientElementId = Viewdata.ClientElementId;
		ServerElementId = Viewdata.ServerElementId;
		StereoTypeId = Viewdata.StereoTypeId;
		IsQueryOnly = Viewdata.IsQueryOnly;
		
		// Runs the check once more after all fields are set, so the flags reflect the complete
		// port state even when no port value changed and the handler never fired.
		CheckIfFlowDirectionIsValid();
   	}
   	
	/// <summary>
	/// Writes back only the publicly settable values; port flags, port ids and StereoTypeName are
	/// not copied to the view data.
	/// </summary>
	protected override void CopyToViewData(ViewData viewData)
   	{
    	ItemFlowLinkSemanticViewData Viewdata = (ItemFlowLinkSemanticViewData)viewData;
    	Viewdata.IsInvalid = IsInvalid;
		Viewdata.Name = Name;
		Viewdata.ClientElementId = ClientElementId;
		Viewdata.ServerElementId = ServerElementId;
		Viewdata.StereoTypeId = StereoTypeId;
		Viewdata.IsQueryOnly = IsQueryOnly;
   	}
	
	/// <summary>
	/// Yields lazily, in this order, only the ids that are not null: the link's own EntityId, both
	/// port ids, both element ids and the stereotype id.
	/// </summary>
	protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (EntityId != null)
			yield return EntityId;
			
		if (SourcePortId != null)
			yield return SourcePortId;
			
		if (TargetPortId != null)
			yield return TargetPortId;
			
		if (ClientElementId != null)
			yield return ClientElementId;
			
		if (ServerElementId != null)
			yield return ServerElementId;
			
		if (StereoTypeId != null)
			yield return StereoTypeId;
	}
	
	/// <summary>
	/// Starts as true and is changed only by CheckIfFlowDirectionIsValid through the private
	/// setter.
	/// </summary>
	private bool _isFlowDirectionTargetToSourceValid = true;
	public bool IsFlowDirectionTargetToSourceValid
   	{
   	    get { return _isFlowDirectionTargetToSourceValid; } 
   	    private set 
   	    {
   	        if (_isFlowDirectionTargetToSourceValid != value)
   	        {
   	            _isFlowDirectionTargetToSourceValid = value;
   	            FirePropertyChanged("IsFlowDirectionTargetToSourceValid");
   	        }
   	    }
   	}
   	
   	private bool _isFlowDirectionSourceToTargetValid = true;
	public bool IsFlowDirectionSourceToTargetValid
   	{
   	    get { return _isFlowDirectionSourceToTargetValid; } 
   	    private set 
   	    {
   	        if (_isFlowDirectionSourceToTargetValid != value)
   	        {
   	            _isFlowDirectionSourceToTargetValid = value;
   	            FirePropertyChanged("IsFlowDirectionSourceToTargetValid");
   	        }
   	    }
   	}

	/// <summary>
	/// Recomputes both direction flags. A source port counts as a source when it is Out and
	/// unconjugated or In and conjugated; a target port counts as a sink when it is In and
	/// unconjugated or Out and conjugated. The reverse direction swaps the roles. With only one
	/// port set, that port alone decides; with both set, both must agree.
	/// </summary>
	private void CheckIfFlowDirectionIsValid()
	{
		// no validation if there is nothing connected
        // see DVM20042978
        if (SourcePortId == null && TargetPortId == null)
        {
            // With no ports connected, source-to-target is reported valid and target-to-source
            // invalid.
            IsFlowDirectionSourceToTargetValid = true;
            IsFlowDirectionTargetToSourceValid = false;
            return;
        }

		// check first input/out check for source to target direction
		if (SourcePortId != null)
		{
			// Example: SourcePortIn true and SourcePortIsConjugated true counts as an output, so
			// this passes.
			if((SourcePortOut && !SourcePortIsConjugated) || (SourcePortIn && SourcePortIsConjugated))
			{
				IsFlowDirectionSourceToTargetValid = true;
			}
			else
			{
				IsFlowDirectionSourceToTargetValid = false;
			}
		}
		
		// When both ports are set, this result overwrites the source result and is then replaced
		// by the combined check below, so the property may raise several notifications in one run.
		if (TargetPortId != null)
		{
			if((TargetPortIn && !TargetPortIsConjugated) || (TargetPortOut && TargetPortIsConjugated))
			{
				IsFlowDirectionSourceToTargetValid = true;
			}
			else
			{
				IsFlowDirectionSourceToTargetValid = false;
			}
		}
		
		// combined check in case that the ports are connected
		// in source to target direction
		if (SourcePortId != null && TargetPortId != null)
		{
			// Source-to-target is valid only when the target acts as input and the source acts as
			// output.
			if((TargetPortIn && !TargetPortIsConjugated) || (TargetPortOut && TargetPortIsConjugated))
			{
				if((SourcePortOut && !SourcePortIsConjugated) || (SourcePortIn && SourcePortIsConjugated))
				{
					IsFlowDirectionSourceToTargetValid = true;
				}
				else
				{
					IsFlowDirectionSourceToTargetValid = false;
				}
			}
			else
			{
				IsFlowDirectionSourceToTargetValid = false;
			}
		}

		// check now input/out check for target to source direction
		if (SourcePortId != null)
		{
			// For target-to-source the source must act as input: In and unconjugated, or Out and
			// conjugated.
			if((SourcePortIn && !SourcePortIsConjugated) || (SourcePortOut && SourcePortIsConjugated))
			{
				IsFlowDirectionTargetToSourceValid = true;
			}
			else
			{
				IsFlowDirectionTargetToSourceValid = false;
			}
		}
		
		if (TargetPortId != null)
		{
			if((TargetPortOut && !TargetPortIsConjugated) || (TargetPortIn && TargetPortIsConjugated))
			{
				IsFlowDirectionTargetToSourceValid = true;
			}
			else
			{
				IsFlowDirectionTargetToSourceValid = false;
			}
		}
		
		// combined check in case that the ports are connected
		// in target to source direction
		if (SourcePortId != null && TargetPortId != null)
		{
			// Example: a source that is In and unconjugated with a target that is Out and
			// unconjugated gives true here, and the source-to-target checks give false.
			if((SourcePortIn && !SourcePortIsConjugated) || (SourcePortOut && SourcePortIsConjugated))
			{
				if((TargetPortOut && !TargetPortIsConjugated) || (TargetPortIn && TargetPortIsConjugated))
				{
					IsFlowDirectionTargetToSourceValid = true;
				}
				else
				{
					IsFlowDirectionTargetToSourceValid = false;
				}
			}
			else
			{
				IsFlowDirectionTargetToSourceValid = false;
			}
		}
		
		
		// Sic! Only for backward compatibility with old data
		if (IsFlowDirectionSourceToTargetValid && IsFlowDirectionTargetToSourceValid)
		{
			// If both directions came out valid, for example when both ports are In and Out and
			// unconjugated, both flags are cleared to false.
			IsFlowDirectionTargetToSourceValid = false;
			IsFlowDirectionSourceToTargetValid = false;
		}
	
	}
	
	/// <summary>
	/// Passes a null error for the direction flag under its property name, like the per-property
	/// checks above.
	/// </summary>
	private void ValidateIsFlowDirectionTargetToSourceValid()
   	{	
   		string error = null;
   		SetValidationError("IsFlowDirectionTargetToSourceValid", error);
   	}
   	
   	private void ValidateIsFlowDirectionSourceToTargetValid()
   	{	
   		string error = null;
   		SetValidationError("IsFlowDirectionSourceToTargetValid", error);
   	}
    }
}
