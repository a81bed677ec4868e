using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für IDroppable-Extensions für RiaViewModels.
    /// </summary>
    public interface IViewModelDroppable : IViewModelExtension
    {
        /// <summary>
        /// Prüft ob der Dragvorgang gestartet werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="dropType">Der Typ für den Drag & Drop (Move, Copy, Link).</param>
        /// <returns>True, wenn das ViewModel und der Ziel ViewModeltyp für den gewünschten Typ verschoben werden kann.</returns>
        bool IsDraggable(ViewModel dragViewModel, DragDropType dropType);

        /// <summary>
        /// Prüft ob das übergebene Element vor der Zielzeile abgelegt werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType"></param>
        /// <returns>True, wenn über dieser Zeile gedropped werden darf; False wenn der Drop hier nicht erlaubt ist.</returns>
        bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Prüft ob das übergebene Element unter der Zielzelle abgelegt werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType"></param>
        /// <returns>True, wenn unter dieser Zeile gedropped werden darf; False wenn der Drop hier nicht erlaubt ist.</returns>
        bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Prüft ob das übergebene Element auf der Node abgelegt und diese verschoben werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType"></param>
        /// <returns>True, wenn über dieser Zelle gedropped werden darf; False wenn der Drop hier nicht erlaubt ist.</returns>
        bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Der ViewModeltyp der gezogen werden darf.
        /// </summary>
        System.Type AcceptedDragViewModelType
        {
            // Together with AcceptedTargetViewModelType, this selects the extension for a drag and
            // target pair.
            get;
        }

        /// <summary>
        /// Der ViewModeltyp auf den Gedropped werden darf.
        /// </summary>
        System.Type AcceptedTargetViewModelType
        {
            // Type of the view model that receives the drop.
            get;
        }

        /// <summary>
        /// Kopieren wird vom ViewModell für DragDrop unterstützt.
        /// </summary>
        bool IsCopyAllowed { get; }

        /// <summary>
        /// Verweisen wird vom ViewModell für DragDrop unterstützt.
        /// </summary>
        bool IsLinkAllowed { get; }

        /// <summary>
        /// Das ViewModel unterstützt Multi-Drop
        /// </summary>
        bool IsMultiDropAllowed { get; }

        /// <summary>
        /// Die Extension wird abhängig vom Kontext des TreeViews geladen.
        /// </summary>
        bool IsSessionContextIndependent { get; }

        /// <summary>
        /// Liste der Entity-Typen, für die die Extensionmethode unabhängig vom TreeView-Kontext aufgerufen werden soll
        /// (nur sinnvoll, wenn Extension nicht abhängige vom Kontext ist!, Standardwert ist null).
        /// </summary>
        IEnumerable<string> AllowedContextIndependentEntityTypes { get; }

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen für eine Kopie.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredDragViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// DragViewModel mind. Berechtigung gefordert, damit das Kopieren auf dem Drag-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasDragViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen für eine Kopie.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredTargetViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// TargetViewModel mind. Berechtigung gefordert, damit das Kopieren auf dem Target-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasTargetViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// DragViewModel mind. Berechtigung gefordert, damit das Verschieben auf dem Drag-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasDragViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// TargetViewModel mind. Berechtigung gefordert, damit das Verschieben auf dem Target-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen für eine Kopie.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredDragViewModelAccessKindForCopyAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// DragViewModel mind. Berechtigung gefordert, damit das Kopieren auf dem Drag-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasDragViewModelFunctionalScopeRightForCopyAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen für eine Kopie.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredTargetViewModelAccessKindForCopyAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// TargetViewModel mind. Berechtigung gefordert, damit das Kopieren auf dem Target-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasTargetViewModelFunctionalScopeRightForCopyAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredDragViewModelAccessKindForMoveAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// DragViewModel mind. Berechtigung gefordert, damit das Verschieben auf dem Drag-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasDragViewModelFunctionalScopeRightForMoveAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredTargetViewModelAccessKindForMoveAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// TargetViewModel mind. Berechtigung gefordert, damit das Verschieben auf dem Target-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasTargetViewModelFunctionalScopeRightForMoveAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen für eine Kopie.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredDragViewModelAccessKindForCopyBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// DragViewModel mind. Berechtigung gefordert, damit das Kopieren auf dem Drag-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasDragViewModelFunctionalScopeRightForCopyBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen für eine Kopie.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredTargetViewModelAccessKindForCopyBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// TargetViewModel mind. Berechtigung gefordert, damit das Kopieren auf dem Target-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasTargetViewModelFunctionalScopeRightForCopyBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredDragViewModelAccessKindForMoveBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        AccessKind GetRequiredTargetViewModelAccessKindForMoveBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Drag-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// DragViewModel mind. Berechtigung gefordert, damit das Verschieben auf dem Drag-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasDragViewModelFunctionalScopeRightForMoveBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);

        /// <summary>
        /// Hier wird die erforderliche Berechtigung für den Target-Viewmodel abgegriffen: In welchem FunctionScope hat das
        /// TargetViewModel mind. Berechtigung gefordert, damit das Verschieben auf dem Target-ViewModel funktional zulässig ist
        /// (es kann entweder beim TargetVM, beim DragVM oder bei beiden die Berechtigung geprüft werden. Beispiele:
        /// Analoge Dokumente sollen grundsätzlich an einem Knoten eingebunden werden können wenn auf dem Knoten nur RIGHT_WRITE besteht.
        /// Elemente sollen nur auf Knoten eingebunden werden können, auf denen dem Benutzer RIGHT_STRUCTURE gewährt wird.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <param name="dropType">Drag-Drop-Art.</param>
        /// <returns>Liefert die AccessKind des Dragviewmodels für einen gegebenen Drag-Drop-Vorgang.</returns>
        bool HasTargetViewModelFunctionalScopeRightForMoveBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType);
    }
}
