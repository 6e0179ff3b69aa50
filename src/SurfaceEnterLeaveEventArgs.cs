using System;
using System.Windows.Controls;

namespace DragDropManager {
    /// <summary>
    /// Provides data for the events raised when a dragged element enters or leaves an allowed surface.
    /// </summary>
    /// <typeparam name="T">The type of the dragged element.</typeparam>
    public class SurfaceEnterLeaveEventArgs<T> : EventArgs {
        /// <summary>
        /// Initializes a new instance of the <see cref="SurfaceEnterLeaveEventArgs{T}"/> class.
        /// </summary>
        /// <param name="dragAndDropElement">The element that is dragged.</param>
        /// <param name="surface">The surface that was entered or left.</param>
        public SurfaceEnterLeaveEventArgs(T dragAndDropElement, Panel surface) {
            DragAndDropElement = dragAndDropElement;
            Surface = surface;
        }

        /// <summary>
        /// Gets the element that is dragged.
        /// </summary>
        public T DragAndDropElement { get; private set; }

        /// <summary>
        /// Gets the surface that was entered or left.
        /// </summary>
        public Panel Surface { get; private set; }
    }
}
