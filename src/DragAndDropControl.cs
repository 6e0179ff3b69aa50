using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;

namespace DragDropManager {
    /// <summary>
    /// Represents a dragable Control
    /// </summary>
    [TemplateVisualState(Name = States_Disabled, GroupName = StatesGroup_CommonStates)]
    [TemplateVisualState(Name = States_SurfaceEnter, GroupName = StatesGroup_DraggingStates)]
    [TemplateVisualState(Name = States_DragStarted, GroupName = StatesGroup_DraggingStates)]
    [TemplateVisualState(Name = States_Dropped, GroupName = StatesGroup_DraggingStates)]
    [TemplateVisualState(Name = States_SurfaceLeave, GroupName = StatesGroup_DraggingStates)]
    [TemplateVisualState(Name = States_Normal, GroupName = StatesGroup_CommonStates)]
    [TemplateVisualState(Name = States_MouseOver, GroupName = StatesGroup_CommonStates)]
    public class DragAndDropControl : ContentControl {
        /// <summary>
        /// These names must match the visual state groups and states in the control template; a
        /// state missing from the template makes GoToState do nothing.
        /// </summary>
        private const string StatesGroup_CommonStates = "CommonStates";
        private const string StatesGroup_DraggingStates = "DraggingStates";

        private const string States_Normal = "Normal";
        private const string States_MouseOver = "MouseOver";
        private const string States_Disabled = "Disabled";

        private const string States_DragStarted = "DragStarted";
        private const string States_Dropped = "Dropped";
        private const string States_SurfaceEnter = "SurfaceEnter";
        private const string States_SurfaceLeave = "SurfaceLeave";

        /// <summary>
        ///  Validates wether the cloning is Enabled or not. Signals the DragAndDropManager weather to clone or not to clone.
        /// </summary>
        public static readonly DependencyProperty CloningEnabledProperty = DependencyProperty.Register("CloningEnabled", typeof(bool), typeof(DragAndDropControl), new PropertyMetadata(OnChangeVisualStatePropertyChanged));
        /// <summary>
        /// Gets or sets whether the control is cloned when dragged.
        /// </summary>
        public bool CloningEnabled {
            get {
                return (bool)GetValue(CloningEnabledProperty);
            }
            set {
                SetValue(CloningEnabledProperty, value);
            }
        }

        /// <summary>
        /// Validates wether the cloning allows only once. Signals the DragAndDropManager weather to clone only once or to clone alltime. 
        /// </summary>
        public static readonly DependencyProperty CloningOnlyOnceProperty = DependencyProperty.Register("CloningOnlyOnce", typeof(bool), typeof(DragAndDropControl), new PropertyMetadata(OnChangeVisualStatePropertyChanged));
        /// <summary>
        /// Gets or sets whether the control is cloned only once.
        /// </summary>
        public bool CloningOnlyOnce {
            get {
                return (bool)GetValue(CloningOnlyOnceProperty);
            }
            set {
                SetValue(CloningOnlyOnceProperty, value);
            }
        }

        /// <summary>
        /// Changing either cloning flag refreshes the visual state, but the manager is not rebuilt,
        /// so it keeps the flags it was created with.
        /// </summary>
        private static void OnChangeVisualStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DragAndDropControl control = d as DragAndDropControl;
            // Only checked in debug builds; in release builds a wrong type causes a null reference
            // on the next line.
            Debug.Assert(control != null, "The source needs to be an instance of DragAndDropControl!");

            // This can run before OnApplyTemplate, for example when the flags are set in XAML, and
            // GoToState then finds no template states.
            control.ChangeVisualState();
        }

        /// <summary>
        /// Stays null until OnApplyTemplate runs with the HTML page enabled, so DragDropManager can
        /// return null.
        /// </summary>
        private DragAndDropManager dragDropManager;
        /// <summary>
        /// Gets the manager of the control.
        /// </summary>
        public DragAndDropManager DragDropManager {
            get {
                return dragDropManager;
            }
        }

        /// <summary>
        /// Occurs after the <see cref="DragAndDropControl"/> has been cloned.
        /// </summary>
        public event System.EventHandler<ClonedEventArgs<DragAndDropControl>> ClonedDragDropElement;
        /// <summary>
        /// Occurs after the <see cref="DragAndDropControl"/> has been dropped to a drop surface.
        /// </summary>
        public event System.EventHandler<DroppedEventArgs> Dropped;
        /// <summary>
        /// Occurs when dragging has been started.
        /// </summary>
        public event System.EventHandler<DragStartedEventArgs> DragStarted;
        /// <summary>
        /// Occurs every time when the mouse is moved.
        /// </summary>
        public event System.EventHandler<DraggingEventArgs> Dragging;
        /// <summary>
        /// Occurs when the <see cref="DragAndDropControl"/> enters an allowed surface.
        /// </summary>
        public event System.EventHandler<SurfaceEnterLeaveEventArgs<DragAndDropControl>> SurfaceEnter;
        /// <summary>
        /// Occurs when the <see cref="DragAndDropControl"/> leaves an allowed surface.
        /// </summary>
        public event System.EventHandler<SurfaceEnterLeaveEventArgs<DragAndDropControl>> SurfaceLeave;

        /// <summary>
        /// Gets or sets the panels allowed to receive dropped elements.
        /// </summary>
        public IEnumerable<Panel> AllowedDropSurfaces { get; set; }

        /// <summary>
        /// Tracked here because ChangeVisualState needs the hover flag when IsEnabled changes while
        /// the pointer stays inside.
        /// </summary>
        private bool mouseOver = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="DragAndDropControl"/> class.
        /// </summary>
        public DragAndDropControl() {
            // Makes the control use the default style declared for this type, which supplies the
            // template and its visual states.
            this.DefaultStyleKey = typeof(DragAndDropControl);

        }

        /// <summary>
        /// Create the templated version of the control
        /// </summary>
        public override void OnApplyTemplate() {
            // Without the HTML bridge, neither the template is applied here nor the manager
            // created, so the control cannot be dragged.
            if (HtmlPage.IsEnabled) {
                base.OnApplyTemplate();

                // The surfaces and cloning flags are read once at this point; later changes to
                // AllowedDropSurfaces or the cloning flags do not reach this manager.
                dragDropManager = new DragAndDropManager(this, AllowedDropSurfaces, CloningEnabled, CloningOnlyOnce);
                // If the template is applied again, a new manager is created and every handler is
                // added again, so mouse events fire more than once.
                SubscribeToDragAndDropEvents(this);
            }
        }

        private void SubscribeToDragAndDropEvents(DragAndDropControl control) {
            control.MouseEnter += control_MouseEnter;
            control.MouseLeave += control_MouseLeave;
            control.IsEnabledChanged += control_IsEnabledChanged;

            // The manager's events give FrameworkElement arguments; these handlers cast them to
            // DragAndDropControl and raise them again with this control as sender.
            control.DragDropManager.ClonedDragDropElement += new System.EventHandler<ClonedEventArgs<FrameworkElement>>(dragDropManager_ClonedDragDropElement);
            control.DragDropManager.Dropped += new System.EventHandler<DroppedEventArgs>(dragDropManager_Dropped);
            control.DragDropManager.DragStarted += new System.EventHandler<DragStartedEventArgs>(dragDropManager_DragStarted);
            control.DragDropManager.Dragging += new System.EventHandler<DraggingEventArgs>(dragDropManager_Dragging);
            control.DragDropManager.SurfaceEnter += new System.EventHandler<SurfaceEnterLeaveEventArgs<FrameworkElement>>(dragDropManager_SurfaceEnter);
            control.DragDropManager.SurfaceLeave += new System.EventHandler<SurfaceEnterLeaveEventArgs<FrameworkElement>>(dragDropManager_SurfaceLeave);
            // Dragging always starts on left button down, and this cannot be turned off as it can
            // in DragAndDropBuilder.
            control.MouseLeftButtonDown += control.dragDropManager.StartDragging;
        }

        /// <summary>
        /// Moves the control to the visual state matching its enabled and mouse-over state.
        /// </summary>
        public virtual void ChangeVisualState() {
            // Normal or Disabled is set first, and MouseOver is then set on top of it only if the
            // control is enabled, so a disabled control never shows hover.
            bool useTransitions = true;
            if (!this.IsEnabled) { VisualStateManager.GoToState(this, States_Disabled, useTransitions); }
            else {
                VisualStateManager.GoToState(this, States_Normal, useTransitions);
            }

            if (this.IsEnabled && mouseOver) {
                VisualStateManager.GoToState(this, States_MouseOver, useTransitions);
            }
        }

        void control_MouseEnter(object sender, MouseEventArgs e) {
            mouseOver = true;
            ChangeVisualState();
        }

        void control_MouseLeave(object sender, MouseEventArgs e) {
            mouseOver = false;
            ChangeVisualState();
        }

        void control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            ChangeVisualState();
        }

        /// <summary>
        /// The cast assumes the clone is itself a DragAndDropControl; a clone of another type makes
        /// it throw.
        /// </summary>
        private void dragDropManager_ClonedDragDropElement(object sender, ClonedEventArgs<FrameworkElement> e) {
            if (ClonedDragDropElement != null)
                ClonedDragDropElement(this, new ClonedEventArgs<DragAndDropControl>((DragAndDropControl)e.SourceElement, (DragAndDropControl)e.ClonedElement));
        }

        private void dragDropManager_Dropped(object sender, DroppedEventArgs e) {
            DragAndDropControl dragAndDropControl = (DragAndDropControl)e.DragAndDropElement;

            // In CloningOnlyOnce mode the first drop switches cloning off on the element that was
            // dropped. Later drags of it then move instead of cloning, if the manager reads the
            // property at that time.
            if (dragAndDropControl.CloningOnlyOnce)
                dragAndDropControl.CloningEnabled = false;

            // The Dropped state is set on this control, even when the dropped element is a clone.
            VisualStateManager.GoToState(this, States_Dropped, true);
            if (Dropped != null)
                Dropped(this, e);
        }

        private void dragDropManager_DragStarted(object sender, DragStartedEventArgs e) {
            VisualStateManager.GoToState(this, States_DragStarted, true);
            if (DragStarted != null)
                DragStarted(this, e);
        }

        /// <summary>
        /// This handler only forwards the event and changes no visual state, because it is raised
        /// on every mouse move.
        /// </summary>
        private void dragDropManager_Dragging(object sender, DraggingEventArgs e) {
            if (Dragging != null)
                Dragging(this, e);
        }

        /// <summary>
        /// A new argument object is built so subscribers get a DragAndDropControl and not a
        /// FrameworkElement; the cast throws if the element is of another type.
        /// </summary>
        private void dragDropManager_SurfaceEnter(object sender, SurfaceEnterLeaveEventArgs<FrameworkElement> e) {
            VisualStateManager.GoToState(this, States_SurfaceEnter, true);
            if (SurfaceEnter != null)
                SurfaceEnter(this, new SurfaceEnterLeaveEventArgs<DragAndDropControl>((DragAndDropControl)e.DragAndDropElement, e.Surface));
        }

        private void dragDropManager_SurfaceLeave(object sender, SurfaceEnterLeaveEventArgs<FrameworkElement> e) {
            VisualStateManager.GoToState(this, States_SurfaceLeave, true);
            if (SurfaceLeave != null)
                SurfaceLeave(this, new SurfaceEnterLeaveEventArgs<DragAndDropControl>((DragAndDropControl)e.DragAndDropElement, e.Surface));
        }
    }
}
