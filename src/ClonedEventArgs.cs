using System;

namespace DragDropManager {
    /// <summary>
    /// Provides data for the event raised after an element has been cloned for dragging.
    /// </summary>
    /// <typeparam name="T">The type of the cloned element.</typeparam>
    public class ClonedEventArgs<T> : EventArgs {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClonedEventArgs{T}"/> class.
        /// </summary>
        /// <param name="sourceElement">The element that was cloned.</param>
        /// <param name="clonedElement">The clone that is dragged.</param>
        public ClonedEventArgs(T sourceElement, T clonedElement) {
            SourceElement = sourceElement;
            ClonedElement = clonedElement;
        }

        /// <summary>
        /// Gets the element that was cloned.
        /// </summary>
        public T SourceElement { get; private set; }

        /// <summary>
        /// Gets the clone that is dragged.
        /// </summary>
        public T ClonedElement { get; private set; }
    }
}
