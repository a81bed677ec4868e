using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// Describes an insert of one view model on the server, with the view-model type expected back,
  /// its depth and further subtrees to return.
  /// </summary>
  public class ViewModelInsertRequest
  {
    private readonly Type _resultViewModelType;
    private readonly ViewModel _contextViewModel;
    private readonly ViewModel _viewModelToInsert;
    private readonly string _ownerCollectionPropertyName;
    private readonly int _resultDepth;
    private readonly List<ViewModel> _additionalSubTreeRequests;

    public Type ResultViewModelType
    {
      get { return _resultViewModelType; }
    }

    /// <summary>
    /// Resulting viewDataType. Is based on the resultViewModelType.
    /// </summary>
    public Type ResultViewDataType
    {
      // Read from the attribute on every access, so the result type must carry a
      // ViewModelAttribute.
      get { return ViewModelAttribute.GetFromType(_resultViewModelType).ViewDataType; }
    }

    /// <summary>
    /// The parent view model of _viewModelToInsert. Its filters are sent along with the request.
    /// </summary>
    public ViewModel ContextViewModel
    {
      get { return _contextViewModel; }
    }

    /// <summary>
    /// The view model to insert on the server.
    /// </summary>
    public ViewModel ViewModelToInsert
    {
      get { return _viewModelToInsert; }
    }

    /// <summary>
    /// The name of the collection in the owning ViewModel that _viewModelToInsert belongs to.
    /// </summary>
    public string OwnerCollectionPropertyName
    {
      get { return _ownerCollectionPropertyName; }
    }

    public int ResultDepth
    {
      get { return _resultDepth; }
    }

    /// <summary>
    /// Starts empty; callers add view models to this list after construction, before reading
    /// InsertRequest.
    /// </summary>
    public List<ViewModel> AdditionalSubTreeRequests
    {
      get { return _additionalSubTreeRequests; }
    }

    public InsertRequest InsertRequest
    {
      get
      {
        // A root insert has no context view model and sends no filters; otherwise the context's
        // current filters go out as XML.
        List<string> contextViewModelTypeFilterAsXml = ContextViewModel == null ? new List<string>() : ContextViewModel.Filter.Select(f => f.ToXml()).ToList();
        List<Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest> subTreeRequests = RiaViewModelService.GetSubTreeRequests(AdditionalSubTreeRequests).ToList();

        // OwnerCollectionPropertyName is not part of the request sent to the server.
        return new InsertRequest(_viewModelToInsert.InternalGetViewData(), ResultViewDataType.FullName, subTreeRequests, _resultDepth, contextViewModelTypeFilterAsXml);
      }
    }

    /// <summary>
    /// Constructor for root ViewModelTypes (ResultViewModel has no owner set by the service - it's not cotnained in any collection)
    /// </summary>
    /// <param name="viewModelToInsert"></param>
    /// <param name="resultViewModelType"></param>
    /// <param name="resultDepth"></param>
    public ViewModelInsertRequest(ViewModel viewModelToInsert, Type resultViewModelType, int resultDepth = 0)
      : this(null, viewModelToInsert, resultViewModelType, null, resultDepth)
    {
    }

    /// <summary>
    /// Constructor for ViewModelTypes inside a collection - based on a context ViewModel. 
    /// </summary>
    /// <param name="contextViewModel"></param>
    /// <param name="viewModelToInsert"></param>
    /// <param name="resultViewModelType"></param>
    /// <param name="ownerCollectionPropertyName"></param>
    /// <param name="resultDepth"></param>
    public ViewModelInsertRequest(ViewModel contextViewModel, ViewModel viewModelToInsert, Type resultViewModelType, string ownerCollectionPropertyName, int resultDepth = 0)
    {
      if (viewModelToInsert == null)
      {
        throw new ArgumentNullException("viewModelToInsert");
      }
      if (resultViewModelType == null)
      {
        throw new ArgumentNullException("resultViewModelType");
      }
      if (resultDepth < 0)
      {
        throw new ArgumentException("ResultDepth must be >= 0.", "resultDepth");
      }

      _resultViewModelType = resultViewModelType;
      _contextViewModel = contextViewModel;
      _viewModelToInsert = viewModelToInsert;
      _ownerCollectionPropertyName = ownerCollectionPropertyName;
      _resultDepth = resultDepth;
      // Always a new, non-null list, so AdditionalSubTreeRequests can be appended to at once.
      _additionalSubTreeRequests = new List<ViewModel>();
    }
  }
}
