/*
 * Captures what is needed to request initial data for a view model: its type, the view data type
 * id, the owner view model and owner entity id, a non-negative depth and the filters. It can be
 * built from an existing view model or from a view model type. The InitRequest property turns it
 * into the service-interface request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
namespace Ixtevo.RiaFramework.RiaViewModel
{
  public class ViewModelInitRequest
  {
    private readonly Type _viewModelType;
    private readonly string _viewDataTypeId;
    private readonly ViewModel _ownerViewModel;
    private readonly EntityId _ownerEntityId;
    private readonly int _depth;
    private readonly IEnumerable<Filter> _filter;

    public Type ViewModelType
    {
      get { return _viewModelType; }
    }

    public string ViewDataTypeId
    {
      get { return _viewDataTypeId; }
    }

    public ViewModel OwnerViewModel
    {
      get { return _ownerViewModel; }
    }

    public EntityId OwnerEntityId
    {
      get { return _ownerEntityId; }
    }

    public int Depth
    {
      get { return _depth; }
    }

    public InitRequest InitRequest
    {
      get
      {
        // A new InitRequest is built on each read, serializing every filter with ToXml again; a
        // null filter list throws ArgumentNullException from Select here rather than in the
        // constructor.
        return new InitRequest(_viewDataTypeId, _ownerEntityId, _depth, _filter.Select(f => f.ToXml()).ToList());
      }
    }

    public ViewModelInitRequest(ViewModel viewModelToInit, ViewModel ownerViewModel, int depth)
      : this(viewModelToInit, ownerViewModel, depth, new List<Filter>())
    {
    }

    public ViewModelInitRequest(ViewModel viewModelToInit, ViewModel ownerViewModel, int depth, IEnumerable<Filter> filter)
    {
      if (viewModelToInit == null)
      {
        throw new ArgumentNullException("viewModelToInit");
      }
      if (depth < 0)
      {
        throw new ArgumentException("Depth must be >= 0.", "depth");
      }
      _viewModelType = viewModelToInit.GetType();
      _ownerViewModel = ownerViewModel;
      // Without an owner view model the owner entity id is null; a depth of 0 passes the check
      // above.
      _ownerEntityId = ownerViewModel == null ? null : ownerViewModel.EntityId;
      _viewDataTypeId = viewModelToInit.ViewDataId.ViewDataTypeId;
      _depth = depth;
      _filter = filter;
    }

    public ViewModelInitRequest(Type viewModelType, ViewModel ownerViewModel, EntityId ownerEntityId, int depth)
      : this(viewModelType, ownerViewModel, ownerEntityId, depth, new List<Filter>())
    {
    }
    public ViewModelInitRequest(Type viewModelType, ViewModel ownerViewModel, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter)
    {
      if (viewModelType == null)
      {
        throw new ArgumentNullException("viewModelType");
      }
      if (depth < 0)
      {
        throw new ArgumentException("Depth must be >= 0.", "depth");
      }
      _viewModelType = viewModelType;
      _ownerViewModel = ownerViewModel;
      _ownerEntityId = ownerEntityId;
      // The view data type id comes from the type's ViewModelAttribute, as the full name of its
      // ViewDataType, instead of from an instance.
      _viewDataTypeId = ViewModelAttribute.GetFromType(viewModelType).ViewDataType.FullName;
      _depth = depth;
      _filter = filter;
    }
  }
}
