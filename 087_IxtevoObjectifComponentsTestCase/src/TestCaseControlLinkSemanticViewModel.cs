/*
 * Holds the editable data of a test case control link: a name, a stereotype name and id, several
 * linked entity ids (parent successor, successor, predecessor, client element, server element) and
 * a query-only flag. It mirrors these to and from a TestCaseControlLinkSemanticViewData.
 * CopyFromViewData pushes each view data value through the property setters. Every setter except
 * StereoTypeName's reruns the whole Validate pass before raising its change notification, so
 * listeners read validation state that matches the new value. GetObservedEntityIds lists the
 * entity's own id and each linked id that is set, so changes to those entities can be tracked.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
/// <summary>
/// Custom ViewModel for TestCaseControlLink.
/// </summary>
[ViewModel(typeof(TestCaseControlLinkSemanticViewData))]
public class TestCaseControlLinkSemanticViewModel : ValidatingViewModel
{    
    #region Member fields
     
    /// <summary>
    /// The EntityId fields start null, so GetObservedEntityIds leaves them out until view data or a
    /// caller assigns them.
    /// </summary>
    private string _name;
    private string _stereoTypeName;
    private EntityId _parentSuccessorTestCaseId;
    private EntityId _successorTestCaseId;
    private EntityId _clientElementId;
    private EntityId _serverElementId;
    private EntityId _stereoTypeId;
    private bool _isQueryOnly;
    private EntityId _predecessorTestCaseId;

    #endregion

    #region Public attributes

    /// <summary>
    /// An equal string is ignored. A different one is stored, Validate rechecks every property, and
    /// only then is the change announced, so handlers see errors computed for the new value.
    /// </summary>
    public string Name 
    { 
        get { return _name; } 
        set
        {
            if (_name != value)
            {
                var _oldvalue = _name; 
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }                      
    }              
    
    /// <summary>
    /// The internal setter skips Validate. CopyFromViewData fills it, but CopyToViewData never
    /// writes it, so the value only flows in from view data.
    /// </summary>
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
    /// The value is stored and validated on every assignment, even an equal one, but the
    /// notification depends on EqualsIgnoreVersion. Going from null to an id fires it. A new id
    /// that EqualsIgnoreVersion matches to the old one replaces the field without any notification.
    /// </summary>
    public EntityId ParentSuccessorTestCaseId 
    { 
        get { return _parentSuccessorTestCaseId; } 
        set 
        {
            var _oldvalue = _parentSuccessorTestCaseId; 
            _parentSuccessorTestCaseId = value;
            Validate();
            if (_oldvalue==null && _parentSuccessorTestCaseId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_parentSuccessorTestCaseId))
            {
                FirePropertyChanged("ParentSuccessorTestCaseId");
            }
        }
    }
      
    /// <summary>
    /// Follows the same always-store, always-validate, notify-on-version-insensitive-change steps
    /// as ParentSuccessorTestCaseId.
    /// </summary>
    public EntityId SuccessorTestCaseId 
    { 
        get { return _successorTestCaseId; } 
        set 
        {
            var _oldvalue = _successorTestCaseId; 
            _successorTestCaseId = value;
            Validate();
            if (_oldvalue==null && _successorTestCaseId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_successorTestCaseId))
            {
                FirePropertyChanged("SuccessorTestCaseId");
            }
        }
    }
      
    public EntityId ClientElementId 
    { 
        get { return _clientElementId; } 
        set 
        {
            var _oldvalue = _clientElementId; 
            _clientElementId = value;
            Validate();
            if (_oldvalue==null && _clientElementId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_clientElementId))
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
            var _oldvalue = _serverElementId; 
            _serverElementId = value;
            Validate();
            if (_oldvalue==null && _serverElementId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_serverElementId))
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
            var _oldvalue = _stereoTypeId; 
            _stereoTypeId = value;
            Validate();
            if (_oldvalue==null && _stereoTypeId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_stereoTypeId))
            {
                FirePropertyChanged("StereoTypeId");
            }
        }
    }
      
    /// <summary>
    /// Uses the same equality guard as Name: assigning the current flag does nothing.
    /// </summary>
    public bool IsQueryOnly 
    { 
        get { return _isQueryOnly; } 
        set
        {
            if (_isQueryOnly != value)
            {
                var _oldvalue = _isQueryOnly; 
                _isQueryOnly = value;
                Validate();
                FirePropertyChanged("IsQueryOnly");
            }
        }                      
    }              

    #endregion
    #region Constructors
    /// <summary>
    /// Fields keep their defaults (null ids and strings, IsQueryOnly false) until CopyFromViewData
    /// or the setters fill them.
    /// </summary>
    public TestCaseControlLinkSemanticViewModel()
    {
    }
    #endregion
    #region Validation

    /// <summary>
    /// Checks all properties of this view model, sets validation errors for properties having invalid values.    
    /// </summary>
    protected override void Validate()
    {
        // Runs all nine per-property checks in a fixed order. Every setter except StereoTypeName's
        // calls this, so changing one property re-records the error state of all nine.
        ValidateName();
        ValidateStereoTypeName();
        ValidateParentSuccessorTestCaseId();
        ValidateSuccessorTestCaseId();
        ValidateClientElementId();
        ValidateServerElementId();
        ValidateStereoTypeId();
        ValidateIsQueryOnly();
        ValidatePredecessorTestCaseId();
    }

    /// <summary>
    /// Each check passes an error string, here always null, to SetValidationError under the same
    /// property name that the setter raises.
    /// </summary>
    private void ValidateName()
    {
        string newValidationError = null;
        
        SetValidationError("Name", newValidationError);      
    }
    private void ValidateStereoTypeName()
    {
        string newValidationError = null;
        
        SetValidationError("StereoTypeName", newValidationError);      
    }
    private void ValidateParentSuccessorTestCaseId()
    {
        string newValidationError = null;
        
        SetValidationError("ParentSuccessorTestCaseId", newValidationError);      
    }
    private void ValidateSuccessorTestCaseId()
    {
        string newValidationError = null;
        
        SetValidationError("SuccessorTestCaseId", newValidationError);      
    }
    private void ValidateClientElementId()
    {
        string newValidationError = null;
        
        SetValidationError("ClientElementId", newValidationError);      
    }
    private void ValidateServerElementId()
    {
        string newValidationError = null;
        
        SetValidationError("ServerElementId", newValidationError);      
    }
    private void ValidateStereoTypeId()
    {
        string newValidationError = null;
        
        SetValidationError("StereoTypeId", newValidationError);      
    }
    private void ValidateIsQueryOnly()
    {
        string newValidationError = null;
        
        SetValidationError("IsQueryOnly", newValidationError);      
    }

    #endregion

    #region Tracking changes in ViewData

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other view data type, so callers must pass
        // the type named in the ViewModel attribute.
        var _vData = (TestCaseControlLinkSemanticViewData)viewData;
        // Each value goes through its setter. A full load therefore runs Validate up to eight
        // times and raises a notification for each property whose value actually changed.
        Name = _vData.Name;
        StereoTypeName = _vData.StereoTypeName;
        ParentSuccessorTestCaseId = _vData.ParentSuccessorTestCaseId;
        SuccessorTestCaseId = _vData.SuccessorTestCaseId;
        ClientElementId = _vData.ClientElementId;
        ServerElementId = _vData.ServerElementId;
        StereoTypeId = _vData.StereoTypeId;
        IsQueryOnly = _vData.IsQueryOnly;
        PredecessorTestCaseId = _vData.PredecessorTestCaseId;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        // Writes back every property except StereoTypeName, which comes only from view data.
        var _vData = (TestCaseControlLinkSemanticViewData)viewData;
        _vData.Name=Name;
        _vData.ParentSuccessorTestCaseId=ParentSuccessorTestCaseId;
        _vData.SuccessorTestCaseId=SuccessorTestCaseId;
        _vData.ClientElementId=ClientElementId;
        _vData.ServerElementId=ServerElementId;
        _vData.StereoTypeId=StereoTypeId;
        _vData.PredecessorTestCaseId=PredecessorTestCaseId;
        _vData.IsQueryOnly=IsQueryOnly;
        }

    /// <summary>
    /// Lazily yields the base EntityId when present, then each non-null linked id in a fixed order.
    /// Nulls are skipped and equal ids are not merged. For example, with only SuccessorTestCaseId
    /// and ClientElementId set, the sequence is EntityId, SuccessorTestCaseId, ClientElementId.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
            
        if (ParentSuccessorTestCaseId != null)
        {
            yield return ParentSuccessorTestCaseId;
        }
        if (SuccessorTestCaseId != null)
        {
            yield return SuccessorTestCaseId;
        }
        if (ClientElementId != null)
        {
            yield return ClientElementId;
        }
        if (ServerElementId != null)
        {
            yield return ServerElementId;
        }
        if (StereoTypeId != null)
        {
            yield return StereoTypeId;
        }
        if (PredecessorTestCaseId != null)
        {
            yield return PredecessorTestCaseId;
        }
    }

    #endregion Tracking changes in ViewData
    /// <summary>
    /// Declared after the tracking region, but it follows the same store, validate and
    /// version-insensitive notify steps as the other id properties. It takes part in Validate, both
    /// copy methods and GetObservedEntityIds.
    /// </summary>
    public EntityId PredecessorTestCaseId 
    { 
        get { return _predecessorTestCaseId; } 
        set 
        {
            var _oldvalue = _predecessorTestCaseId; 
            _predecessorTestCaseId = value;
            Validate();
            if (_oldvalue==null && _predecessorTestCaseId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_predecessorTestCaseId))
            {
                FirePropertyChanged("PredecessorTestCaseId");
            }
        }
    }
    /// <summary>
    /// Validate calls this check last.
    /// </summary>
    private void ValidatePredecessorTestCaseId()
    {
        string newValidationError = null;
        
        SetValidationError("PredecessorTestCaseId", newValidationError);      
    }

}
}
