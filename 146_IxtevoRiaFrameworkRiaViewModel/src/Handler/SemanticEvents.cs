/*
 * Gives UI input, focus, capture, layout, drag-and-drop, selection, clipboard and save events a
 * fixed integer each. The numbers are written out and run without gaps from 0 to 53, so a stored
 * or sent value keeps meaning the same member only while the existing numbers stay unchanged.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
	public enum SemanticEvents : int
    {
        Click = 0,
        DragEnter = 1,
        DragLeave = 2,
        DragOver = 3,
        Drop = 4,
        GotFocus = 5,
        GotKeyboardFocus = 6,
        GotMouseCapture = 7,
        Initialized = 8,
        KeyDown = 9,
        KeyUp = 10,
        LayoutUpdated = 11,
        LostFocus = 12,
        LostKeyboardFocus = 13,
        LostMouseCapture = 14,
        LostStylusCapture = 15,
        MouseDoubleClick = 16,
        MouseDown = 17,
        MouseEnter = 18,
        MouseLeave = 19,
        MouseLeftButtonDown = 20,
        MouseLeftButtonUp = 21,
        MouseMove = 22,
        MouseRightButtonDown = 23,
        MouseRightButtonUp = 24,
        MouseUp = 25,
        MouseWheel = 26,
        /// <summary>
        /// Each Preview member is its own value, separate from the matching plain event, so
        /// matching KeyDown does not also match PreviewKeyDown.
        /// </summary>
        PreviewDragEnter = 27,
        PreviewDragLeave = 28,
        PreviewDragOver = 29,
        PreviewDrop = 30,
        PreviewGotKeyboardFocus = 31,
        PreviewKeyDown = 32,
        PreviewKeyUp = 33,
        PreviewLostKeyboardFocus = 34,
        PreviewMouseDoubleClick = 35,
        PreviewMouseDown = 36,
        PreviewMouseLeftButtonDown = 37,
        PreviewMouseLeftButtonUp = 38,
        PreviewMouseMove = 39,
        PreviewMouseRightButtonDown = 40,
        PreviewMouseRightButtonUp = 41,
        PreviewMouseUp = 42,
        PreviewMouseWheel = 43,
        PreviewTextInput = 44,
        QueryContinueDrag = 45,
        SizeChanged = 46,
        TextInput = 47,
        /// <summary>
        /// The selection, clipboard and save members continue the numbering after the input events;
        /// a new member would take the next free number, 54.
        /// </summary>
        SelectedItemChanged = 48,
        SelectionChanged = 49,
        CopyToClipboard = 50,
        CutToClipboard = 51,
        PasteFromClipboard = 52,
        Save = 53,
    }
}
