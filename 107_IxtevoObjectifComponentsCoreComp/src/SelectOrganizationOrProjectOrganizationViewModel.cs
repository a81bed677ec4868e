/*
 * Models one organization node in a tree used to pick an organization or a project. Each node owns
 * two child lists, nested organizations and projects, exposed read-only and also registered
 * together in SubElements, the one list a tree can bind to. CopyFromViewData sets the scalar
 * fields through their setters and syncs both child lists with the view data; CopyToViewData
 * writes back the name and the two lists. The node reports its own EntityId and its stereotype id
 * as the entities it observes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
   [ViewModel(typeof(SelectOrganizationOrProjectOrganizationViewData))]
   public class SelectOrganizationOrProjectOrganizationViewModel : ValidatingViewModel
   {
      #region Private Fields
      private string _name;
      private string _stereoTypeName;
      private EntityId _stereoTypeId;
      private string _stereoTypeHierarchy;
      /// <summary>
      /// Editable store behind ChildOrganizations; only this class adds to or removes from it.
      /// </summary>
      private readonly ViewModelCollection<SelectOrganizationOrProjectOrganizationViewModel> _childOrganizations = new ViewModelCollection<SelectOrganizationOrProjectOrganizationViewModel>();
      private readonly ViewModelCollection<SelectOrganizationOrProjectProjectViewModel> _projects = new ViewModelCollection<SelectOrganizationOrProjectProjectViewModel>();
      /// <summary>
      /// Assigned once by InitSubElements in the constructor and never replaced, so a binding to
      /// SubElements keeps pointing at the same list.
      /// </summary>
      private ObservableCompositeList _subElements;
      /// <summary>
      /// Starts at Name; this class only stores the value and announces changes.
      /// </summary>
      private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
      private bool _isExpanded;
      #endregion

      public SelectOrganizationOrProjectOrganizationViewModel()
      {
         ChildOrganizations = new ReadOnlyObservableCollection<SelectOrganizationOrProjectOrganizationViewModel>(_childOrganizations);
         Projects = new ReadOnlyObservableCollection<SelectOrganizationOrProjectProjectViewModel>(_projects);
         // Must follow the two wrapper assignments above: InitSubElements reads ChildOrganizations
         // and Projects, which are still null before them.
         InitSubElements();
         ObserveChildren(_childOrganizations);
         ObserveChildren(_projects);
      }

      #region Properties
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
         // Only code in this assembly, such as CopyFromViewData, can set it; unlike Name it does
         // not rerun Validate.
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }

      public EntityId StereoTypeId
      {
         get { return _stereoTypeId; }
         internal set
         {
            // Change is judged by entity identity, ignoring version: null to an id fires, an id to
            // a different entity fires, null to null fires nothing, and the same entity with
            // another version is stored without a notification.
            EntityId oldStereoTypeId = _stereoTypeId;
            _stereoTypeId = value;
            // When the old id is set and the new one is null, whether this fires depends on how
            // EqualsIgnoreVersion treats a null argument.
            if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
            {
               FirePropertyChanged("StereoTypeId");
            }
         }
      }

      /// <summary>
      /// Unlike the other stereotype members, this setter is public and reruns validation.
      /// </summary>
      public string StereoTypeHierarchy
      {
         get { return _stereoTypeHierarchy; }
         set
         {
            if (_stereoTypeHierarchy != value)
            {
               _stereoTypeHierarchy = value;
               Validate();
               FirePropertyChanged("StereoTypeHierarchy");
            }
         }
      }

      public ReadOnlyObservableCollection<SelectOrganizationOrProjectOrganizationViewModel> ChildOrganizations { get; private set; }

      /// <summary>
      /// With localInitialization true the child is built here and initialised with this node's
      /// EntityId and this node as parent; with false ViewModelService creates it. The new node is
      /// appended to ChildOrganizations and returned.
      /// </summary>
      public SelectOrganizationOrProjectOrganizationViewModel CreateItemInChildOrganizations(bool localInitialization)
      {
         SelectOrganizationOrProjectOrganizationViewModel item;
         if (localInitialization)
         {
            item = new SelectOrganizationOrProjectOrganizationViewModel();
            item.InitNew(EntityId, this);
         }
         else
         {
            item = ViewModelService.InitViewModel<SelectOrganizationOrProjectOrganizationViewModel>(this, 0, null);
         }
         _childOrganizations.Add(this, item);
         return item;
      }

      public ReadOnlyObservableCollection<SelectOrganizationOrProjectProjectViewModel> Projects { get; private set; }

      /// <summary>
      /// Same two creation paths as CreateItemInChildOrganizations, producing a project entry,
      /// which has no child lists of its own.
      /// </summary>
      public SelectOrganizationOrProjectProjectViewModel CreateItemInProjects(bool localInitialization)
      {
         SelectOrganizationOrProjectProjectViewModel item;
         if (localInitialization)
         {
            item = new SelectOrganizationOrProjectProjectViewModel();
            item.InitNew(EntityId, this);
         }
         else
         {
            item = ViewModelService.InitViewModel<SelectOrganizationOrProjectProjectViewModel>(this, 0, null);
         }
         _projects.Add(this, item);
         return item;
      }

      public ObservableCompositeList SubElements
      {
         get { return _subElements; }
      }

      public TreeViewSortCriteria SubElementsSortCriteria
      {
         get { return _subElementsSortCriteria; }
         set
         {
            if (_subElementsSortCriteria != value)
            {
               _subElementsSortCriteria = value;
               FirePropertyChanged("SubElementsSortCriteria");
            }
         }
      }

      public bool IsExpanded
      {
         get { return _isExpanded; }
         set
         {
            // Setting the same expansion state returns early and raises nothing; changing it never
            // reruns validation.
            if (_isExpanded == value)
            {
               return;
            }
            _isExpanded = value;
            FirePropertyChanged("IsExpanded");
         }
      }
      #endregion

      #region Protected Methods
      /// <summary>
      /// Runs each per-property check in turn; every one passes null to SetValidationError, so this
      /// node never records a validation error, whichever property changed.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateStereoTypeHierarchy();
         ValidateChildOrganizations();
         ValidateProjects();
         ValidateSubElementsSortCriteria();
         ValidateIsExpanded();
      }

      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();
         // Only this node's direct children are added: base children first, then child
         // organizations, then projects.
         children.AddRange(_childOrganizations.Cast<ViewModel>());
         children.AddRange(_projects.Cast<ViewModel>());
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Routes an incoming child by the exact property name it belongs to; a child of the wrong
         // type under a matching name makes the cast throw InvalidCastException.
         if (propertyName == "ChildOrganizations")
         {
            _childOrganizations.Add((SelectOrganizationOrProjectOrganizationViewModel)childViewModel);
         }
         else if (propertyName == "Projects")
         {
            _projects.Add((SelectOrganizationOrProjectProjectViewModel)childViewModel);
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }
         // Runs after every branch, so children handed to the base class get this node as parent
         // as well.
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var data = (SelectOrganizationOrProjectOrganizationViewData)viewData;
         // Each value goes through its property, so loading fires change notifications, and Name
         // and StereoTypeHierarchy also rerun Validate.
         Name = data.Name;
         StereoTypeName = data.StereoTypeName;
         StereoTypeId = data.StereoTypeId;
         StereoTypeHierarchy = data.StereoTypeHierarchy;
         // Syncs the child lists with the view data's collections, organizations first and then
         // projects.
         _childOrganizations.CopyFromViewDataCollection<SelectOrganizationOrProjectOrganizationViewData>(this, data.ChildOrganizations);
         _projects.CopyFromViewDataCollection<SelectOrganizationOrProjectProjectViewData>(this, data.Projects);
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         var data = (SelectOrganizationOrProjectOrganizationViewData)viewData;
         // Writes back the name and both child lists; the stereotype name, id and hierarchy are
         // read from view data but not written to it.
         data.Name = Name;
         data.ChildOrganizations = _childOrganizations.GetViewDataCollection<SelectOrganizationOrProjectOrganizationViewData>();
         data.Projects = _projects.GetViewDataCollection<SelectOrganizationOrProjectProjectViewData>();
      }

      /// <summary>
      /// Yields zero, one or two ids: EntityId first, then StereoTypeId, skipping either when null.
      /// A node with a stereotype but no entity id yields only the stereotype id.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Removes the child from ChildOrganizations; the removed node keeps its own child lists.
      /// </summary>
      public void RemoveItemFromChildOrganizations(SelectOrganizationOrProjectOrganizationViewModel item)
      {
         _childOrganizations.Remove(item);
      }

      public void RemoveItemFromProjects(SelectOrganizationOrProjectProjectViewModel item)
      {
         _projects.Remove(item);
      }
      #endregion

      #region Private Methods
      private void ValidateName()
      {
         SetValidationError("Name", null);
      }

      private void ValidateStereoTypeName()
      {
         SetValidationError("StereoTypeName", null);
      }

      private void ValidateStereoTypeId()
      {
         SetValidationError("StereoTypeId", null);
      }

      private void ValidateStereoTypeHierarchy()
      {
         SetValidationError("StereoTypeHierarchy", null);
      }

      private void ValidateChildOrganizations()
      {
         SetValidationError("ChildOrganizations", null);
      }

      private void ValidateProjects()
      {
         SetValidationError("Projects", null);
      }

      /// <summary>
      /// Organizations are registered as the first list and projects as the second; both are the
      /// read-only wrappers, not the private collections.
      /// </summary>
      private void InitSubElements()
      {
         var subElements = new ObservableCompositeList();
         subElements.AddList(ChildOrganizations);
         subElements.AddList(Projects);
         _subElements = subElements;
      }

      private void ValidateSubElementsSortCriteria()
      {
         SetValidationError("SubElementsSortCriteria", null);
      }

      private void ValidateIsExpanded()
      {
         SetValidationError("IsExpanded", null);
      }
      #endregion
   }
}
