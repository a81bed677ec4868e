using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;


/// <summary>
/// Semantic side of an action node: name, note, stereotype, query flag and links to a called
/// activity and a refining diagram.
/// </summary>
[ViewModel(typeof(ActivityActionNodeSemanticViewData))]
public class ActivityActionNodeSemanticViewModel : ValidatingViewModel
{
	private String     _note;
	private String     _name;
	private String     _stereoTypeName;
	private EntityId   _stereoTypeId;
	private Boolean    _isQueryOnly;
	private EntityId   _calledModelActivityId;
	private EntityId   _refiningActivityDiagramId;
	private Boolean    _hasDerivedBlocks;
	/// <summary>
	/// Constructor.
	/// </summary>
	public ActivityActionNodeSemanticViewModel()
	{
	}
	/// <summary>
	/// Gets or sets the note value.
	/// </summary>
	public String Note
	{
		get { return this._note; }
		set
		{
			// String comparison is by value, so assigning an equal string raises no notification.
			if (_note != value)
			{
				String oldValue = this._note;
				this._note = value;
				this.Validate();
				this.FirePropertyChanged(nameof(Note));
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the activity element name.
	/// </summary>

	public String Name
	{
		get { return this._name; }
		set
		{
			if (_name != value)
			{
				String oldValue = this._name;
				this._name = value;
				this.Validate();
				this.FirePropertyChanged(nameof(Name));
			}
		}
	}
    
    /// <summary>
    /// Gets and sets the StereoType name of the diagram item.
    /// </summary>
    public string StereoTypeName
    {
        get { return _stereoTypeName; }
        // Changes here raise a notification but skip validation, unlike Name and Note.
        internal set
        {
            if (_stereoTypeName != value)
            {
                _stereoTypeName = value;
                this.FirePropertyChanged(nameof(StereoTypeName));
            }
        }
    }
	/// <summary>
    /// Gets and sets the StereoType of the Node.
    /// </summary>
    public EntityId StereoTypeId
    {
        get { return _stereoTypeId; }
        // Entity ids compare ignoring version, so a new version of the same stereotype raises no
        // notification, yet the field still takes the new instance.
        internal set
        {
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;
            if ((oldValue == null && _stereoTypeId != null) || 
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
            {
                this.FirePropertyChanged(nameof(StereoTypeId));
            }
        }
    }
    /// <summary>
    /// Validates the information contained in the view model.
    /// </summary>
    protected override void Validate()
    {
        // Every property validator runs on each change, so the full set of validation errors is
        // rebuilt whatever property was set.
        this.ValidateNote();
		this.ValidateName();
		this.ValidateStereoTypeName();
		this.ValidateStereoTypeId();
		this.ValidateIsQueryOnly();
		this.ValidateCalledModelActivityId();
		this.ValidateRefiningActivityDiagramId();
		this.ValidateHasDerivedBlocks();
    }

    /// <summary>
    /// Validates the current value of the Note property, setting a validation error if necessary.
    /// </summary>
    private void ValidateNote()
    {
        String error = null;

        this.SetValidationError("Note", error);
    }

    /// <summary>
    /// Validates the current value of the ActivityElementName property, setting a validation error if necessary.
    /// </summary>
    private void ValidateActivityElementName()
    {
        String error = null;

        this.SetValidationError("ActivityElementName", error);
    }
    /// <summary>
    /// Validates the current value of the  StereoTypeName property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateStereoTypeName()
    {
        String error = null;

        this.SetValidationError(nameof(StereoTypeName), error);
    }

    /// <summary>
    /// Validates the current value of the  StereoTypeId property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateStereoTypeId()
    {
        String error = null;
        
        this.SetValidationError(nameof(StereoTypeId), error);
    }
    
    /// <summary>
    /// Copies the state of the supplied view data instance into this instance of the view model.
    /// </summary>
    /// <param name="viewData"> The view data instance to copy from. </param>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var data              = (ActivityActionNodeSemanticViewData)viewData;

        // Each assignment goes through its setter, so one copy raises validation and a
        // notification for every property that changed.
        Name                  = data.Name;
		StereoTypeId          = data.StereoTypeId;
		StereoTypeName = data.StereoTypeName;
        Note                    = data.Note;
		IsQueryOnly          = data.IsQueryOnly;
		CalledModelActivityId          = data.CalledModelActivityId;
		RefiningActivityDiagramId          = data.RefiningActivityDiagramId;
		HasDerivedBlocks          = data.HasDerivedBlocks;
    }

   /// <summary>
    /// Copies the state of this instance of the view model into the supplied view data
    /// instance.
    /// </summary>
    /// <param name="viewData"> The view data instance to copy to. </param>
    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (ActivityActionNodeSemanticViewData)viewData;

        // Only Name, Note, CalledModelActivityId and IsQueryOnly are written back; stereotype,
        // refining diagram and HasDerivedBlocks flow only from view data into the view model.
        data.Name                  = this.Name;
		data.Note                    = this.Note;
		data.CalledModelActivityId          = this.CalledModelActivityId;
		data.IsQueryOnly          = this.IsQueryOnly;
    }
    
    /// <summary>
    /// The semantic element observes itself plus every linked entity that is set, so a change to a
    /// stereotype, called activity or refining diagram reaches this view model.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
        if (this.StereoTypeId != null)
        {
            yield return this.StereoTypeId;
        }
        if (this.CalledModelActivityId != null)
        {
            yield return this.CalledModelActivityId;
        }
        if (this.RefiningActivityDiagramId != null)
        {
            yield return this.RefiningActivityDiagramId;
        }       
    }
    /// <summary>
    /// Validates the current value of the Name property, setting a validation error if necessary.
    /// </summary>
    private void ValidateName()
    {
        String error = null;

        this.SetValidationError(nameof(Name), error);
    }
    
    /// <summary>
    /// Set stereotype id for Activity element
    /// </summary>
    /// <param name="id"></param>
    /// <param name="value"></param>
    public void SetStereoType(EntityId id, string value)
    {
        // The id is set before the name, so a listener on StereoTypeId may still see the previous
        // name.
        StereoTypeId   = id;
        StereoTypeName = value;
    }
    
    /// <summary>
    /// Validates the current value of the  IsQueryOnly property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateIsQueryOnly()
    {
        String error = null;
        
        this.SetValidationError(nameof(IsQueryOnly), error);
    }
    
    /// <summary>
    /// Gets and sets the  IsQueryOnly of the Is query only
    /// </summary>
    public Boolean IsQueryOnly
    {
        get { return _isQueryOnly; }
        set
        {
            if (_isQueryOnly != value)
            {
                Boolean oldValue = _isQueryOnly;
                _isQueryOnly = value;
                this.Validate();
                this.FirePropertyChanged(nameof(IsQueryOnly));
            }
        }
    }
    /// <summary>
    /// Gets and sets the  CalledModelActivityId of called model activity
    /// </summary>
    public EntityId CalledModelActivityId
    {
        get { return _calledModelActivityId; }
        set
        {
            EntityId oldValue = _calledModelActivityId;
            _calledModelActivityId = value;
            // Validation runs on every assignment, even when the id is unchanged, while the
            // notification fires only when the id differs ignoring version.
            this.Validate();
            if ((oldValue == null && _calledModelActivityId != null) || 
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_calledModelActivityId)))
            {
                this.FirePropertyChanged(nameof(CalledModelActivityId));
            }
        }
    }
    /// <summary>
    /// Gets and sets the  RefiningActivityDiagramId of refining model activity
    /// </summary>
    public EntityId RefiningActivityDiagramId
    {
        get { return _refiningActivityDiagramId; }
        set
        {
            EntityId oldValue = _refiningActivityDiagramId;
            _refiningActivityDiagramId = value;
            // Validation runs on every assignment, while the notification fires only when the id
            // differs ignoring version; null over null raises none.
            this.Validate();
            if ((oldValue == null && _refiningActivityDiagramId != null) || 
                (oldValue != null && !oldValue.EqualsIgnoreVersion(_refiningActivityDiagramId)))
            {
                this.FirePropertyChanged(nameof(RefiningActivityDiagramId));
            }
            
        }
    }

    /// <summary>
    /// Validates the current value of the  CalledModelActivityId property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateCalledModelActivityId()
    {
        String error = null;

        this.SetValidationError(nameof(CalledModelActivityId), error);
    }

    /// <summary>
    /// Validates the current value of the  RefiningActivityDiagramId property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateRefiningActivityDiagramId()
    {
        String error = null;

        this.SetValidationError(nameof(RefiningActivityDiagramId), error);
    }

    /// <summary>
    /// Gets and sets the  HasDerivedBlocks of Action Node 
    /// </summary>
    public Boolean HasDerivedBlocks
    {
        get { return _hasDerivedBlocks; }
        set
        {
            if (_hasDerivedBlocks != value)
            {
                Boolean oldValue = _hasDerivedBlocks;
                _hasDerivedBlocks = value;
                this.Validate();
                this.FirePropertyChanged(nameof(HasDerivedBlocks));
            }
        }
    }
    
    /// <summary>
    /// Validates the current value of the  HasDerivedBlocks property. Sets the appropriate
    /// validation error if needed.
    /// </summary>
    private void ValidateHasDerivedBlocks()
    {
        String error = null;
        
        this.SetValidationError(nameof(HasDerivedBlocks), error);
    }
    
}
