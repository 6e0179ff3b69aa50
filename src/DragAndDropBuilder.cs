using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

namespace DragDropManager {
    /// <summary>
    /// Provides the static factory method used to create new instances of the <see cref="DragAndDropManager"/>.
    /// </summary>
    public static class DragAndDropBuilder {
        /// <summary>
        /// Creates a new instance of the <see cref="DragAndDropManager"/>.
        /// </summary>
        /// <param name="dragAndDropElement">The element that will be used for the drag-and-drop feature.</param>
        /// <param name="allowedDropSurfaces">The surfaces that are allowed to be dropped to.</param>
        /// <param name="mode">Specifies whether the drag-and-drop mode "move", "clone" or "clone once" is used.</param>
        /// <param name="startDraggingOnMouseClick">Specifies whether to enable dragging on MouseLeftButtonDown. AddDraggingHandler cannot be used if "StartDragging" is already registered.</param>
        /// <returns>An instance of the <see cref="DragAndDropManager"/>.</returns>
        public static DragAndDropManager Create(FrameworkElement dragAndDropElement, IEnumerable<Panel> allowedDropSurfaces, DragAndDropMode mode, bool startDraggingOnMouseClick) {
            // Moving is the default: both flags stay false unless the mode is one of the cloning
            // modes.
            bool cloningEnabled = false;
            bool cloneOnlyOnce = false;

            // A mode value outside the three named cases falls through and is treated like Moving.
            switch (mode) {
                case DragAndDropMode.Moving:
                    break;
                case DragAndDropMode.CloningOnce:
                    cloningEnabled = true;
                    cloneOnlyOnce = true;
                    break;
                case DragAndDropMode.Cloning:
                    cloningEnabled = true;
                    break;
            }

            DragAndDropManager dadm = new DragAndDropManager(dragAndDropElement, allowedDropSurfaces, cloningEnabled, cloneOnlyOnce);

            // CloningOnce is not supported together with the automatic handler, so this
            // combination is caught in debug builds only; release builds continue without a check.
            Debug.Assert(mode != DragAndDropMode.CloningOnce || !startDraggingOnMouseClick, "Unfortunately there is no support of the CloningOnce mode in combination with an automatical dragging handler. Set startDraggingOnMouseClick to false.");

            // When this is false, the caller must hook StartDragging to a mouse event itself, or
            // dragging never begins.
            if (startDraggingOnMouseClick) {
                dragAndDropElement.MouseLeftButtonDown += dadm.StartDragging;

                // In the cloning modes each clone gets its own StartDragging handler, so copies
                // can be dragged again in turn.
                if (mode == DragAndDropMode.Cloning ||
                    mode == DragAndDropMode.CloningOnce)
                    dadm.ClonedDragDropElement += new System.EventHandler<ClonedEventArgs<FrameworkElement>>(dadm_ClonedDragDropElement);
            }

            return dadm;
        }

        /// <summary>
        /// The sender is expected to be the manager that raised the event; any other sender makes
        /// the cast throw.
        /// </summary>
        private static void dadm_ClonedDragDropElement(object sender, ClonedEventArgs<FrameworkElement> e) {
            // The clone is hooked to the same manager's StartDragging as the source, so one
            // manager handles drags of every copy.
            e.ClonedElement.MouseLeftButtonDown += new MouseButtonEventHandler(((DragAndDropManager)sender).StartDragging);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DragAndDropManager"/>.
        /// </summary>
        /// <param name="dragAndDropElement">The control that will be used for the drag-and-drop feature.</param>
        /// <param name="allowedDropSurfaces">The surfaces that are allowed to be dropped to.</param>
        /// <param name="mode">Specifies whether the drag-and-drop mode "move", "clone" or "clone once" is used.</param>
        /// <param name="startDraggingOnMouseClick">Specifies whether to enable dragging on MouseLeftButtonDown. AddDraggingHandler cannot be used if "StartDragging" is already registered.</param>
        /// <returns>An instance of the <see cref="DragAndDropManager"/>.</returns>
        [SuppressMessage("Microsoft.Design", "CA1011", Justification = "Explicit builder for Controls, will have internal modifications")]
        public static DragAndDropManager Create(Control dragAndDropElement, IEnumerable<Panel> allowedDropSurfaces, DragAndDropMode mode, bool startDraggingOnMouseClick) {
            // The Control is passed on as a FrameworkElement, so both overloads build the manager
            // the same way.
            return Create(dragAndDropElement as FrameworkElement, allowedDropSurfaces, mode, startDraggingOnMouseClick);
        }
    }
}
