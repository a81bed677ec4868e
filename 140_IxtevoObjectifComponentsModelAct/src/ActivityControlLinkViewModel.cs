/*
 * Represents one control-flow edge of an activity diagram as a view model. It holds label
 * positions and anchors, waypoints, join kind, source and target node ids, stereotype data, and
 * one semantic child, ActivityFlow. Data arrives through CopyFromViewData, which pushes each value
 * through the property setters, so every changed value runs Validate and then raises a
 * property-changed event. CopyToViewData writes the values back to an ActivityControlLinkViewData.
 * ActivityFlow is the only child: GetChildren reports it, AddChild restores it, and
 * SemanticElement exposes it. Two static checks decide which node types an edge may join.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
   /// <summary>
   /// The attribute ties this view model to ActivityControlLinkViewData, which is the type that
   /// CopyFromViewData and CopyToViewData cast their argument to.
   /// </summary>
   [ViewModel(typeof(ActivityControlLinkViewData))]
   public class ActivityControlLinkViewModel : GraphEdgeViewModel
   {
      /// <summary>
      /// Backing fields for the edge properties. Each is written only through its property setter,
      /// except _activityFlow, which AddChild also assigns directly.
      /// </summary>
      private bool _isSourceLabelVisible;
      private bool _isTargetLabelVisible;
      private string _waypointsAsString;
      private double _edgeLabelX;
      private double _edgeLabelY;
      private double _sourceLabelX;
      private double _sourceLabelY;
      private double _targetLabelX;
      private double _targetLabelY;
      private LabelAnchorKind _sourceLabelAnchor;
      private LabelAnchorKind _targetLabelAnchor;
      private LabelAnchorKind _edgeLabelAnchor;
      private EdgeJoinKind _currentEdgeJoinKind;
      private string _stereoTypeName;
      private EntityId _sourceNodeId;
      private EntityId _targetNodeId;
      private EntityId _stereoTypeId;
      private string _sourceNodeIntermediaryId;
      private string _targetNodeIntermediaryId;
      /// <summary>
      /// The edge's single child view model. Whether it is set through ActivityFlow,
      /// SemanticElement or CopyFromViewData, a non-null value gets this edge as its parent.
      /// </summary>
      private ActivityControlLinkSingleSemanticViewModel _activityFlow;
      private bool _isEdgeLabelVisible;


      public ActivityControlLinkViewModel()
      {
      }

      /// <summary>
      /// The value setters here follow one pattern. An equal assignment returns at once, with no
      /// validation and no event. Otherwise the setter stores the value, reruns Validate for every
      /// property, and only then notifies, so listeners see validation state that already matches
      /// the new value.
      /// </summary>
      public override bool IsSourceLabelVisible
      {
         get
         {
            return _isSourceLabelVisible;
         }
         set
         {
            // The guard makes repeated assignment of the same value free, which matters because
            // CopyFromViewData reassigns every property on each copy.
            if (_isSourceLabelVisible != value)
            {
               bool oldissourcelabelvisible = _isSourceLabelVisible;
               _isSourceLabelVisible = value;          
               
               Validate();                     
               FirePropertyChanged("IsSourceLabelVisible");
           }
         }      
      }

      public override bool IsTargetLabelVisible
      {
         get
         {
            return _isTargetLabelVisible;
         }
         set
         {
            if (_isTargetLabelVisible != value)
            {
               bool oldistargetlabelvisible = _isTargetLabelVisible;
               _isTargetLabelVisible = value;          
               
               Validate();                     
               FirePropertyChanged("IsTargetLabelVisible");
           }
         }      
      }

      public override string WaypointsAsString
      {
         get
         {
            return _waypointsAsString;
         }
         set
         {
            // String inequality in C# compares contents, so an equal string in a different
            // instance raises nothing. Changing from null to an empty string does count as a
            // change.
            if (_waypointsAsString != value)
            {
               string oldwaypointsasstring = _waypointsAsString;
               _waypointsAsString = value;          
               
               Validate();                     
               FirePropertyChanged("WaypointsAsString");
           }
         }      
      }

      public override double EdgeLabelX
      {
         get
         {
            return _edgeLabelX;
         }
         set
         {
            // Doubles are compared with !=, and NaN never equals itself. Assigning NaN while the
            // field already holds NaN therefore validates and notifies again on every assignment.
            if (_edgeLabelX != value)
            {
               double oldedgelabelx = _edgeLabelX;
               _edgeLabelX = value;          
               
               Validate();                     
               FirePropertyChanged("EdgeLabelX");
           }
         }      
      }

      public override double EdgeLabelY
      {
         get
         {
            return _edgeLabelY;
         }
         set
         {
            if (_edgeLabelY != value)
            {
               double oldedgelabely = _edgeLabelY;
               _edgeLabelY = value;          
               
               Validate();                     
               FirePropertyChanged("EdgeLabelY");
           }
         }      
      }

      public override double SourceLabelX
      {
         get
         {
            return _sourceLabelX;
         }
         set
         {
            if (_sourceLabelX != value)
            {
               double oldsourcelabelx = _sourceLabelX;
               _sourceLabelX = value;          
               
               Validate();                     
               FirePropertyChanged("SourceLabelX");
           }
         }      
      }

      public override double SourceLabelY
      {
         get
         {
            return _sourceLabelY;
         }
         set
         {
            if (_sourceLabelY != value)
            {
               double oldsourcelabely = _sourceLabelY;
               _sourceLabelY = value;          
               
               Validate();                     
               FirePropertyChanged("SourceLabelY");
           }
         }      
      }

      public override double TargetLabelX
      {
         get
         {
            return _targetLabelX;
         }
         set
         {
            if (_targetLabelX != value)
            {
               double oldtargetlabelx = _targetLabelX;
               _targetLabelX = value;          
               
               Validate();                     
               FirePropertyChanged("TargetLabelX");
           }
         }      
      }

      public override double TargetLabelY
      {
         get
         {
            return _targetLabelY;
         }
         set
         {
            if (_targetLabelY != value)
            {
               double oldtargetlabely = _targetLabelY;
               _targetLabelY = value;          
               
               Validate();                     
               FirePropertyChanged("TargetLabelY");
           }
         }      
      }

      public override LabelAnchorKind SourceLabelAnchor
      {
         get
         {
            return _sourceLabelAnchor;
         }
         set
         {
            // Enum values compare by underlying value, so only a different anchor kind passes the
            // guard.
            if (_sourceLabelAnchor != value)
            {
               LabelAnchorKind oldsourcelabelanchor = _sourceLabelAnchor;
               _sourceLabelAnchor = value;          
               
               Validate();                     
               FirePropertyChanged("SourceLabelAnchor");
           }
         }      
      }

      public override LabelAnchorKind TargetLabelAnchor
      {
         get
         {
            return _targetLabelAnchor;
         }
         set
         {
            if (_targetLabelAnchor != value)
            {
               LabelAnchorKind oldtargetlabelanchor = _targetLabelAnchor;
               _targetLabelAnchor = value;          
               
               Validate();                     
               FirePropertyChanged("TargetLabelAnchor");
           }
         }      
      }

      public override LabelAnchorKind EdgeLabelAnchor
      {
         get
         {
            return _edgeLabelAnchor;
         }
         set
         {
            if (_edgeLabelAnchor != value)
            {
               LabelAnchorKind oldedgelabelanchor = _edgeLabelAnchor;
               _edgeLabelAnchor = value;          
               
               Validate();                     
               FirePropertyChanged("EdgeLabelAnchor");
           }
         }      
      }

      public override EdgeJoinKind CurrentEdgeJoinKind
      {
         get
         {
            return _currentEdgeJoinKind;
         }
         set
         {
            // Only a different join kind passes the guard; reassigning the current one does
            // nothing.
            if (_currentEdgeJoinKind != value)
            {
               EdgeJoinKind oldcurrentedgejoinkind = _currentEdgeJoinKind;
               _currentEdgeJoinKind = value;          
               
               Validate();                     
               FirePropertyChanged("CurrentEdgeJoinKind");
           }
         }      
      }

      /// <summary>
      /// Only code with internal access can set this.
      /// </summary>
      public string StereoTypeName
      {
         get
         {
            return _stereoTypeName;
         }
         // Unlike the public setters, this one does not call Validate, so a change raises the
         // event without revalidating.
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }

      public override EntityId SourceNodeId
      {
         get
         {
            return _sourceNodeId;
         }
         // Unlike the guarded setters, this stores the id and runs Validate on every assignment;
         // only the event is conditional.
         set 
         { 
            var oldVal = _sourceNodeId;
            _sourceNodeId = value;
            Validate();
            // The event fires when the id goes from null to non-null, or when the old id differs
            // from the new one ignoring version. Replacing an id with the same entity at a newer
            // version updates the field silently, and null replaced by null fires nothing.
            if (oldVal == null && _sourceNodeId != null || oldVal != null && !oldVal.EqualsIgnoreVersion(_sourceNodeId))
            {
                FirePropertyChanged("SourceNodeId");
            }
         }
      }

      public override EntityId TargetNodeId
      {
         get
         {
            return _targetNodeId;
         }
         // Same rule as SourceNodeId: the id is stored and validated on every assignment, and the
         // event fires only when the id changes ignoring version.
         set 
         { 
            var oldVal = _targetNodeId;
            _targetNodeId = value;
            Validate();
            if (oldVal == null && _targetNodeId != null || oldVal != null && !oldVal.EqualsIgnoreVersion(_targetNodeId))
            {
                FirePropertyChanged("TargetNodeId");
            }
         }
      }

      public EntityId StereoTypeId
      {
         get
         {
            return _stereoTypeId;
         }
         // Uses the same version-insensitive change test as the node ids but skips Validate.
         // Within this type, only CopyFromViewData assigns it.
         internal set 
         { 
            var oldVal = _stereoTypeId;
            _stereoTypeId = value; 
            if (oldVal == null && _stereoTypeId != null || oldVal != null && !oldVal.EqualsIgnoreVersion(_stereoTypeId))
            {
                FirePropertyChanged("StereoTypeId");
            }
         }
      }

      public override string SourceNodeIntermediaryId
      {
         get
         {
            return _sourceNodeIntermediaryId;
         }
         set
         {
            // Compared by string contents like the other string properties; a change revalidates
            // and then notifies.
            if (_sourceNodeIntermediaryId != value)
            {
               string oldsourcenodeintermediaryid = _sourceNodeIntermediaryId;
               _sourceNodeIntermediaryId = value;          
               
               Validate();                     
               FirePropertyChanged("SourceNodeIntermediaryId");
           }
         }      
      }

      public override string TargetNodeIntermediaryId
      {
         get
         {
            return _targetNodeIntermediaryId;
         }
         set
         {
            if (_targetNodeIntermediaryId != value)
            {
               string oldtargetnodeintermediaryid = _targetNodeIntermediaryId;
               _targetNodeIntermediaryId = value;          
               
               Validate();                     
               FirePropertyChanged("TargetNodeIntermediaryId");
           }
         }      
      }

      public ActivityControlLinkSingleSemanticViewModel ActivityFlow
      {
         get
         {
            return _activityFlow;
         }
         set
         {
            // Reference comparison: assigning the same child instance again does nothing.
            if (_activityFlow != value)
            {
               _activityFlow = value;
               // The new child is linked to this edge before Validate and the event run, so
               // handlers already see the parent link. A null value skips the linking.
               if (_activityFlow != null)
               {
                   _activityFlow.SetParentViewModel(this);
               }
               Validate();                
               FirePropertyChanged("ActivityFlow");
           }
         }      
      }

      /// <summary>
      /// Runs every per-property validator in a fixed order, including those for SemanticElement
      /// and IsEdgeLabelVisible declared further down. Because each setter calls this, one change
      /// refreshes the reported errors of all properties, not only its own.
      /// </summary>
      protected override void Validate()
      {
         ValidateIsSourceLabelVisible();
         ValidateIsTargetLabelVisible();
         ValidateWaypointsAsString();
         ValidateEdgeLabelX();
         ValidateEdgeLabelY();
         ValidateSourceLabelX();
         ValidateSourceLabelY();
         ValidateTargetLabelX();
         ValidateTargetLabelY();
         ValidateSourceLabelAnchor();
         ValidateTargetLabelAnchor();
         ValidateEdgeLabelAnchor();
         ValidateCurrentEdgeJoinKind();
         ValidateStereoTypeName();
         ValidateSourceNodeId();
         ValidateTargetNodeId();
         ValidateStereoTypeId();
         ValidateSourceNodeIntermediaryId();
         ValidateTargetNodeIntermediaryId();
         ValidateActivityFlow();
         ValidateSemanticElement();
         ValidateIsEdgeLabelVisible();
      }

      /// <summary>
      /// Each Validate helper computes the error for one property and passes it to
      /// SetValidationError under that property's name. In this class the error is null in every
      /// helper.
      /// </summary>
      private void ValidateIsSourceLabelVisible()
      {
         string error = null;
                     
         SetValidationError("IsSourceLabelVisible", error);
      }
      private void ValidateIsTargetLabelVisible()
      {
         string error = null;
                     
         SetValidationError("IsTargetLabelVisible", error);
      }
      private void ValidateWaypointsAsString()
      {
         string error = null;
                     
         SetValidationError("WaypointsAsString", error);
      }
      private void ValidateEdgeLabelX()
      {
         string error = null;
                     
         SetValidationError("EdgeLabelX", error);
      }
      private void ValidateEdgeLabelY()
      {
         string error = null;
                     
         SetValidationError("EdgeLabelY", error);
      }
      private void ValidateSourceLabelX()
      {
         string error = null;
                     
         SetValidationError("SourceLabelX", error);
      }
      private void ValidateSourceLabelY()
      {
         string error = null;
                     
         SetValidationError("SourceLabelY", error);
      }
      private void ValidateTargetLabelX()
      {
         string error = null;
                     
         SetValidationError("TargetLabelX", error);
      }
      private void ValidateTargetLabelY()
      {
         string error = null;
                     
         SetValidationError("TargetLabelY", error);
      }
      private void ValidateSourceLabelAnchor()
      {
         string error = null;
                     
         SetValidationError("SourceLabelAnchor", error);
      }
      private void ValidateTargetLabelAnchor()
      {
         string error = null;
                     
         SetValidationError("TargetLabelAnchor", error);
      }
      private void ValidateEdgeLabelAnchor()
      {
         string error = null;
                     
         SetValidationError("EdgeLabelAnchor", error);
      }
      private void ValidateCurrentEdgeJoinKind()
      {
         string error = null;
                     
         SetValidationError("CurrentEdgeJoinKind", error);
      }
      private void ValidateStereoTypeName()
      {
         string error = null;
                     
         SetValidationError("StereoTypeName", error);
      }
      private void ValidateSourceNodeId()
      {
         string error = null;
                     
         SetValidationError("SourceNodeId", error);
      }
      private void ValidateTargetNodeId()
      {
         string error = null;
                     
         SetValidationError("TargetNodeId", error);
      }
      private void ValidateStereoTypeId()
      {
         string error = null;
                     
         SetValidationError("StereoTypeId", error);
      }
      private void ValidateSourceNodeIntermediaryId()
      {
         string error = null;
                     
         SetValidationError("SourceNodeIntermediaryId", error);
      }
      private void ValidateTargetNodeIntermediaryId()
      {
         string error = null;
                     
         SetValidationError("TargetNodeIntermediaryId", error);
      }
      private void ValidateActivityFlow()
      {
         string error = null;
                     
         SetValidationError("ActivityFlow", error);
      }
      /// <summary>
      /// Extends the base list with the ActivityFlow child, so traversals over children also reach
      /// the semantic element.
      /// </summary>
      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();
         children.Add(_activityFlow);
         return children;
      }

      /// <summary>
      /// Restores a child by property name. The ActivityFlow slot is written to the field directly,
      /// bypassing the setter, so neither Validate nor an event runs. Any other name is handled by
      /// the base class.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         if (propertyName == "ActivityFlow")
         {
            // The cast throws InvalidCastException if a child of another type arrives under this
            // name.
            _activityFlow = (ActivityControlLinkSingleSemanticViewModel)childViewModel;
         }
         else 
         {   
            base.AddChild(childViewModel, propertyName);
         }

         // Both branches end here, so the restored child always gets this edge as its parent.
         childViewModel.SetParentViewModel(this);
      }
      
      protected override void CopyFromViewData(ViewData viewData)
      {
         // The cast requires an ActivityControlLinkViewData; any other ViewData throws
         // InvalidCastException.
         var realViewData = (ActivityControlLinkViewData)viewData;
         // Assigning through the properties means each value that differs from the current one
         // triggers its setter's validation and change event, giving one event per changed
         // property.
         IsSourceLabelVisible=realViewData.IsSourceLabelVisible;
         IsTargetLabelVisible=realViewData.IsTargetLabelVisible;
         WaypointsAsString=realViewData.WaypointsAsString;
         EdgeLabelX=realViewData.EdgeLabelX;
         EdgeLabelY=realViewData.EdgeLabelY;
         SourceLabelX=realViewData.SourceLabelX;
         SourceLabelY=realViewData.SourceLabelY;
         TargetLabelX=realViewData.TargetLabelX;
         TargetLabelY=realViewData.TargetLabelY;
         SourceLabelAnchor=realViewData.SourceLabelAnchor;
         TargetLabelAnchor=realViewData.TargetLabelAnchor;
         EdgeLabelAnchor=realViewData.EdgeLabelAnchor;
         CurrentEdgeJoinKind=realViewData.CurrentEdgeJoinKind;
         // TargetNodeId is assigned before SourceNodeId, so the first Validate call sees the new
         // target together with the old source.
         TargetNodeId=realViewData.TargetNodeId;
         SourceNodeId=realViewData.SourceNodeId;
         // The stereotype pair is assigned through internal setters; it flows in from view data
         // but is not copied back out.
         StereoTypeName=realViewData.StereoTypeName;
         StereoTypeId=realViewData.StereoTypeId;
         SourceNodeIntermediaryId=realViewData.SourceNodeIntermediaryId;
         TargetNodeIntermediaryId=realViewData.TargetNodeIntermediaryId;
         IsEdgeLabelVisible=realViewData.IsEdgeLabelVisible;
         

         // A null ActivityFlow in the view data clears the child. Otherwise GetOrCreate supplies
         // the view model for that view data, with this edge passed in, and the ActivityFlow
         // setter then links it as a child.
         ActivityFlow =realViewData.ActivityFlow==null?null:ViewModelFactory.GetOrCreate<ActivityControlLinkSingleSemanticViewModel>(this, realViewData.ActivityFlow);

 }

      /// <summary>
      /// The stereotype fields are not written back here; they are copied only inward.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         // The cast throws InvalidCastException for a view data of another type.
         var realViewData = (ActivityControlLinkViewData)viewData;
         realViewData.IsSourceLabelVisible=IsSourceLabelVisible;
         realViewData.IsTargetLabelVisible=IsTargetLabelVisible;
         realViewData.WaypointsAsString=WaypointsAsString;
         realViewData.EdgeLabelX=EdgeLabelX;
         realViewData.EdgeLabelY=EdgeLabelY;
         realViewData.SourceLabelX=SourceLabelX;
         realViewData.SourceLabelY=SourceLabelY;
         realViewData.TargetLabelX=TargetLabelX;
         realViewData.TargetLabelY=TargetLabelY;
         realViewData.SourceLabelAnchor=SourceLabelAnchor;
         realViewData.TargetLabelAnchor=TargetLabelAnchor;
         realViewData.EdgeLabelAnchor=EdgeLabelAnchor;
         realViewData.CurrentEdgeJoinKind=CurrentEdgeJoinKind;
         realViewData.TargetNodeId=TargetNodeId;
         realViewData.SourceNodeId=SourceNodeId;
         // The child is converted back through its own GetViewData, so the ActivityFlow subtree is
         // written out together with the edge.
         realViewData.ActivityFlow=ActivityFlow == null ? null : ActivityFlow.GetViewData<ActivityControlLinkSingleSemanticViewData>(); 
         realViewData.SourceNodeIntermediaryId=SourceNodeIntermediaryId;
         realViewData.TargetNodeIntermediaryId=TargetNodeIntermediaryId;
         realViewData.IsEdgeLabelVisible=IsEdgeLabelVisible;
         
      }

      /// <summary>
      /// Lazily yields, in order, the edge's own id, then the source, target and stereotype ids,
      /// skipping any that are null. An edge not yet connected therefore reports fewer ids.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (SourceNodeId != null)
         {
            yield return SourceNodeId;
         }
         if (TargetNodeId != null)
         {
            yield return TargetNodeId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
      }
      /// <summary>
      /// Returns true only when the node's entity type id is one of six activity node types:
      /// action, fork/join, decision, initial, final and flow final. A node of any other type
      /// yields false. sourceNode must not be null, because its EntityId is read without a check.
      /// </summary>
      public static bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
      {
          bool result = true;
          // The value is true only if it matches one of the six names exactly; the string
          // comparison is ordinal and case-sensitive.
          if (sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityActionNode" && sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityForkJoinNode" && sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityDecisionNode" && sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityInitialNode" && sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityFinalNode" && sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityFlowFinalNode")
          {
              result = false;
          }
          return result;
      }
      /// <summary>
      /// Accepts the same six target types as CanHaveAsSourceNode. sourceNode is never read, so the
      /// result depends on the target alone; for example, a decision-node target returns true
      /// whatever the source is.
      /// </summary>
      public static bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
      {
          bool result = true;
          if (targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityActionNode" && targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityForkJoinNode" && targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityDecisionNode" && targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityInitialNode" && targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityFinalNode" && targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityFlowFinalNode")
          {
              result = false;
          }
          return result;
      }

   /// <summary>
   /// Exposes ActivityFlow under the framework's generic semantic-element slot. The setter casts,
   /// so a view model of another type throws InvalidCastException. It goes through the ActivityFlow
   /// setter, so parent linking, validation and notification all apply.
   /// </summary>
   public override ViewModel SemanticElement
   { 
      get
      {
         return ActivityFlow;
      }
      set 
      {
         ActivityFlow = (ActivityControlLinkSingleSemanticViewModel)value;
      }
   }

   /// <summary>
   /// Called from Validate like the other helpers; it reports under the name SemanticElement, not
   /// ActivityFlow.
   /// </summary>
   private void ValidateSemanticElement()
   {
      string error = null;
                  
      SetValidationError("SemanticElement", error);
   }

       /// <summary>
       /// Same change-guarded pattern as the other label flags: validation runs first, then the
       /// event.
       /// </summary>
       public override bool IsEdgeLabelVisible
{
   get
   {
      return _isEdgeLabelVisible;
   }
   set
   {
      if (_isEdgeLabelVisible != value)
      {
         bool oldisedgelabelvisible = _isEdgeLabelVisible;
         _isEdgeLabelVisible = value;          
         
         Validate();                     
         FirePropertyChanged("IsEdgeLabelVisible");
     }
   }      
}

/// <summary>
/// The last validator that Validate calls; it reports under IsEdgeLabelVisible.
/// </summary>
private void ValidateIsEdgeLabelVisible()
{
   string error = null;
               
   SetValidationError("IsEdgeLabelVisible", error);
}

   }
}
