/*
 * Sets up WPF drag and drop for view models: it packs the dragged view models into a data object,
 * lets each registered drag extension add more data, runs the drag, and has the extensions clean
 * up afterwards. While the drag is running, drop targets call AdjustDragCursor to choose the
 * allowed effect and UpdateDragHelper to store where an item would be inserted. Any drag data
 * added by an extension is read from the same lazily cached list of extensions that cleans it up.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  public class DragDropService : IDragDropService
  {
    private IEnumerable<IDragEventExtension> _dragEventExtensions;
    /// <summary>
    /// The filtered sequence is built on first use and then reused. Because OfType is deferred, the
    /// type filter runs again each time the sequence is enumerated.
    /// </summary>
    private IEnumerable<IDragEventExtension> DragEventExtensions
    {
      get
      {
        return _dragEventExtensions ??
            (_dragEventExtensions = ExtensionService.GetViewModelExtensions().OfType<IDragEventExtension>());
      }
    }

    #region IDragDropService Members

    public void AdjustDragCursor(bool canBeAdded, bool copy, bool link, object dragDropContext)
    {
      if (dragDropContext == null)
      {
        throw new ArgumentNullException("EventArgs must not be null");
      }

      var dragEventArgs = dragDropContext as DragEventArgs;
      if (dragEventArgs == null)
      {
        throw new ArgumentException("EventArgs must be instance of DragEventArgs");
      }

      // Copy takes priority over link, and Move is the default. For example, copy=false and
      // link=true with canBeAdded=true gives Link, while canBeAdded=false gives None whatever the
      // flags are.
      var dropType = DragDropEffects.Move;
      if (copy)
      {
        dropType = DragDropEffects.Copy;
      }
      else if (link)
      {
        dropType = DragDropEffects.Link;
      }

      dragEventArgs.Effects = canBeAdded ? dropType : DragDropEffects.None;
      // Marking the event handled keeps the effect chosen here from being changed by later
      // handlers of the same routed event.
      dragEventArgs.Handled = true;
    }
    
    /// <summary>
    /// Sets the drag insertion parameters on the attached property named InsertionContext
    /// of the container element.
    /// </summary>
    public void UpdateDragHelper(object containerElement, object targetElement, object dropLocation)
    {
      if (containerElement == null)
      {
        throw new ArgumentNullException("containerElement");
      }

      // The container must be a DependencyObject; any other type makes this cast throw
      // InvalidCastException.
      DependencyObject container = (DependencyObject)containerElement;

      //build param
      DragDropStateMachine.DragInsertionParams param = new DragDropStateMachine.DragInsertionParams {
        TargetElement = targetElement,
        PotentialDropLocation = dropLocation
      };

      DependencyProperty attachedProperty =
        GetAttachedProperty(container, "InsertionContext");
      container.SetValue(attachedProperty, param);
    }

    /// <summary>
    /// Searches every property the type descriptor reports for the object and returns the first
    /// attached dependency property whose name matches, ignoring case under the current culture. It
    /// returns null when nothing matches.
    /// </summary>
    private static DependencyProperty GetAttachedProperty(DependencyObject obj, string propertyName)
    {
      foreach (PropertyDescriptor descriptor in
        TypeDescriptor.GetProperties(obj, new Attribute[] { new PropertyFilterAttribute(PropertyFilterOptions.All) }))
      {
        DependencyPropertyDescriptor depDescriptor = DependencyPropertyDescriptor.FromProperty(descriptor);
        if (depDescriptor != null && depDescriptor.IsAttached &&
          string.Compare(depDescriptor.DependencyProperty.Name, propertyName, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          return depDescriptor.DependencyProperty;
        }
      }
      return null;
    }

    public void StartDragDropOperation(IEnumerable<ViewModel> dragViewModels, object containerElement)
    {
      if (dragViewModels == null)
      {
        return;
      }

      if (containerElement == null)
      {
        throw new ArgumentNullException("ContainerElement must not be null.");
      }

      // The view models are stored under the "ListDragViewModels" format, and each extension can
      // add its own key/value formats to the same object.
      var viewModelsDataObject = new DataObject("ListDragViewModels", dragViewModels);
      foreach (var extension in DragEventExtensions)
      {
        foreach (var extendedDataObject in extension.GetExtendedDragDataObjects(dragViewModels))
        {
          viewModelsDataObject.SetData(extendedDataObject.Key, extendedDataObject.Value);
        }
      }

      // DoDragDrop returns only when the drag ends, so the cleanup loop below runs after the drop
      // or cancel has finished.
      DragDrop.DoDragDrop(containerElement as DependencyObject,
        viewModelsDataObject, DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link);

      foreach (var extension in DragEventExtensions)
      {
        extension.CleanUpExtendedDragDataObjects(viewModelsDataObject);
      }
    }

    #endregion
  }
}
