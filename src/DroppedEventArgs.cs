using System;
using System.Windows;

namespace DragDropManager {
    /// <summary>
    /// Provides data for the event raised after an element has been dropped onto an allowed surface.
    /// </summary>
    public class DroppedEventArgs : EventArgs {
        /// <summary>
        /// Initializes a new instance of the <see cref="DroppedEventArgs"/> class.
        /// </summary>
        /// <param name="dragAndDropElement">The element that was dropped.</param>
        public DroppedEventArgs(FrameworkElement dragAndDropElement) {
            DragAndDropElement = dragAndDropElement;
        }

        /// <summary>
        /// Gets the element that was dropped; in the cloning modes this is the clone.
        /// </summary>
        public FrameworkElement DragAndDropElement { get; private set; }
    }
}
