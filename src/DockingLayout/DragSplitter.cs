using System.Windows.Forms;

namespace DockingLayout {
    /// <summary>
    /// Base class for splitters.
    /// </summary>
    class DragSplitter : Control {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="DragSplitter"/> class.
        /// </summary>
        public DragSplitter() {
            // Keeps the splitter out of the tab order, so it never takes keyboard focus from the
            // panels on either side.
            SetStyle(ControlStyles.Selectable, false);
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets or sets the location, size, and anchor style of a Control. The Dock and Anchor settings make it appear that the control moves as the form changes size.
        /// </summary>
        /// <returns>
        /// The docking style specified when the control was anchored to its parent container. The Dock property indicates whether a control is anchored to the edge of its container or attached to the parent container without any borders. A <see cref="AnchorStyles"/> also indicates whether a control resizes as the parent container resizes.
        ///     </returns>
        public override DockStyle Dock {
            get {
                return base.Dock;
            }
            set {
                // Layout is suspended so the docking change and the resize below are applied in
                // one layout pass.
                SuspendLayout();

                base.Dock = value;

                // Only the thickness follows SplitterSize; the length comes from docking. Fill or
                // None collapses the bounds to empty, which hides the splitter.
                if(Dock == DockStyle.Left || Dock == DockStyle.Right)
                    Width = SplitterSize;
                else if(Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                    Height = SplitterSize;
                else
                    Bounds = System.Drawing.Rectangle.Empty;

                // Left or Right docking gives a vertical bar dragged sideways, so it uses VSplit.
                // Top or Bottom uses HSplit.
                if(Dock == DockStyle.Left || Dock == DockStyle.Right)
                    Cursor = Cursors.VSplit;
                else if(Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                    Cursor = Cursors.HSplit;
                else
                    Cursor = Cursors.Default;

                ResumeLayout();
            }
        }

        /// <summary>
        /// Gets the size of the splitter when docked.
        /// </summary>
        /// <value>The size of the splitter.</value>
        protected virtual int SplitterSize {
            get {
                // The base value of zero makes a docked base splitter zero pixels thick; derived
                // splitters override this to become visible.
                return 0;
            }
        }

        #endregion Properties

        #region Methods (3)

        // Protected Methods (3) 

        /// <summary>
        /// Called when [mouse down].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            // Only the left button starts a drag. The base handler still runs first, so MouseDown
            // subscribers see every button.
            if(e.Button != MouseButtons.Left)
                return;

            // Does nothing here; derived splitters supply the drag behaviour.
            StartDrag();
        }

        /// <summary>
        /// Starts the drag.
        /// </summary>
        protected virtual void StartDrag() {
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="System.Windows.Forms.Message"/> to process.</param>
        protected override void WndProc(ref Message m) {
            // Message 0x21 is WM_MOUSEACTIVATE. It is swallowed before it reaches the base
            // procedure, so clicking the splitter does not activate it through the default
            // handling.
            if(m.Msg == 0x21)
                return;

            base.WndProc(ref m);
        }

        #endregion Methods
    }
}
