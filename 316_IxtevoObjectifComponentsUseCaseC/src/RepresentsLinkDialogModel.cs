/*
 * Wraps a single RepresentsRshipDialogModel as the SemanticElement child of a
 * RepresentsLinkDialogData dialog and mirrors that child's read-only flag. CopyFromViewData
 * creates or reuses the child from the nested view data, and CopyToViewData writes the child's
 * view data back, or null when there is none.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
  [ViewModel(typeof (RepresentsLinkDialogData))]
  public class RepresentsLinkDialogModel : ValidatingViewModel
  {
        #region SemanticElement
    private RepresentsRshipDialogModel _semanticElement;

    public RepresentsRshipDialogModel SemanticElement
    {
      get
      {
         return _semanticElement;
      }

      set
      {
        // Only a different instance is stored; a non-null newcomer is given this dialog as its
        // parent before validation and notification.
        if (_semanticElement != value)
        {
          _semanticElement = value;
           
          if (_semanticElement != null)
          {
             _semanticElement.SetParentViewModel(this);
          }

          Validate();

          FirePropertyChanged(nameof(SemanticElement));
        }
      }
    }
    #endregion



    #region IsReadOnly

    /// <summary>
    /// Getter-only value: the child's IsReadOnly, or false when there is no SemanticElement. No
    /// change notification is raised for it in this class.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
         return (SemanticElement != null) ? SemanticElement.IsReadOnly : false;
      }
    }
    #endregion


    protected override void Validate()
    {
        ValidateSemanticElement();
    }
      
    private void ValidateSemanticElement()
    {
        string validationError = null;

        SetValidationError("SemanticElement", validationError);
    }


    protected override List<ViewModel> GetChildren()
    {
        var children = base.GetChildren();

        // The child is appended as it stands, including when it is null.
        children.Add(_semanticElement);

        return children;
    }

    /// <summary>
    /// A child registered under "SemanticElement" goes straight into the field, skipping the
    /// setter's validation and notification; other names go to the base class. Either way the child
    /// is given this dialog as parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "SemanticElement")
        {
            _semanticElement = (RepresentsRshipDialogModel)childViewModel;

        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var typedData = (RepresentsLinkDialogData)viewData;
            
          // GetOrCreate receives this dialog as parent; a null SemanticElement in the view data
          // clears the child.
          SemanticElement = (typedData.SemanticElement != null) ? ViewModelFactory.GetOrCreate<RepresentsRshipDialogModel>(this, typedData.SemanticElement) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var typedData = (RepresentsLinkDialogData)viewData;
            typedData.SemanticElement = (SemanticElement != null) ? SemanticElement.GetViewData<RepresentsRshipDialogData>() : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
         if (EntityId != null)
         {
           yield return EntityId;
         }
    }
  }
}
