/*
 * Lets a user add an object node through a dialog rather than by a plain drop. CreateTmpNode
 * builds a preview node that carries an object-node semantic element when the host is an
 * ActivityDiagramWindowModel. CreateNodeDialog opens a dialog model over the preview node, limited
 * by GetFilters to stereotypes in the object hierarchy, and preselects the object stereotype. It
 * then copies later name and stereotype edits from the dialog onto the preview node. Save persists
 * the dialog model, not the preview node, either directly or through a service operation when
 * regions or lanes contain the node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
    /// <summary>
    /// Binds this handler to the activity diagram window model and its ActivityObjectNodes
    /// collection.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityObjectNodes")]
    public class AddActivityObjectNodeStateMachine : AddNodeStateMachine<ActivityObjectNodeViewModel>
    {
        #region Diagram-Specific

        protected override ActivityObjectNodeViewModel CreateTmpNode()
        {
            var node = CreateNode();
            // On another diagram type, the preview node has no semantic element, and the mirroring
            // handlers in CreateNodeDialog would then reach a null ActivityElement.
            if (this.Diagram is ActivityDiagramWindowModel)
            {
                node.ActivityElement = new ActivityObjectNodeSemanticViewModel();
                node.ActivityElement.InitNew(this.Diagram.OwnerEntityId, node);
                this.Diagram.BringToFront(node);
            }
            return node;
        }

        protected override ViewModel CreateNodeDialog()
        {
            // GetFilters narrows the dialog's AvailableStereoTypes to the object hierarchy before
            // the lookup below searches it.
            var dialogModel = ViewModelService.InitViewModel<ActivityObjectNodeDialogModel>(Diagram, 0, GetFilters());
            // Requires TmpNode to be set already, because the dialog copies its bounds and
            // z-order.
            SetNodeDialogPosition(TmpNode, dialogModel);

            //Stedreotype specific initialisation
            var stereoType = dialogModel.ActivityElement.Element.AvailableStereoTypes.FirstOrDefault(st => st.Name == STEREOTYPE.MODEL_ACTIVITY_OBJECT);
            // If the object stereotype is absent from the filtered list, StereoTypeId keeps the
            // value the dialog model was initialised with.
            if (stereoType != null)
            {
                // This assignment runs before the StereoTypeId handler below is subscribed, so
                // that handler does not copy the preselected value onto the preview.
                dialogModel.ActivityElement.Element.StereoTypeId = stereoType.EntityId;
            }
            // Each Name change in the dialog is copied straight to the preview node's semantic
            // element, so the diagram shows the name while it is typed.
            dialogModel.ActivityElement.PropertyChanged += (sender,e) =>
                                                                               {
                                                                                   if (e.PropertyName == "Name")
                                                                                                                   TmpNode.ActivityElement.Name= dialogModel.ActivityElement.Name;
                                                                               };

            // Maps a stereotype id chosen in the dialog back to its entry, so the preview can get
            // both the id and the name.
            dialogModel.ActivityElement.Element.PropertyChanged += (sender, e) =>
                                                                                {
                                                                                    if (e.PropertyName == "StereoTypeId")
                                                                                    {
                                                                                        // Nothing is mirrored if the new StereoTypeId is absent
                                                                                        // from AvailableStereoTypes.
                                                                                        var st =
                                                                                            dialogModel.ActivityElement.Element
                                                                                                       .AvailableStereoTypes.FirstOrDefault(
                                                                                                           st2 => st2.EntityId == dialogModel.ActivityElement.Element.StereoTypeId);
                                                                                                             
                                                                                        if (st != null)
                                                                                            TmpNode.ActivityElement.SetStereoType(st.EntityId, st.Name);
                                                                                    }
                                                                                };

            // Returns the dialog with both handlers attached; they read TmpNode each time they
            // fire, not when they were subscribed.
            return dialogModel;
        }

        protected override List<ViewModel> Save()
        {
            var returnCollection = new List<ViewModel>();
            // The preview node's position decides the containing regions or lanes, even though the
            // dialog model is what gets saved.
            var regionOrLanes = Diagram.GetNodeContainingRegionOrLane(TmpNode);
            if (regionOrLanes.Count == 0)
            {

                // Saves the dialog model, so values entered in the dialog are persisted; the
                // preview node only mirrors them. The returned list stays empty on both routes.
                ViewModelService.InsertViewModelAndQueryResult<ActivityObjectNodeViewModel>(Diagram, Dialog, OwnerPropertyName);
                return returnCollection;
            }
            else
            {
                // The dialog model goes last, after the containers, in the list passed to the
                // service operation.
                regionOrLanes.Add(Dialog);
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService", "AddObjectNodeWithNodeReferences", Diagram, regionOrLanes, new Collection<ViewModel> { Diagram });
                return returnCollection;
            }
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Rounding half to even puts a pointer at 250.5, 99.2 at 250, 99.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Places the dialog exactly over the preview node: same position, size and z-order.
        /// </summary>
        void SetNodeDialogPosition(ActivityObjectNodeViewModel tmpNodeViewModel, ActivityObjectNodeDialogModel dialogModel)
        {
            dialogModel.BaseNodeDialog.X = tmpNodeViewModel.X;
            dialogModel.BaseNodeDialog.Y = tmpNodeViewModel.Y;

            dialogModel.BaseNodeDialog.Width = tmpNodeViewModel.Width;
            dialogModel.BaseNodeDialog.Height = tmpNodeViewModel.Height;
            dialogModel.BaseNodeDialog.ZIndex = tmpNodeViewModel.ZIndex;
        }

        /// <summary>
        /// Returns one filter over the IStereoType collection AvailableStereoTypes, which keeps
        /// only stereotypes in the ModelActivityObject hierarchy.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters()
        {
            return new[]
                       {
                           new Filter
                               {
                                   ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
                                   CollectionName = "AvailableStereoTypes",
                                   Condition = new PredicateCondition
                                                   {
                                                       PredicateType = "StereoTypeIsInHierarchyOf",
                                                       Param = "ModelActivityObject"
                                                   }
                               }
                       };
        }

        #endregion

        #region Objectif-specific

        public override bool HasRightToCreateSemanticElement()
        {
            // Allows creation only when the user has access to the object stereotype.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityObject");
        }

        /// <summary>
        /// The fork/join handler returns the same entity type name.
        /// </summary>
        protected override string SemanticEntityType
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement";
            }
        }

        /// <summary>
        /// Hides the base Dialog with a typed view; the as cast yields null instead of throwing
        /// when the base dialog is of another type.
        /// </summary>
        private ActivityObjectNodeDialogModel Dialog { get { return base.Dialog as ActivityObjectNodeDialogModel; } }

        #endregion
    }
}
