/*
 * Backs an editable value-type property row inside a block value-type node. Six values are loaded
 * from BlockValueTypeNodeBlockValueTypePropertyViewData, and only Name and StereoTypeId are
 * written back. Each public setter stores the value, re-runs the full Validate pass and then
 * raises PropertyChanged, so validation state is current before listeners react.
 * GetObservedEntityIds lists the row's own entity plus the referenced value type and stereotype
 * entities.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModelAttribute(typeof(BlockValueTypeNodeBlockValueTypePropertyViewData))]
  public class BlockValueTypeNodeBlockValueTypePropertyViewModel : ValidatingViewModel
  {

    #region Properties

    #region BlockValueTypeName...
    private string _blockValueTypeName;
    public string BlockValueTypeName
    {
      get
      {
        return _blockValueTypeName;
      }
      set
      {
        // Validate runs before the change event, so handlers that read validation errors see the
        // result for the new value. An equal string skips both steps.
        if (_blockValueTypeName != value)
        {
          string oldValue = _blockValueTypeName;
          _blockValueTypeName = value;
          Validate();
          
          FirePropertyChanged("BlockValueTypeName");
        }
      }
    }
    #endregion

    #region Name...
    private string _name;
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name != value)
        {
          string oldValue = _name;
          _name = value;
          Validate();
          
          FirePropertyChanged("Name");
        }
      }
    }
    #endregion

    #region BlockValueTypeId...
    private Ixtevo.RiaFramework.RiaViewData.EntityId _blockValueTypeId;
    public Ixtevo.RiaFramework.RiaViewData.EntityId BlockValueTypeId
    {
      get
      {
        return _blockValueTypeId;
      }
      set
      {
        // The id is stored and validated on every assignment, even when it is unchanged. Only the
        // notification is suppressed when the old and new ids name the same entity regardless of
        // version.
        var oldValue = _blockValueTypeId;
        _blockValueTypeId = value;
        Validate();
        
        if (oldValue == null && _blockValueTypeId != null ||
            oldValue != null && !oldValue.EqualsIgnoreVersion(_blockValueTypeId))
          FirePropertyChanged("BlockValueTypeId");
      }
    }
    #endregion

    #region StereoTypeName...
    private string _stereoTypeName;
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      // Unlike the other properties, this setter is internal and does not call Validate, so a
      // stereotype name change never re-runs validation.
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }
    #endregion

    #region StereoTypeId...
    private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
    /// <summary>
    /// The new modifier hides a StereoTypeId member of the same name in the base type. Code that
    /// holds this object through a base-type reference reads that base member instead of this
    /// field.
    /// </summary>
    public new Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      set
      {
        var oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        
        if (oldValue == null && _stereoTypeId != null ||
            oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
          FirePropertyChanged("StereoTypeId");
      }
    }
    #endregion

    #region StereoTypeHierarchy...
    private string _stereoTypeHierarchy;
    /// <summary>
    /// Stereo type name with hierarchy.
    /// </summary>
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
          string oldValue = _stereoTypeHierarchy;
          _stereoTypeHierarchy = value;
          Validate();
          
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }
    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor, needed by framework
    /// </summary>
    public BlockValueTypeNodeBlockValueTypePropertyViewModel()
    {
    }

    #endregion

    #region ViewModel members

    #region Validate...
    /// <summary>
    /// Validates this view model
    /// </summary>
    protected override void Validate()
    {
      // Each call runs all six validators. A single CopyFromViewData runs between two and five
      // passes: the two id setters validate on every assignment, and the three validating string
      // setters validate only on change.
      ValidateBlockValueTypeName();
      ValidateName();
      ValidateBlockValueTypeId();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateStereoTypeHierarchy();
    }

    /// <summary>
    /// Validate the BlockValueTypeName property
    /// </summary>
    private void ValidateBlockValueTypeName()
    {
      // validationError is never assigned, so the value passed for BlockValueTypeName is null on
      // every call.
      string validationError = null;
      
      
      SetValidationError("BlockValueTypeName",
                         validationError);
    }

    /// <summary>
    /// Validate the Name property
    /// </summary>
    private void ValidateName()
    {
      string validationError = null;
      
      
      SetValidationError("Name", validationError);
    }

    /// <summary>
    /// Validate the BlockValueTypeId property
    /// </summary>
    private void ValidateBlockValueTypeId()
    {
      string validationError = null;
      
      
      SetValidationError("BlockValueTypeId",
                         validationError);
    }

    /// <summary>
    /// Validate the StereoTypeName property
    /// </summary>
    private void ValidateStereoTypeName()
    {
      string validationError = null;
      
      
      SetValidationError("StereoTypeName",
                         validationError);
    }

    /// <summary>
    /// Validate the StereoTypeId property
    /// </summary>
    private void ValidateStereoTypeId()
    {
      string validationError = null;
      
      
      SetValidationError("StereoTypeId",
                         validationError);
    }

    /// <summary>
    /// Validate the StereoTypeHierarchy property
    /// </summary>
    private void ValidateStereoTypeHierarchy()
    {
      string validationError = null;
      
      
      SetValidationError("StereoTypeHierarchy",
                         validationError);
    }
    #endregion

    #region CopyFromViewData...
    /// <summary>
    /// Copies the data from the viewData.
    /// </summary>
    /// <param name="viewData">The view data the view model is based on.</param>
    protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    {
      // viewData must be the matching view data type; with any other type the as cast yields null
      // and the first read throws.
      BlockValueTypeNodeBlockValueTypePropertyViewData
			blockValueTypeNodeBlockValueTypePropertyViewData =
			viewData as BlockValueTypeNodeBlockValueTypePropertyViewData;
      
      // Name is assigned first and StereoTypeHierarchy last. Each assignment can raise its own
      // PropertyChanged, so listeners may see a partly loaded row in between.
      Name = blockValueTypeNodeBlockValueTypePropertyViewData.Name;
      BlockValueTypeName =
          blockValueTypeNodeBlockValueTypePropertyViewData.BlockValueTypeName;
      BlockValueTypeId =
          blockValueTypeNodeBlockValueTypePropertyViewData.BlockValueTypeId;
      StereoTypeName = blockValueTypeNodeBlockValueTypePropertyViewData.
      StereoTypeName;
      StereoTypeId = blockValueTypeNodeBlockValueTypePropertyViewData.
      StereoTypeId;
      StereoTypeHierarchy =
      blockValueTypeNodeBlockValueTypePropertyViewData.StereoTypeHierarchy;
    }
    #endregion

    #region CopyToViewData...
    /// <summary>
    /// Copies this view model to viewData.
    /// </summary>
    /// <param name="viewData">The view data to update.</param>
    protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    {
      BlockValueTypeNodeBlockValueTypePropertyViewData
      blockValueTypeNodeBlockValueTypePropertyViewData =
      viewData as BlockValueTypeNodeBlockValueTypePropertyViewData;

      // Only Name and StereoTypeId go back to the view data. BlockValueTypeName, BlockValueTypeId,
      // StereoTypeName and StereoTypeHierarchy flow only from the view data into this model.
      blockValueTypeNodeBlockValueTypePropertyViewData.Name = Name;
      blockValueTypeNodeBlockValueTypePropertyViewData.StereoTypeId =
      StereoTypeId;
    }
    #endregion

    #region GetObservedEntityIds...
    /// <summary>
    /// Gets the list of affected entity ids
    /// </summary>
    /// <returns>List of entity ids</returns>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId>
    GetObservedEntityIds()
    {
      // Each id is yielded only when non-null, so a row with no value type and no stereotype
      // yields just its EntityId, or nothing at all.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (BlockValueTypeId != null)
      {
        yield return BlockValueTypeId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    }
    #endregion

    #endregion
  }
}
