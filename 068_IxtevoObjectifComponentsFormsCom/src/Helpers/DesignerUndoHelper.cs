/*
 * Keeps a bounded, linear undo/redo history for a form designer, where each entry is a serialized
 * layout string plus plain snapshots of the form references. Add serializes the layout, skips the
 * entry if it matches the current one, cuts off any redo branch, drops the oldest entry when the
 * list is full, and moves the index to the new entry. Undo and Redo deserialize the neighbouring
 * entry and move the shared index only if that succeeds. ItemsChanged fires after each recorded
 * change, so the UI can re-read IsUndoPossible and IsRedoPossible.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EntityComponent.EntityEnums;
    using FormsViewModels;
    using FormsViewModels.Extensions;
    using RiaFramework.RiaViewData;

    /// <summary>
    /// The entry at _currentLayoutIndex is the layout now on screen. Undo restores the entry before
    /// it and Redo the entry after it.
    /// </summary>
    public class DesignerUndoHelper
    {
        /// <summary>
        /// Caps the history at 50 entries. It also sizes the list up front, so the list never grows
        /// past its first capacity.
        /// </summary>
        private const int MaxStoredLayoutCount = 50;
        /// <summary>
        /// -1 means empty. Otherwise it stays within 0 to Count - 1.
        /// </summary>
        private int _currentLayoutIndex = -1;
        private readonly List<DesignerUndoStep> _undoSteps = new List<DesignerUndoStep>(MaxStoredLayoutCount);

        public void Clear()
        {
            _currentLayoutIndex = -1;
            _undoSteps.Clear();
        }

        /// <summary>
        /// Raised after each recorded Add, Undo or Redo. Clear does not raise it.
        /// </summary>
        public event EventHandler<EventArgs> ItemsChanged;

        /// <summary>
        /// Convenience overload that snapshots the window's layout together with its child form
        /// references.
        /// </summary>
        public void Add(FormDesignerWindowModel designerWindow)
        {
            Add(designerWindow.Layout, designerWindow.ChildFormReferences);
        }

        /// <summary>
        /// formReferenceViewModels is enumerated several times: once here, then for Count and Any
        /// in the duplicate check.
        /// </summary>
        public void Add(FormLayoutViewModel layout, IEnumerable<FormReferenceViewModel> formReferenceViewModels)
        {
            var restoredFormReferences =
                new List<RestoredFormReference>();
            // The references are copied into plain objects so that the stored history does not
            // hold the live view models.
            foreach (FormReferenceViewModel formReferenceViewModel in formReferenceViewModels)
            {
                var restoredFormReferenceProperties =
                    new List<RestoredFormReferenceProperty>();
                foreach (QueryInstanceQueryPropertyViewModel queryProperty in formReferenceViewModel.QueryProperties)
                {
                    restoredFormReferenceProperties.Add(new RestoredFormReferenceProperty(queryProperty.DisplayName, queryProperty.ElementPositionPosition));
                }
                restoredFormReferences.Add(new RestoredFormReference(formReferenceViewModel.ControlName, formReferenceViewModel.ReferenceKind, formReferenceViewModel.QueryInstanceId, formReferenceViewModel.QueryInstanceName, formReferenceViewModel.HierarchicalQueryId, formReferenceViewModel.HierarchicalQueryName, formReferenceViewModel.FormId, restoredFormReferenceProperties));
            }
            DesignerUndoStep designerUndoStep;
            try
            {
                // Serialize(true) turns the whole layout into a string. History stores only
                // strings, and Undo/Redo rebuild the view model from them.
                designerUndoStep = new DesignerUndoStep(layout.Serialize(true), restoredFormReferences);
            }
            catch (Exception)
            {
                // If serialization fails, nothing is recorded and no event fires, so the caller
                // cannot tell that it failed.
                return;
            }

            // An index past the end leaves no valid current entry to compare with or branch from,
            // so nothing is recorded.
            if (_currentLayoutIndex >= _undoSteps.Count)
            {
                return;
            }

            // Se l'ultima cosa non era cambiata non aggiungere una nuova voce
            if (_undoSteps.Any())
            {
                // An entry counts as a duplicate only when the layout string matches exactly and
                // every stored reference also matches (the two checks below).
                if (_undoSteps[_currentLayoutIndex].LayoutAsString.Equals(designerUndoStep.LayoutAsString, StringComparison.InvariantCulture))
                {
                    // The counts must match first. Otherwise a removed or added reference could
                    // still pass the All/Any check below.
                    if (_undoSteps[_currentLayoutIndex].FormReferences.Count() == formReferenceViewModels.Count())
                    {
                        // The view model's ReferenceKind is compared with the stored QueryUsage,
                        // which the constructor filled from that same ReferenceKind. Names and
                        // query properties are not compared.
                        if (_undoSteps[_currentLayoutIndex].FormReferences.All(formRef => formReferenceViewModels.Any(otherRef => otherRef.ControlName == formRef.ControlName && otherRef.ReferenceKind == formRef.QueryUsage && otherRef.QueryInstanceId == formRef.QueryInstanceId && otherRef.HierarchicalQueryId == formRef.HierarchicalQueryId && otherRef.FormId == formRef.FormId)))
                        {
                            return;
                        }
                    }
                }
            }

            // Only when the index sits on the last of 50 entries is the oldest entry dropped. For
            // example, at Count 50 and index 49 this leaves Count 49. Index 49 then points just
            // past the end until the new entry is added there.
            if (_undoSteps.Count == MaxStoredLayoutCount && _currentLayoutIndex == _undoSteps.Count - 1)
            {
                _undoSteps.RemoveAt(0);
            }

            // Dopo che sono stato fatto Undo ho, ad esempio, la situazione A T S [U] V, dove [U] è l'utima in lista (detti Idx l'indice di U).
            // Se adesso vado a modificare il Layout ho, logicamente, una situazione di questo tipo Idx=A T S U [X] (ho cancellato all'indice Idx+1 i valori che sono a destra di U aggiungendo X (Idx+1)
            if (_currentLayoutIndex >= 0 && _currentLayoutIndex + 1 < _undoSteps.Count)
            {
                // Example: A T S U V with the index at 3 (U). The call removes 5 - 3 - 1 = 1 item
                // (V), leaving A T S U before X is appended.
                _undoSteps.RemoveRange(_currentLayoutIndex + 1, (_undoSteps.Count - _currentLayoutIndex) - 1);
            }

            _undoSteps.Add(designerUndoStep);

            // At the cap (index 49), the new entry lands at index 49 because the oldest entry was
            // removed. So the index already points at it and must not move.
            if (_currentLayoutIndex + 1 != MaxStoredLayoutCount)
            {
                // Incremento di uno se sto attualmente modificando (quindi non sono in undo-state) o se sto facendo undo state dove l'indice che mantengo è sempre Idx+1
                if (_currentLayoutIndex < 0 || _currentLayoutIndex == _undoSteps.Count - 2)
                {
                    // After any truncation the old index equals Count - 2. In the example, Count
                    // becomes 5 after adding X and the index moves from 3 to 4, onto X.
                    _currentLayoutIndex++;
                }
            }

            OnItemAddedEvent(new EventArgs());
        }

        /// <summary>
        /// The handler is copied to a local so that an unsubscribe between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnItemAddedEvent(EventArgs e)
        {
            EventHandler<EventArgs> handler = ItemsChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Returns null when undo is not possible or the stored layout cannot be deserialized. In
        /// both cases the index is left unchanged.
        /// </summary>
        public RestoredDesignerUndoStep Undo()
        {
            if (!IsUndoPossible)
            {
                return null;
            }

            // The previous entry is read before the index moves, so a failed deserialization
            // leaves the history position intact.
            DesignerUndoStep designerUndoStep = _undoSteps[_currentLayoutIndex - 1];
            FormLayoutViewModel deserializedLayout;
            try
            {
                deserializedLayout = designerUndoStep.LayoutAsString.Deserialize(true);
            }
            catch (Exception)
            {
                return null;
            }
            // The index is decremented only after the layout has been rebuilt successfully.
            _currentLayoutIndex--;

            OnItemAddedEvent(new EventArgs());
            return new RestoredDesignerUndoStep(deserializedLayout, designerUndoStep.FormReferences);
        }

        /// <summary>
        /// Redo mirrors Undo. It reads the next entry, returns null on failure and advances the
        /// index only on success.
        /// </summary>
        public RestoredDesignerUndoStep Redo()
        {
            if (!IsRedoPossible)
            {
                return null;
            }

            DesignerUndoStep designerUndoStep = _undoSteps[_currentLayoutIndex + 1];
            FormLayoutViewModel deserializedLayout;
            try
            {
                deserializedLayout = designerUndoStep.LayoutAsString.Deserialize(true);
            }
            catch (Exception)
            {
                return null;
            }
            _currentLayoutIndex++;

            OnItemAddedEvent(new EventArgs());
            return new RestoredDesignerUndoStep(deserializedLayout, designerUndoStep.FormReferences);
        }

        /// <summary>
        /// Index 0 is the oldest layout, and nothing lies before it. Count &gt; 1 rules out a
        /// history with a single entry.
        /// </summary>
        public bool IsUndoPossible
        {
            get
            {
                return _undoSteps.Count > 1 && _currentLayoutIndex > 0;
            }
        }

        /// <summary>
        /// True whenever entries remain after the current index. These are the ones a new Add would
        /// truncate.
        /// </summary>
        public bool IsRedoPossible
        {
            get
            {
                return _undoSteps.Count > 1 && _currentLayoutIndex < _undoSteps.Count - 1;
            }
        }

        #region Private classes

        /// <summary>
        /// One history entry, held privately. The layout lives only as its serialized string until
        /// Undo or Redo deserializes it again.
        /// </summary>
        private struct DesignerUndoStep
        {
            private readonly string _layoutAsString;
            private readonly IEnumerable<RestoredFormReference> _formReferences;

            public DesignerUndoStep(string layoutAsString, IEnumerable<RestoredFormReference> formReferences)
            {
                _layoutAsString = layoutAsString;
                _formReferences = formReferences;
            }

            public string LayoutAsString
            {
                get { return _layoutAsString; }
            }

            public IEnumerable<RestoredFormReference> FormReferences
            {
                get { return _formReferences; }
            }
        }

        #endregion

        /// <summary>
        /// What Undo and Redo hand back: a freshly deserialized layout plus the stored reference
        /// snapshots, for the caller to apply.
        /// </summary>
        public class RestoredDesignerUndoStep
        {
            private readonly FormLayoutViewModel _layout;
            private readonly IEnumerable<RestoredFormReference> _formReferences;

            public RestoredDesignerUndoStep(FormLayoutViewModel layout, IEnumerable<RestoredFormReference> formReferences)
            {
                _layout = layout;
                _formReferences = formReferences;
            }

            public FormLayoutViewModel Layout
            {
                get { return _layout; }
            }

            public IEnumerable<RestoredFormReference> FormReferences
            {
                get { return _formReferences; }
            }
        }

        /// <summary>
        /// A form reference's values as read at Add time, plus its query properties, so that
        /// references can be restored together with a layout.
        /// </summary>
        public class RestoredFormReference
        {
            private readonly string _controlName;
            private readonly FormReferenceKind? _queryUsage;
            private readonly EntityId _queryInstanceId;
            private readonly string _queryInstanceName;
            private readonly EntityId _hierarchicalQueryId;
            private readonly string _hierarchicalQueryName;
            private readonly EntityId _formId;
            private readonly IEnumerable<RestoredFormReferenceProperty> _queryProperties;

            public RestoredFormReference(string controlName, FormReferenceKind? queryUsage, EntityId queryInstanceId, string queryInstanceName, EntityId hierarchicalQueryId, string hierarchicalQueryName, EntityId formId, IEnumerable<RestoredFormReferenceProperty> queryProperties)
            {
                _controlName = controlName;
                _queryUsage = queryUsage;
                _queryInstanceId = queryInstanceId;
                _queryInstanceName = queryInstanceName;
                _hierarchicalQueryId = hierarchicalQueryId;
                _hierarchicalQueryName = hierarchicalQueryName;
                _formId = formId;
                // A null property list becomes an empty list, so QueryProperties never returns
                // null.
                _queryProperties = queryProperties ?? new List<RestoredFormReferenceProperty>();
            }

            public string ControlName
            {
                get { return _controlName; }
            }

            public FormReferenceKind? QueryUsage
            {
                get { return _queryUsage; }
            }

            public EntityId QueryInstanceId
            {
                get { return _queryInstanceId; }
            }

            public string QueryInstanceName
            {
                get { return _queryInstanceName; }
            }

            public EntityId HierarchicalQueryId
            {
                get { return _hierarchicalQueryId; }
            }

            public string HierarchicalQueryName
            {
                get { return _hierarchicalQueryName; }
            }

            public EntityId FormId
            {
                get { return _formId; }
            }

            public IEnumerable<RestoredFormReferenceProperty> QueryProperties
            {
                get { return _queryProperties; }
            }
        }

        /// <summary>
        /// Display name and position of one query property, read from the view model when the entry
        /// was added.
        /// </summary>
        public class RestoredFormReferenceProperty
        {
            private readonly string _displayName;
            private readonly long _elementPositionPosition;

            public RestoredFormReferenceProperty(string displayName, long elementPositionPosition)
            {
                _displayName = displayName;
                _elementPositionPosition = elementPositionPosition;
            }

            public string DisplayName
            {
                get { return _displayName; }
            }

            public long ElementPositionPosition
            {
                get
                {
                    return _elementPositionPosition;
                }
            }
        }
    }
}
