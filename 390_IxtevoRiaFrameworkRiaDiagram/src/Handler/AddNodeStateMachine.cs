/*
 * Drives the interactive placement of a new node on a diagram. Mouse moves create and reposition a
 * temporary node. A left click either opens a plain node dialog and saves, or opens a form-based
 * dialog without saving here. A right-button-up, a leave or a failure discards the temporary node.
 * Derived classes supply the temporary node, its positioning, the dialogs and the entity type used
 * to look up forms, while this class keeps the temporary node, active form and dialog across
 * calls. InitAvailableForms must run before GetOrCreateTempNode or GetOrCreateNodeDialog, because
 * both read AvailableForms.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// The new() constraint lets CreateNode instantiate the node view model directly before
    /// initialising it against the diagram.
    /// </summary>
    public abstract class AddNodeStateMachine<TNodeViewModel> : BaseAddNodeStateMachine, IDiagramAddHandler, IDiagramAddNodeStateMachine, INotifyPropertyChanged
        where TNodeViewModel : GraphNodeViewModel, new()
    {
        /// <summary>
        /// Move calls this whenever TmpNode is null or no longer found in Diagram.Nodes; Move
        /// tolerates a null result.
        /// </summary>
        protected abstract TNodeViewModel CreateTmpNode();

        /// <summary>
        /// When called from Move the point is already divided by the diagram zoom, while
        /// SetTempNodePosition forwards its argument unchanged.
        /// </summary>
        protected abstract void SetTmpNodePosition(SemanticPoint mousePosition);

        private IFormInfo _activeForm;
        private ObservableCollection<IFormInfo> _availableForms;

        /// <summary>
        /// Being static in a generic class, each closed TNodeViewModel type gets its own field and
        /// its own static constructor run.
        /// </summary>
        protected static IFormDiagramService _formDiagramService;

        /// <summary>
        /// Written by Move from the overlap constraint; LeftButtonDown returns Unhandled while it
        /// is false.
        /// </summary>
        private bool _isNodePositionValid;
        /// <summary>
        /// Set while a left click is handled so that Move and Leave return Handled without touching
        /// the temporary node or cursor.
        /// </summary>
        private bool _isProcessing;

        /// <summary>
        /// Takes the first exported non-abstract class implementing IFormDiagramService across the
        /// listed search options and creates it through its public parameterless constructor; if
        /// none is found, it has no such constructor or anything throws, the field stays null.
        /// </summary>
        static AddNodeStateMachine()
        {
            try
            {
                var formDiagramServiceTypeInfo = AssemblyReader
                    .GetExportedNonAbstractClasses(new[] { typeof(IFormDiagramService) }, new[] { default(AssemblySearchOption), AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.ApplicationSubDirectories })?
                    .FirstOrDefault();
                if (formDiagramServiceTypeInfo == null)
                {
                    return;
                }
                _formDiagramService = formDiagramServiceTypeInfo.Type?.GetConstructor(Type.EmptyTypes)?.Invoke(null) as IFormDiagramService;
            }
            catch
            {
                // ignored
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void FirePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public IFormInfo ActiveForm
        {
            get => _activeForm;
            set
            {
                // Reference comparison, so assigning the same instance raises no PropertyChanged.
                if (_activeForm == value) return;
                _activeForm = value;
                FirePropertyChanged(nameof(ActiveForm));
            }
        }

        public ObservableCollection<IFormInfo> AvailableForms
        {
            get => _availableForms;
            set
            {
                if (_availableForms == value) return;
                _availableForms = value;
                FirePropertyChanged(nameof(AvailableForms));
            }
        }

        protected DiagramViewModel Diagram { get; set; }
        protected TNodeViewModel TmpNode { get; set; }

        protected ViewModel Dialog { get; private set; }

        /// <summary>
        /// Passed as the full type name to the form lookup in InitAvailableForms; derived classes
        /// override it to select their forms.
        /// </summary>
        protected virtual string SemanticEntityType => null;

        /// <summary>
        /// Clears the temporary node and dialog references without removing a temporary node
        /// already added to the diagram.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel)
        {
            Diagram = diagramViewModel;
            TmpNode = null;
            Dialog = null;
        }

        /// <summary>
        /// Replaces the whole collection and makes the first form active, or null when the service
        /// returns no forms.
        /// </summary>
        public void InitAvailableForms()
        {
            var availableFormInfos = _formDiagramService.GetFormInfosByFullTypeName(SemanticEntityType, this);
            AvailableForms = new ObservableCollection<IFormInfo>(availableFormInfos);
            ActiveForm = AvailableForms.FirstOrDefault();
        }

        public GraphNodeViewModel GetOrCreateTempNode(string formId)
        {
            // A null id becomes empty so SetActiveFormById can call Equals on it; an unmatched id
            // falls back to the first form.
            formId ??= string.Empty;
            SetActiveFormById(formId);

            // An existing temporary node is reused as is; unlike Move, no check is made that it is
            // still in the diagram.
            TmpNode ??= CreateTmpNode();
            return TmpNode;
        }

        public void SetTempNodePosition(SemanticPoint semanticPoint)
        {
            SetTmpNodePosition(semanticPoint);
        }

        public ViewModel GetOrCreateNodeDialog(string formId, bool areModifierKeyPressed)
        {
            formId ??= string.Empty;
            if (Dialog != null)
            {
                // Compared with ActiveForm before it is updated. Example: a dialog built for form
                // "A" and a call with "B" drops the dialog; a call with "A" plus a modifier key
                // drops it only when it is a form dialog, so a plain dialog is built instead.
                var formHasChanged = !formId.Equals(ActiveForm?.FormEntityId?.Id);
                var containsFormDialogModel = Dialog is IFormDialogModel;
                if (formHasChanged || (areModifierKeyPressed && containsFormDialogModel))
                {
                    Dialog = null;
                }
            }
            
            SetActiveFormById(formId);
            // ??= keeps a surviving dialog; a new one is a form dialog only when the active form
            // has an entity id and no modifier key is pressed.
            Dialog ??= ActiveForm?.FormEntityId != null && !areModifierKeyPressed ? CreateFormNodeDialog() : CreateNodeDialog();
            
            return Dialog;
        }

        private void SetActiveFormById(string formId)
        {
            // Yields null when AvailableForms is empty.
            var matchingForm = AvailableForms.FirstOrDefault(f => formId.Equals(f.FormEntityId?.Id));
            var firstForm = AvailableForms.FirstOrDefault();
            ActiveForm = matchingForm ?? firstForm;
        }

        public List<ViewModel> SaveValues()
        {
            return Save();
        }

        public void DeleteTempNodeFromDiagram()
        {
            DeleteTmpNodeFromDiagram();
        }

        /// <summary>
        /// The node is initialised with the diagram's entity id and added under the owner
        /// collection taken from the handler's context attribute.
        /// </summary>
        protected TNodeViewModel CreateNode()
        {
            var result = new TNodeViewModel();
            result.InitNew(Diagram.EntityId, Diagram);
            AddNodeToDiagram(result);
            return result;
        }

        private void AddNodeToDiagram(GraphNodeViewModel nodeViewModel)
        {
            var ownerCollectionName = OwnerPropertyName;
            Diagram.AddNode(nodeViewModel, ownerCollectionName);
        }

        protected virtual void DeleteTmpNodeFromDiagram()
        {
            // A node that already has an EntityId stays in the diagram; the TmpNode reference is
            // cleared in both cases.
            if (TmpNode != null && TmpNode.EntityId == null)
            {
                Diagram.RemoveNode(TmpNode);
            }
            TmpNode = null;
        }

        /// <summary>
        /// First throws when no context attribute names the runtime type of Diagram.
        /// </summary>
        protected string OwnerPropertyName => AddNodeHandlerDiagramContextAttribute.GetFromType(this.GetType())
            .First(d => d.DiagramViewModelTypeFullName == Diagram.GetType().FullName).OwnerCollectionName;

        protected virtual List<ViewModel> Save()
        {
            var ownerCollectionName = OwnerPropertyName;
            // Inserts the temporary node under the owner collection and returns the resulting view
            // model as a one-element list.
            var projectNode = ViewModelService.InsertViewModelAndQueryResult<TNodeViewModel>(Diagram, TmpNode,
                ownerCollectionName, conversationData: null);
            return new List<ViewModel>() {projectNode};
        }

        protected virtual ViewModel CreateNodeDialog()
        {
            return null;
        }

        protected virtual ViewModel CreateFormNodeDialog()
        {
            return null;
        }

        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            if (semanticEventParams is not MouseMoveEventParams moveEventParams ||
                moveEventParams.ViewModel is not DiagramViewModel)
            {
                return HandlerResponse.Unhandled;
            }
            // Moves during click handling are consumed so the temporary node is not recreated or
            // moved under an open dialog.
            if (_isProcessing)
            {
                return HandlerResponse.Handled;
            }
            var mousePosition = moveEventParams.SemanticPoint;

            // Taken from each event, so the handler follows whichever diagram the mouse is over.
            Diagram = moveEventParams.ViewModel as DiagramViewModel;
            try
            {
                // Matching is by InstanceId; a temporary node removed from the diagram elsewhere
                // is replaced by a fresh one.
                if (TmpNode == null || Diagram.Nodes.FirstOrDefault(n => n.InstanceId.Equals(TmpNode.InstanceId)) == null)
                {
                    TmpNode = CreateTmpNode();
                }
                
                // Converts to unzoomed coordinates, e.g. zoom 2 and point (200, 100) give (100,
                // 50).
                mousePosition.X /= Diagram.Zoom;
                mousePosition.Y /= Diagram.Zoom;
                SetTmpNodePosition(mousePosition);
                // Checked after positioning because CreateTmpNode may have returned null.
                if (TmpNode == null)
                {
                    return HandlerResponse.Handled;
                }
                _isNodePositionValid = TmpNode.SatisfiesNodeOverlapConstraint();
                if (_isNodePositionValid)
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.ToolOverlapDiagramNode, TmpNode.GetType());
                }
                else
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.ToolOverlapDiagramNodeConstraint, TmpNode.GetType());
                }
            }
            catch
            {
                // Any failure while moving abandons the placement, removing the temporary node and
                // the override cursor.
                Cancel();
            }

            return HandlerResponse.Handled;
        }

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // A click counts only after a move has produced a temporary node at a position meeting
            // the overlap constraint.
            if (semanticEventParams is not LeftButtonDownEventParams leftButtonDownEventParams ||
                TmpNode == null ||
                !_isNodePositionValid ||
                leftButtonDownEventParams.ViewModel is not DiagramViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            ViewModelService.CursorService.DeleteOverrideCursor();
            if (!_isProcessing)
            {
                _isProcessing = true;
                if (_isNodePositionValid)
                {
                    try
                    {
                        // No form, or Ctrl or Shift held, takes the plain dialog and saves here;
                        // otherwise the form dialog is shown and this method calls no Save.
                        if (ForceShowDialog(ActiveForm, semanticEventParams.ModifierKeys))
                        {
                            Dialog = CreateNodeDialog();
                            ShowDialogAndSave(leftButtonDownEventParams);
                        }
                        else
                        {
                            Dialog = CreateFormNodeDialog();
                            SetupFormAsModal();
                            ShowDialog(leftButtonDownEventParams);
                        }
                    }
                    catch (ValidationException e)
                    {
                        // Each handler resets the cursor and reports to ErrorProvider; validation
                        // messages are wrapped in a GeneralError with an empty second argument.
                        ViewModelService.CursorService.ResetOverrideCursor();
                        ErrorProvider.Instance.AddError(new GeneralError(e.Message, ""));
                    }
                    catch (InsufficientAccessRightsException e)
                    {
                        ViewModelService.CursorService.ResetOverrideCursor();
                        ErrorProvider.Instance.AddError(e);
                    }
                    catch (Exception e)
                    {
                        ViewModelService.CursorService.ResetOverrideCursor();
                        ErrorProvider.Instance.AddError(e);
                    }
                    
                    finally
                    {
                        // Runs on success and failure alike, so every click ends the placement and
                        // the next move starts with a new temporary node.
                        DeleteTmpNodeFromDiagram();
                        TmpNode = null;
                        Dialog = null;
                        ViewModelService.CursorService.DeleteOverrideCursor();
                    }
                }
            }
            _isProcessing = false;
            // Overridable so derived handlers can return another response after a click.
            return SaveHandlerResponse;
        }

        private bool ForceShowDialog(IFormInfo activeForm, ModifierKeys modifierKeys)
        {
            // True when any bit of the expected keys is set in the input keys.
            static bool IsKeyPressed(ModifierKeys inputKeys, ModifierKeys expectedKeys) => (inputKeys & expectedKeys) > 0;

            // A form without an entity id cannot back a form dialog, so the plain dialog is
            // forced.
            if (activeForm?.FormEntityId == null)
            {
                return true;
            }

            return IsKeyPressed(modifierKeys, ModifierKeys.Control) || IsKeyPressed(modifierKeys, ModifierKeys.Shift);
        }
        
        private void SetupFormAsModal()
        {
            // Only form dialogs shown in a document pane are switched to the modal layout.
            if (Dialog is not IFormDialogModel formDialog) return;
            if (!formDialog.IsDocumentPane) return;

            formDialog.ForceModalFormLayout();
        }

        public virtual HandlerResponse SaveHandlerResponse => HandlerResponse.Handled;

        protected virtual void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            try
            {
                // A null Dialog is treated like a confirmed dialog.
                if (Dialog == null || ViewModelService.ViewService.ShowDialog(Dialog, eventParams.ContainerWindow, TmpNode))
                {                
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.New, TmpNode.GetType());
                }
            }
            finally
            {
                // Resets the cursor even when showing the dialog throws; the exception then
                // reaches the catch blocks of LeftButtonDown.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected void ShowDialogAndSave(LeftButtonDownEventParams eventParams)
        {
            try
            {
                // A null Dialog means the node is saved without showing anything; a declined
                // dialog skips Save.
                if (Dialog == null || ViewModelService.ViewService.ShowDialog(Dialog, eventParams.ContainerWindow, TmpNode))
                {
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.New, TmpNode.GetType());
                    Save();
                }
            }
            finally
            {
                // The New cursor lasts through Save and is reset here even if Save throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        [SemanticEventHandler(SemanticEvents.MouseLeave)]
        public override HandlerResponse Leave(BaseSemanticEventParams semanticEventParams)
        {
            if ((semanticEventParams is not LeaveEventParams leaveSematicParams) ||
                !(leaveSematicParams.ViewModel is DiagramViewModel))
            {
                return HandlerResponse.Unhandled;
            }

            // A leave during click handling keeps the temporary node, which the click's finally
            // block removes.
            if (_isProcessing)
            {
                return HandlerResponse.Handled;
            }

            if (TmpNode != null)
            {
                DeleteTmpNodeFromDiagram();
                TmpNode = null;
            }
            ViewModelService.CursorService.DeleteOverrideCursor();
            return HandlerResponse.Handled;
        }

        public void BringToFront(DiagramViewModel diagram, GraphNodeViewModel graphNode)
        {
            // Bringing a node forward is refused with an exception once the diagram's
            // z-index-relevant node count reaches 32667.
            if (diagram.GetCountOfZIndexRelevantNodes() < 32667)
            {
                diagram.BringToFront(graphNode);
            }
            else
            {
                throw new InvalidOperationException("You can not add further Nodes, because the Maximum is reached.");
            }
        }

        bool IDiagramAddHandler.IsParentDiagramViewModelType(Type diagramViewModelType)
        {
            if (diagramViewModelType == null)
            {
                throw new ArgumentNullException(nameof(diagramViewModelType));
            }

            // Only attributes declared directly on the runtime handler type count, since
            // inheritance is off; matching is by full type name.
            AddNodeHandlerDiagramContextAttribute[] contextAttributes = (AddNodeHandlerDiagramContextAttribute[])this.GetType().GetCustomAttributes(typeof(AddNodeHandlerDiagramContextAttribute), false);
            string diagramViewModelTypeFullName = diagramViewModelType.FullName;
            if (contextAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModelTypeFullName))
            {
                return true;
            }

            return false;
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseRightButtonUp)]
        public override HandlerResponse PreviewRightButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            // Returns Cancel rather than Handled after discarding the placement.
            Cancel();
            return HandlerResponse.Cancel;
        }

        public override void Cancel()
        {
            // The base cancellation runs before the temporary node and override cursor are
            // removed.
            base.Cancel();
            if (TmpNode != null)
            {
                DeleteTmpNodeFromDiagram();
                TmpNode = null;
            }
            ViewModelService.CursorService.DeleteOverrideCursor();
        }

        public virtual AccessKind GetRequiredAccessKind()
        {
            // Handlers require create access unless a derived class overrides this.
            return AccessKind.Create;
        }

        protected virtual IEnumerable<Filter> GetFilters()
        {
            // An empty filter list by default.
            return new List<Filter>();
        }

        public virtual bool HasRightToCreateSemanticElement()
        {
            // Allows creation unless a derived class overrides this.
            return true;
        }
    }
}
