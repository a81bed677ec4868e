/*
 * Represents one class-diagram node on a diagram surface as a graph node with position, size,
 * z-order, expansion state and stereotype data. It owns two child view models: a
 * ClassDiagramSimpleViewModel, and a RequirementClassDiagramNodeClassDiagramViewModel whose
 * EntityId serves as the node's SemanticElementId. CopyFromViewData fills the node from
 * RequirementClassDiagramNodeViewData, getting the children through ViewModelFactory, and then
 * SetDefaultSize replaces non-positive sizes. CopyToViewData writes back only the layout,
 * expansion and id fields. Children attached through their setters or through AddChild get this
 * node as parent. Most setters run the shared Validate pass, whose checks all clear errors.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
   /// <summary>
   /// Names RequirementClassDiagramNodeViewData, the type both copy methods cast their argument to;
   /// any other ViewData subtype throws InvalidCastException there.
   /// </summary>
   [ViewModel(typeof(RequirementClassDiagramNodeViewData))]
   [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic)]
   public class RequirementClassDiagramNodeViewModel : GraphNodeViewModel
   {
      public override CommandExtensionKind ValidCommandExtensionKinds
      {
         get
         {
            // The bitwise OR reports both Permanent and CreateExisting as allowed extension kinds
            // for this node.
            return CommandExtensionKind.Permanent | CommandExtensionKind.CreateExisting;
         }
      }

      public RequirementClassDiagramNodeViewModel()
      {
         // Runs first, so a freshly built node already has CollapsedHeight 58, Width 200 and
         // Height 200. The backing fields start at zero, so the Width and Height setters see a
         // change, run Validate and fire notifications during construction.
         SetDefaultSize();
         
         // The body of this method is empty, so the call changes nothing.
         InitializeNodeElements();
      }
      #region ZIndex
      private long _zIndex;
      public override long ZIndex
      {
         get { return _zIndex; }
         set 
         {
            if (_zIndex != value)
            {
               _zIndex = value;
               Validate();
               FirePropertyChanged("ZIndex");
            }
         }
      }
      #endregion

      #region RelativeCompartmentHeightsAsString
      private string _relativeCompartmentHeightsAsString;
      public override string RelativeCompartmentHeightsAsString
      {
         get { return _relativeCompartmentHeightsAsString; }
         set 
         {
            if (_relativeCompartmentHeightsAsString != value)
            {
               _relativeCompartmentHeightsAsString = value;
               Validate();
               FirePropertyChanged("RelativeCompartmentHeightsAsString");
            }
         }
      }
      #endregion

      #region Width
      private double _width;
      public override double Width
      {
         get { return _width; }
         set 
         {
            // Double != is exact, so 200.0 followed by 200.0 does nothing, while 200.0 followed by
            // 200.0000001 validates and notifies. NaN never equals itself, so assigning NaN again
            // notifies every time.
            if (_width != value)
            {
               _width = value;
               Validate();
               FirePropertyChanged("Width");
            }
         }
      }
      #endregion

      #region X
      private double _x;
      public override double X
      {
         get { return _x; }
         set 
         {
            if (_x != value)
            {
               _x = value;
               Validate();
               FirePropertyChanged("X");
            }
         }
      }
      #endregion

      #region Y
      private double _y;
      public override double Y
      {
         get { return _y; }
         set 
         {
            if (_y != value)
            {
               _y = value;
               Validate();
               FirePropertyChanged("Y");
            }
         }
      }
      #endregion

      #region Height
      private double _height;
      public override double Height
      {
         get { return _height; }
         set 
         {
            if (_height != value)
            {
               _height = value;
               Validate();
               FirePropertyChanged("Height");
            }
         }
      }
      #endregion

      #region ClassDiagramSimpleView
      private ClassDiagramSimpleViewModel _classDiagramSimpleView;
      public ClassDiagramSimpleViewModel ClassDiagramSimpleView
      {
         get { return _classDiagramSimpleView; }
         set 
         {
            // Reference comparison. A new non-null child gets this node as parent before
            // validation and notification, and this setter leaves the replaced child's parent
            // untouched.
            if (_classDiagramSimpleView != value)
            {
               _classDiagramSimpleView = value;
               if (_classDiagramSimpleView != null)
               {
                  _classDiagramSimpleView.SetParentViewModel(this);
               }
               Validate();
               FirePropertyChanged("ClassDiagramSimpleView");
            }
         }
      }
      #endregion

      #region VALIDATION

      protected override void Validate()
      {
         ValidateZIndex();
         ValidateRelativeCompartmentHeightsAsString();
         ValidateWidth();
         ValidateX();
         ValidateY();
         ValidateHeight();
         ValidateClassDiagramSimpleView();
         ValidateIsExpanded();
         ValidateClassDiagram();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateIntermediaryId();
         ValidateCreationSemanticElementId();
         ValidateStereoTypeCustomColor();
      }
      
      private void ValidateSemanticStereoTypeName()
      {

         string message = null;
         SetValidationError("SemanticStereoTypeName", message);
      }

      private void ValidateZIndex()
      {

         string message = null;
         SetValidationError("ZIndex", message);
      }

      private void ValidateRelativeCompartmentHeightsAsString()
      {

         string message = null;
         SetValidationError("RelativeCompartmentHeightsAsString", message);
      }

      private void ValidateWidth()
      {

         string message = null;
         SetValidationError("Width", message);
      }

      private void ValidateX()
      {

         string message = null;
         SetValidationError("X", message);
      }

      private void ValidateY()
      {

         string message = null;
         SetValidationError("Y", message);
      }

      private void ValidateHeight()
      {

         string message = null;
         SetValidationError("Height", message);
      }

      private void ValidateClassDiagramSimpleView()
      {

         string message = null;
         SetValidationError("ClassDiagramSimpleView", message);
      }

      #endregion

      /// <summary>
      /// Starts from the base list and appends ClassDiagramSimpleView, then ClassDiagram. Both are
      /// added whether or not they are null, so the list can contain null entries.
      /// </summary>
      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> result = base.GetChildren();
         result.Add(ClassDiagramSimpleView);
         result.Add(ClassDiagram);
         return result;
      }

      /// <summary>
      /// The backing fields are assigned directly rather than through the setters, so this path
      /// runs no Validate and raises no change notification. Property names other than the two
      /// shown go to the base class. A wrong child type fails at the cast. A null child reaches the
      /// final SetParentViewModel call and throws NullReferenceException, unless something earlier
      /// throws first.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         if (propertyName == "ClassDiagramSimpleView")
         {
            _classDiagramSimpleView = (ClassDiagramSimpleViewModel)childViewModel;
         }
         else if (propertyName == "ClassDiagram")
         {
            _classDiagram = (RequirementClassDiagramNodeClassDiagramViewModel)childViewModel;
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }
         
         // Runs after all three branches, so children handled by the base class also get this node
         // as parent.
         childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// Layout values are applied first and children last, each through its setter, so changes
      /// validate and notify one by one. Children come from ViewModelFactory.GetOrCreate with this
      /// node as first argument, and a null child in the data clears the property. SetDefaultSize
      /// runs at the end, so data with Width 0 ends as 200 while Width 150 stays 150.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         var source = (RequirementClassDiagramNodeViewData)viewData;
         ZIndex = source.ZIndex;
         RelativeCompartmentHeightsAsString = source.RelativeCompartmentHeightsAsString;
         Width = source.Width;
         X = source.X;
         Y = source.Y;
         Height = source.Height;
         IsExpanded = source.IsExpanded;
         StereoTypeName = source.StereoTypeName;
         StereoTypeId = source.StereoTypeId;
         IntermediaryId = source.IntermediaryId;
         CreationSemanticElementId = source.CreationSemanticElementId;
         StereoTypeCustomColor = source.StereoTypeCustomColor;
         ClassDiagramSimpleView = source.ClassDiagramSimpleView == null ? null : ViewModelFactory.GetOrCreate<ClassDiagramSimpleViewModel>(this, source.ClassDiagramSimpleView);
         ClassDiagram = source.ClassDiagram == null ? null : ViewModelFactory.GetOrCreate<RequirementClassDiagramNodeClassDiagramViewModel>(this, source.ClassDiagram);
         SetDefaultSize();
      }
      
      /// <summary>
      /// Fills in only values that are zero or negative; any positive value, even 1, is kept.
      /// CollapsedHeight belongs to the base class. The values are assigned through the properties,
      /// so each replacement of Width or Height validates and notifies.
      /// </summary>
      private void SetDefaultSize()
      {
         if (CollapsedHeight <= 0)
         {
            CollapsedHeight = 58;
         }
         if (Width <= 0)
         {
            Width = 200;
         }
         if (Height <= 0)
         {
            Height = 200;
         }
      }

      /// <summary>
      /// Writes only ZIndex, compartment heights, position, size, IsExpanded, IntermediaryId and
      /// CreationSemanticElementId. The stereotype values, StereoTypeCustomColor and both child
      /// view models are not written to the target.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         var target = (RequirementClassDiagramNodeViewData)viewData;
         target.ZIndex = ZIndex;
         target.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
         target.Width = Width;
         target.X = X;
         target.Y = Y;
         target.Height = Height;
         target.IsExpanded = IsExpanded;
         target.IntermediaryId = IntermediaryId;
         target.CreationSemanticElementId = CreationSemanticElementId;
      }


      /// <summary>
      /// Yields EntityId, StereoTypeId and CreationSemanticElementId in that order, skipping nulls.
      /// The ids of the two child view models are not included here.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
         if (CreationSemanticElementId != null)
         {
            yield return CreationSemanticElementId;
         }
      }

      private void ValidateParentDiagramViewDataType()
      {

         string message = null;
         SetValidationError("ParentDiagramViewDataType", message);
      }
      #region IsExpanded

      private bool _isExpanded;

      public override bool IsExpanded
      {
         get { return _isExpanded; }
         set 
         {
            if (_isExpanded != value)
            {
               _isExpanded = value;
               Validate();
               FirePropertyChanged("IsExpanded");
            }
         }
      }
      private void ValidateIsExpanded()
      {

         string message = null;
         SetValidationError("IsExpanded", message);
      }
      #endregion

      #region ClassDiagram
      private RequirementClassDiagramNodeClassDiagramViewModel _classDiagram;
      public RequirementClassDiagramNodeClassDiagramViewModel ClassDiagram
      {
         get { return _classDiagram; }
         // Private setter, so outside code changes ClassDiagram only through
         // InitTempSemanticElement and CopyFromViewData; AddChild writes the field directly. Any
         // change also changes what SemanticElementId returns.
         private set 
         {
            if (_classDiagram != value)
            {
               _classDiagram = value;
               if (_classDiagram != null)
               {
                  _classDiagram.SetParentViewModel(this);
               }
               Validate();
               FirePropertyChanged("ClassDiagram");
            }
         }
      }

      public void InitTempSemanticElement(EntityId semanticElementId)
      {
         // The private setter gives the new child this node as parent, runs Validate and fires the
         // ClassDiagram notification before Init runs. Listeners reacting to that notification see
         // a child that has not yet been initialised with semanticElementId.
         ClassDiagram = new RequirementClassDiagramNodeClassDiagramViewModel();
         ClassDiagram.Init(semanticElementId, null);
      }
      private void ValidateClassDiagram()
      {

         string message = null;
         SetValidationError("ClassDiagram", message);
      }
      #endregion

      #region SemanticElementId
      /// <summary>
      /// This is null while ClassDiagram is unset. Otherwise it returns the EntityId of
      /// ClassDiagram, read from the backing field.
      /// </summary>
      public override EntityId SemanticElementId
      {
         get
         {
            return _classDiagram != null ? _classDiagram.EntityId : null;
         }
      }
      #endregion

      #region StereoTypeName
      private string _stereoTypeName;
      public override string StereoTypeName
      {
         get { return _stereoTypeName; }
         // Protected setter that never calls Validate; only a change of text raises the
         // notification. Within this class, only CopyFromViewData assigns it.
         protected set 
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }
      private void ValidateStereoTypeName()
      {

         string message = null;
         SetValidationError("StereoTypeName", message);
      }
      #endregion

      #region StereoTypeId
      private EntityId _stereoTypeId;
      public EntityId StereoTypeId
      {
         get { return _stereoTypeId; }
         // Internal setter that, unlike CreationSemanticElementId, never calls Validate. The new
         // id is always stored, and a notification follows only under the null/EqualsIgnoreVersion
         // rule below.
         internal set
         {
            var oldValue = _stereoTypeId;
            _stereoTypeId = value;
            if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
            {
               FirePropertyChanged("StereoTypeId");
            }
         }
      }
      private void ValidateStereoTypeId()
      {

         string message = null;
         SetValidationError("StereoTypeId", message);
      }
      #endregion

      #region IntermediaryId
      private string _intermediaryId;
      public override string IntermediaryId
      {
         get { return _intermediaryId; }
         set 
         {
            // Ordinal string comparison: repeating the same text does nothing, and a change
            // validates and notifies.
            if (_intermediaryId != value)
            {
               _intermediaryId = value;
               Validate();
               FirePropertyChanged("IntermediaryId");
            }
         }
      }
      private void ValidateIntermediaryId()
      {

         string message = null;
         SetValidationError("IntermediaryId", message);
      }
      #endregion

      private void InitializeNodeElements()
      {
      }
      /// <summary>
      /// Yields the diagram's entity id, or nothing when ClassDiagram is not set.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
      {
         if (this.ClassDiagram != null)
            yield return this.ClassDiagram.EntityId;
      }
      #region CreationSemanticElementId
      private EntityId _creationSemanticElementId;
      public EntityId CreationSemanticElementId
      {
         get { return _creationSemanticElementId; }
         set
         {
            // Assigns the id and runs Validate on every call. The notification follows the same
            // null/EqualsIgnoreVersion rule as StereoTypeId.
            var oldValue = _creationSemanticElementId;
            _creationSemanticElementId = value;
            Validate();
            if (oldValue == null && _creationSemanticElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_creationSemanticElementId))
            {
               FirePropertyChanged("CreationSemanticElementId");
            }
         }
      }
      private void ValidateCreationSemanticElementId()
      {

         string message = null;
         SetValidationError("CreationSemanticElementId", message);
      }
      #endregion
      #region StereoTypeCustomColor
      private long? _stereoTypeCustomColor;
      public long? StereoTypeCustomColor
      {
         get { return _stereoTypeCustomColor; }
         set 
         {
            // Lifted comparison on long?: null to null is no change, while null to 0 or 0 to null
            // is a change. First setting or clearing a color therefore always validates and
            // notifies.
            if (_stereoTypeCustomColor != value)
            {
               _stereoTypeCustomColor = value;
               Validate();
               FirePropertyChanged("StereoTypeCustomColor");
            }
         }
      }
      private void ValidateStereoTypeCustomColor()
      {

         string message = null;
         SetValidationError("StereoTypeCustomColor", message);
      }
      #endregion

   }
}
