using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Answer of a confirmation or dialog; ViewService maps message box results to it by name.
    /// </summary>
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    /// <summary>
    /// Icon of a confirmation.
    /// </summary>
    public enum ConfirmImage
    {
        None,
        Question,
        Exclamation
    }

    /// <summary>
    /// A view model shown as a dialog; the action receives the saved result.
    /// </summary>
    public interface IDialogModel
    {
        Action<ViewModel> ProcessResultAction { get; set; }
    }

    /// <summary>
    /// A dialog that supplies its own size; zero or less keeps the measured size.
    /// </summary>
    public interface IResizableDialogModel
    {
        long GetCustomWidth();
        long GetCustomHeight();
    }

    /// <summary>
    /// A dialog opened for another entity than its own (its dialog context).
    /// </summary>
    public interface IExtendedDialogModel : IDialogModel
    {
        EntityId ContextEntityId { get; }
        bool DialogSupportsContextMenus { get; }
    }

    /// <summary>
    /// A dialog built from a user designed form.
    /// </summary>
    public interface IFormDialogModel : IExtendedDialogModel
    {
        bool IsDocumentPane { get; }
        void ForceModalFormLayout();
        long InstanceId { get; }
        /// <summary>
        /// Kind of the form's layout container, the resource key its view is opened with.
        /// </summary>
        object ContainerKind { get; }
        string Tag { get; set; }
        EntityId ParentIdForCreateReference { get; set; }
        string CustomSaveServiceId { get; set; }
        string CustomSaveOperationId { get; set; }
        string CustomEditServiceId { get; set; }
        string CustomEditOperationId { get; set; }
        /// <summary>
        /// The view model the dialog was opened from, held weakly.
        /// </summary>
        WeakReference OwnerViewModel { get; set; }
        new EntityId ContextEntityId { get; set; }
        bool IsReadOnly { get; set; }
        string Name { get; }
        Func<EntityId, IGraphNodeElementViewModel> CreateNewNodeFunction { get; set; }
        IFormNodeView GetFormNodeView(IGraphNodeElementViewModel tmpNode, EntityId diagramEntityId, EntityId containingRegionOrLaneEntityId);
        void AddPropertyChangedAction<T>(string propertyName, Action<T, IGraphNodeElementViewModel> action, T defaultValue);
        void AddEnumPropertyChangedAction(string propertyName, Action<string, IGraphNodeElementViewModel> action, string defaultValue);
        void SetPropertyChangedActions(IGraphNodeElementViewModel node);
        bool ReinitDialogOnSaveAndNew { get; set; }
    }
}
