namespace DragDropManager {
    /// <summary>
    /// Specifies what happens to an element when it is dragged.
    /// </summary>
    public enum DragAndDropMode {
        /// <summary>
        /// The element itself is moved.
        /// </summary>
        Moving,
        /// <summary>
        /// A clone of the element is dragged every time, and the element stays where it is.
        /// </summary>
        Cloning,
        /// <summary>
        /// A clone is dragged until the first drop; after that the element is moved.
        /// </summary>
        CloningOnce
    }
}
