using System;

namespace DragDropManager {
    /// <summary>
    /// Provides data for the event raised when dragging has been started.
    /// </summary>
    public class DragStartedEventArgs : EventArgs {
    }
}
