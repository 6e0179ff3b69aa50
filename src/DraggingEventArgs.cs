using System;

namespace DragDropManager {
    /// <summary>
    /// Provides data for the event raised every time the mouse is moved while dragging.
    /// </summary>
    public class DraggingEventArgs : EventArgs {
    }
}
