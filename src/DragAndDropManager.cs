using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DragDropManager {
    /// <summary>
    /// Drags an element, or a clone of it, with the mouse and drops it onto one of the allowed surfaces.
    /// </summary>
    public class DragAndDropManager {
        private FrameworkElement dragAndDropElement;
        private IEnumerable<Panel> allowedDropSurfaces;
        private bool cloningEnabled;
        private bool cloneOnlyOnce;

        /// <summary>
        /// The element that was pressed; it holds the mouse capture and the mouse handlers until the drop.
        /// </summary>
        private FrameworkElement pressedElement;
        /// <summary>
        /// The element that follows the mouse: the pressed element, or its clone while cloning is on.
        /// </summary>
        private FrameworkElement draggedElement;
        private Panel sourcePanel;
        private Transform originalTransform;
        private TranslateTransform dragTransform;
        private Point startPosition;
        private Point grabPosition;
        private Panel currentSurface;

        /// <summary>
        /// Occurs after the element has been cloned, before the clone is dragged.
        /// </summary>
        public event System.EventHandler<ClonedEventArgs<FrameworkElement>> ClonedDragDropElement;
        /// <summary>
        /// Occurs after the element has been dropped to an allowed surface.
        /// </summary>
        public event System.EventHandler<DroppedEventArgs> Dropped;
        /// <summary>
        /// Occurs when dragging has been started.
        /// </summary>
        public event System.EventHandler<DragStartedEventArgs> DragStarted;
        /// <summary>
        /// Occurs every time when the mouse is moved while dragging.
        /// </summary>
        public event System.EventHandler<DraggingEventArgs> Dragging;
        /// <summary>
        /// Occurs when the dragged element enters an allowed surface.
        /// </summary>
        public event System.EventHandler<SurfaceEnterLeaveEventArgs<FrameworkElement>> SurfaceEnter;
        /// <summary>
        /// Occurs when the dragged element leaves an allowed surface.
        /// </summary>
        public event System.EventHandler<SurfaceEnterLeaveEventArgs<FrameworkElement>> SurfaceLeave;

        /// <summary>
        /// Initializes a new instance of the <see cref="DragAndDropManager"/> class.
        /// </summary>
        /// <param name="dragAndDropElement">The element that will be used for the drag-and-drop feature; it must sit in a Panel.</param>
        /// <param name="allowedDropSurfaces">The surfaces that are allowed to be dropped to; null allows none.</param>
        /// <param name="cloningEnabled">Specifies whether a clone is dragged instead of the element.</param>
        /// <param name="cloneOnlyOnce">Specifies whether cloning is turned off after the first drop.</param>
        public DragAndDropManager(FrameworkElement dragAndDropElement, IEnumerable<Panel> allowedDropSurfaces, bool cloningEnabled, bool cloneOnlyOnce) {
            this.dragAndDropElement = dragAndDropElement;
            this.allowedDropSurfaces = allowedDropSurfaces;
            this.cloningEnabled = cloningEnabled;
            this.cloneOnlyOnce = cloneOnlyOnce;
        }

        /// <summary>
        /// Starts dragging the pressed element (the sender), or a clone of it while cloning is on.
        /// Meant to handle MouseLeftButtonDown.
        /// </summary>
        public void StartDragging(object sender, MouseButtonEventArgs e) {
            pressedElement = sender as FrameworkElement ?? dragAndDropElement;
            draggedElement = pressedElement;
            sourcePanel = (Panel)pressedElement.Parent;

            if (cloningEnabled) {
                draggedElement = CloneElement(pressedElement);
                Canvas.SetLeft(draggedElement, Canvas.GetLeft(pressedElement));
                Canvas.SetTop(draggedElement, Canvas.GetTop(pressedElement));
                sourcePanel.Children.Add(draggedElement);
                if (ClonedDragDropElement != null)
                    ClonedDragDropElement(this, new ClonedEventArgs<FrameworkElement>(pressedElement, draggedElement));
            }

            startPosition = e.GetPosition(sourcePanel);
            grabPosition = e.GetPosition(pressedElement);
            currentSurface = null;

            // A TranslateTransform moves the element in any kind of Panel.
            originalTransform = draggedElement.RenderTransform;
            dragTransform = new TranslateTransform();
            draggedElement.RenderTransform = dragTransform;

            pressedElement.CaptureMouse();
            pressedElement.MouseMove += pressedElement_MouseMove;
            pressedElement.MouseLeftButtonUp += pressedElement_MouseLeftButtonUp;

            if (DragStarted != null)
                DragStarted(this, new DragStartedEventArgs());
        }

        /// <summary>
        /// Creates a new instance of the element's type with its public read-write property values,
        /// except Name, which must stay unique.
        /// </summary>
        private static FrameworkElement CloneElement(FrameworkElement source) {
            FrameworkElement clone = (FrameworkElement)Activator.CreateInstance(source.GetType());
            foreach (PropertyInfo property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (property.Name == "Name" || !property.CanRead || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
                    continue;

                try {
                    object value = property.GetValue(source, null);
                    // An element has only one parent, so an element value such as Content is cloned as well.
                    FrameworkElement element = value as FrameworkElement;
                    if (element != null)
                        value = CloneElement(element);
                    property.SetValue(clone, value, null);
                }
                catch (TargetInvocationException) {
                    // A value the clone cannot share (a transform or geometry in use, for example)
                    // stays at its default.
                }
            }
            return clone;
        }

        /// <summary>
        /// Returns the allowed surface under the mouse, or null.
        /// </summary>
        private Panel FindSurface(MouseEventArgs e) {
            if (allowedDropSurfaces == null)
                return null;

            foreach (Panel surface in allowedDropSurfaces) {
                Point position = e.GetPosition(surface);
                if (position.X >= 0 && position.Y >= 0 && position.X <= surface.ActualWidth && position.Y <= surface.ActualHeight)
                    return surface;
            }
            return null;
        }

        private void pressedElement_MouseMove(object sender, MouseEventArgs e) {
            Point position = e.GetPosition(sourcePanel);
            dragTransform.X = position.X - startPosition.X;
            dragTransform.Y = position.Y - startPosition.Y;
            if (Dragging != null)
                Dragging(this, new DraggingEventArgs());

            Panel surface = FindSurface(e);
            if (surface == currentSurface)
                return;

            if (currentSurface != null && SurfaceLeave != null)
                SurfaceLeave(this, new SurfaceEnterLeaveEventArgs<FrameworkElement>(draggedElement, currentSurface));
            currentSurface = surface;
            if (surface != null && SurfaceEnter != null)
                SurfaceEnter(this, new SurfaceEnterLeaveEventArgs<FrameworkElement>(draggedElement, surface));
        }

        private void pressedElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            pressedElement.MouseMove -= pressedElement_MouseMove;
            pressedElement.MouseLeftButtonUp -= pressedElement_MouseLeftButtonUp;
            pressedElement.ReleaseMouseCapture();
            draggedElement.RenderTransform = originalTransform;

            Panel surface = FindSurface(e);
            if (surface == null) {
                // Without the transform a moved element is back where it was; a clone is removed.
                if (draggedElement != pressedElement)
                    sourcePanel.Children.Remove(draggedElement);
                return;
            }

            // Canvas.Left and Canvas.Top place the element where it was grabbed; only a Canvas reads them.
            Point position = e.GetPosition(surface);
            sourcePanel.Children.Remove(draggedElement);
            Canvas.SetLeft(draggedElement, position.X - grabPosition.X);
            Canvas.SetTop(draggedElement, position.Y - grabPosition.Y);
            surface.Children.Add(draggedElement);

            if (cloneOnlyOnce)
                cloningEnabled = false;
            if (Dropped != null)
                Dropped(this, new DroppedEventArgs(draggedElement));
        }
    }
}
