/*
 * Draws and drives the tab strip of a dock pane in two appearances. Tool-window tabs share the
 * strip width. Document tabs run left to right, with a full-screen button and an overflow button
 * at the right end. Each paint goes OnPaint, then CalculateTabs (which stores x and width in every
 * DockPaneTab), then DrawTabStrip and DrawTab; hit tests, outlines and the mouse handlers read
 * those stored positions back through TabRectangle. The full-screen button's check state is kept
 * the same on every strip of the panel, driven by clicks and by the panel's full-screen, cancel
 * and outside-click events, which are wired in the constructor and released in Dispose.
 */
namespace DockingUi
{
  /// <summary>
  /// Its overrides of CreateTab, MeasureHeight, GetOutline, HitTest and EnsureTabVisible all read
  /// the same stored tab positions, so drawing and mouse handling agree only while those positions
  /// come from the last CalculateTabs.
  /// </summary>
  internal class HostedForm : TORREBEX.Core.DockPaneStripBase
  {
    /// <summary>
    /// Created in the constructor inside the components container, so it is disposed with that
    /// container; OverflowButton_Click clears and refills it with one item per tab on every press,
    /// unless the panel supplies its own menu.
    /// </summary>
    private System.Windows.Forms.ContextMenuStrip overflowMenu;
    /// <summary>
    /// The four full-screen bitmaps and the three overflow bitmaps are static, so every strip
    /// shares one copy of each; each is loaded on the first call of its accessor and is not reset
    /// anywhere here.
    /// </summary>
    private static System.Drawing.Bitmap fullScreenHoverImage;
    private static System.Drawing.Bitmap fullScreenImage;
    private static System.Drawing.Bitmap cancelFullScreenHoverImage;
    private static System.Drawing.Bitmap cancelFullScreenImage;
    /// <summary>
    /// Built on first use by FullScreenButton(); TextClipRight, ShowF11Tip and DisposeFullScreenTip
    /// read the field directly, so they see null until some earlier call has created the button.
    /// </summary>
    private HostedForm.StripButton fullScreenButton;
    private static System.Drawing.Bitmap overflowImage;
    private static System.Drawing.Bitmap overflowCheckedImage;
    private static System.Drawing.Bitmap overflowCheckedHoverImage;
    /// <summary>
    /// Built on first use by OverflowButton() and kept hidden until SetDocumentTabsOverflow reports
    /// that some document tab did not fit; TextClipRight reads its visibility directly.
    /// </summary>
    private HostedForm.StripButton overflowButton;
    /// <summary>
    /// Owns toolTip and overflowMenu, so disposing the container releases both.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip toolTip;
    /// <summary>
    /// boldFontSource remembers which TabFont() instance boldFont was derived from, so BoldFont()
    /// rebuilds the bold copy only when the skin hands back a different font object.
    /// </summary>
    private System.Drawing.Font boldFontSource;
    private System.Drawing.Font boldFont;
    /// <summary>
    /// Index of the document tab the layout is anchored on; CalculateDocumentTab always places this
    /// tab even when it alone overflows, and CalculateDocumentTabs resets it to 0 when it is out of
    /// range or nothing overflows.
    /// </summary>
    private int startDisplayingTab;
    /// <summary>
    /// Set by CalculateDocumentTab to the index of the most recent tab it placed with nonzero
    /// width; after the backward pass it holds the lowest placed index, and GetDocumentTabOutline
    /// reads it to keep the last shown tab from bending inward.
    /// </summary>
    private int endDisplayingTab;
    /// <summary>
    /// Lowest-index tab shown in the current document layout; GetDocumentTabOutline gives it the
    /// same leading slope as the active tab, since no shown tab sits to its left.
    /// </summary>
    private int firstDisplayingTab;
    /// <summary>
    /// Last overflow result passed to SetDocumentTabsOverflow; it lets that method skip button
    /// changes when the same result comes back on every paint.
    /// </summary>
    private bool documentTabsOverflow;
    /// <summary>
    /// Copy of the panel's ShowFullScreenButton taken in SetInertButtons; LayoutButtons and
    /// TextClipRight use this copy, so they follow the panel setting only after the next refresh.
    /// </summary>
    private bool showFullScreenButton;
    /// <summary>
    /// Inactive document tabs that intersected the tabs area during the last DrawDocumentTabStrip;
    /// the active tab is never added. OverflowItem_Click uses it to tell whether a chosen tab is
    /// already on screen, and inactive tab paint events report a tab's position in it.
    /// </summary>
    private System.Collections.Generic.List<HostedForm.DockPaneTab> visibleTabs;
    /// <summary>
    /// Panel the full-screen toggle acts on, chosen on each click; it keeps its previous value when
    /// the pane has no panel and the sender is not one.
    /// </summary>
    private TORREBEX.Core.PluginPanel targetPanel;
    /// <summary>
    /// Tab and rectangle under the pointer at the last mouse move; the rectangle is invalidated
    /// when the pointer moves to another tab or leaves, which repaints close-button images drawn
    /// straight to the screen. TryPressCloseButton does nothing while hoveredTab is null.
    /// </summary>
    private HostedForm.DockPaneTab hoveredTab;
    private System.Drawing.Rectangle lastHoveredTabRect;
    /// <summary>
    /// True while the pointer is over a close button; the first move off it redraws the normal
    /// close image and clears the flag.
    /// </summary>
    private bool closeButtonHovered;
    /// <summary>
    /// Tab-text tooltip, replaced per tab by OnMouseMove; toolTipTabIndex holds the tab it was
    /// shown for, or -1 when none is showing.
    /// </summary>
    private System.Windows.Forms.ToolTip tabTextToolTip;
    private int toolTipTabIndex;
    /// <summary>
    /// Content whose close button received the press in TryPressCloseButton; OnMouseUp closes a tab
    /// only when the release lands on the close button of this same content.
    /// </summary>
    private TORREBEX.Core.IDockContent pressedCloseContent;
    /// <summary>
    /// Set when the overflow menu becomes visible; the next OnPaint draws the menu-coloured block
    /// behind the overflow button and clears it.
    /// </summary>
    private bool overflowMenuShown;
    /// <summary>
    /// Overflow item under the pointer; OverflowItem_Paint gives it the highlight background.
    /// </summary>
    private System.Windows.Forms.ToolStripItem hoveredMenuItem;

    /// <summary>
    /// Every tab of this strip is thus a DockPaneTab, which the casts throughout this class rely on
    /// to reach the stored x, width and measured width.
    /// </summary>
    protected internal override TORREBEX.Core.DockPaneStripBase.Tab CreateTab(
      TORREBEX.Core.IDockContent content)
    {
      return new HostedForm.DockPaneTab(content);
    }

    private System.Collections.Generic.List<HostedForm.DockPaneTab> VisibleTabs()
    {
      return this.visibleTabs;
    }

    private void SetVisibleTabs(
      System.Collections.Generic.List<HostedForm.DockPaneTab> tabs)
    {
      this.visibleTabs = tabs;
    }

    /// <summary>
    /// Both appearances use the full client width and differ only in the gap taken off the top.
    /// </summary>
    private System.Drawing.Rectangle TabStripRectangle()
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
        return this.DocumentStripRectangle();
      return this.ToolWindowStripRectangle();
    }

    /// <summary>
    /// With the top and bottom gaps both 0, the result equals the client rectangle.
    /// </summary>
    private System.Drawing.Rectangle ToolWindowStripRectangle()
    {
      System.Drawing.Rectangle clientRectangle = this.ClientRectangle;
      return new System.Drawing.Rectangle(clientRectangle.X, clientRectangle.Top + HostedForm.ToolWindowStripTopGap(), clientRectangle.Width, clientRectangle.Height - HostedForm.ToolWindowStripTopGap() - HostedForm.StripBottomGap());
    }

    /// <summary>
    /// Example: a client area of 0,0,800,40 with DocumentStripGapTop 4 gives 0,4,800,36.
    /// </summary>
    private System.Drawing.Rectangle DocumentStripRectangle()
    {
      System.Drawing.Rectangle clientRectangle = this.ClientRectangle;
      return new System.Drawing.Rectangle(clientRectangle.X, clientRectangle.Top + this.DockPane.DockPanel.DocumentStripGapTop, clientRectangle.Width, clientRectangle.Height - this.DockPane.DockPanel.DocumentStripGapTop - HostedForm.StripBottomGap());
    }

    /// <summary>
    /// For documents the tabs area is the strip less the right margins, both buttons and two
    /// 20-pixel gaps, reserved whether or not the buttons are visible. Example, width 800 and two
    /// 16-pixel buttons: 800-0-3-15-16-16-40 = 710. Tool windows use the whole strip.
    /// </summary>
    private System.Drawing.Rectangle TabsRectangle()
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        return this.TabStripRectangle();
      System.Drawing.Rectangle rectangle = this.TabStripRectangle();
      int x = rectangle.X;
      int y = rectangle.Y;
      int width = rectangle.Width;
      int height = rectangle.Height;
      int left = x + HostedForm.DocumentTabLeftGap();
      int tabsWidth = width - HostedForm.DocumentTabLeftGap() - HostedForm.DocumentTabRightGap() - HostedForm.DocumentButtonRightGap() - this.FullScreenButton().ButtonWidth() - this.OverflowButton().ButtonWidth() - 2 * HostedForm.DocumentButtonGapBetween();
      return new System.Drawing.Rectangle(left, y, tabsWidth, height);
    }

    internal System.Windows.Forms.ContextMenuStrip OverflowMenu()
    {
      return this.overflowMenu;
    }

    /// <summary>
    /// Each bitmap is fetched from the resource class once and cached in its static field; the
    /// hover variants are swapped in by the button on mouse enter.
    /// </summary>
    private static System.Drawing.Bitmap FullScreenHoverImage()
    {
      if (HostedForm.fullScreenHoverImage == null)
        HostedForm.fullScreenHoverImage = Ui.Images.ImageResources2.GetBitmap25();
      return HostedForm.fullScreenHoverImage;
    }

    private static System.Drawing.Bitmap FullScreenImage()
    {
      if (HostedForm.fullScreenImage == null)
        HostedForm.fullScreenImage = Ui.Images.ImageResources2.GetBitmap26();
      return HostedForm.fullScreenImage;
    }

    private static System.Drawing.Bitmap CancelFullScreenHoverImage()
    {
      if (HostedForm.cancelFullScreenHoverImage == null)
        HostedForm.cancelFullScreenHoverImage = Ui.Images.ImageResources2.GetBitmap27();
      return HostedForm.cancelFullScreenHoverImage;
    }

    private static System.Drawing.Bitmap CancelFullScreenImage()
    {
      if (HostedForm.cancelFullScreenImage == null)
        HostedForm.cancelFullScreenImage = Ui.Images.ImageResources2.GetBitmap28();
      return HostedForm.cancelFullScreenImage;
    }

    /// <summary>
    /// Building the button needs a panel, because its first check state and tooltip come from
    /// DockPane.DockPanel; state 1 means the panel is in full screen. Size and images are set
    /// before the control joins Controls.
    /// </summary>
    private HostedForm.StripButton FullScreenButton()
    {
      if (this.fullScreenButton == null)
      {
        this.fullScreenButton = new HostedForm.StripButton(HostedForm.FullScreenImage(), HostedForm.CancelFullScreenImage());
        this.fullScreenButton.SetButtonHeight(HostedForm.FullScreenImage().Height);
        this.fullScreenButton.SetButtonWidth(HostedForm.FullScreenImage().Width);
        this.fullScreenButton.SetButtonSize(HostedForm.FullScreenImage().Size);
        this.fullScreenButton.SetUncheckedNormalImage(HostedForm.FullScreenImage());
        this.fullScreenButton.SetCheckedNormalImage(HostedForm.CancelFullScreenImage());
        this.fullScreenButton.SetUncheckedHoverImage(HostedForm.FullScreenHoverImage());
        this.fullScreenButton.SetCheckedHoverImage(HostedForm.CancelFullScreenHoverImage());
        // Two tooltip strings per state are looked up by number; when the panel's EnableF11 is
        // set, the second one replaces the first.
        if (this.DockPane.DockPanel.IsFullScreen())
        {
          this.fullScreenButton.SetCheckState(1);
          string str = Literals.LookupTable.Get(7668);
          if (this.DockPane.DockPanel.EnableF11)
            str = Literals.LookupTable.Get(7734);
          this.fullScreenButton.SetToolTipText(str);
        }
        else
        {
          this.fullScreenButton.SetCheckState(0);
          string str = Literals.LookupTable.Get(7816);
          if (this.DockPane.DockPanel.EnableF11)
            str = Literals.LookupTable.Get(7870);
          this.fullScreenButton.SetToolTipText(str);
        }
        // Clicks go to FullScreenButton_Click, which also serves the panel's full-screen, cancel
        // and outside-click events.
        this.fullScreenButton.Click += new System.EventHandler(this.FullScreenButton_Click);
        this.Controls.Add(this.fullScreenButton);
      }
      return this.fullScreenButton;
    }

    /// <summary>
    /// Toggles full screen for a whole panel. Every strip of every pane gets its button flipped and
    /// its tooltip swapped, and SetFullScreen is called once per strip. The panel then enters or
    /// leaves full screen according to this strip's own button, by then already flipped. Requests
    /// raised by the panel also come through here, so all strips change together.
    /// </summary>
    private void FullScreenButton_Click(object sender, System.EventArgs e)
    {
      // The pane's own panel wins; a panel passed as sender is used only when the pane has none.
      if (this.DockPane.DockPanel != null)
      {
        this.targetPanel = this.DockPane.DockPanel;
      }
      else
      {
        TORREBEX.Core.PluginPanel pluginPanel = sender as TORREBEX.Core.PluginPanel;
        if (pluginPanel != null)
          this.targetPanel = pluginPanel;
      }
      // With no panel on the pane, the panel's ShowStripWithoutPlugin off and no pane holding
      // active content, no button is flipped: the panel is only taken out of full screen if it is
      // in it.
      if (this.DockPane.DockPanel == null && !this.targetPanel.ShowStripWithoutPlugin && System.Linq.Enumerable.Count<TORREBEX.Core.DockPane>((System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPane>) this.targetPanel.Panes, (System.Func<TORREBEX.Core.DockPane, bool>) (p => p.ActiveContent != null)) == 0)
      {
        if (!this.targetPanel.IsFullScreen())
          return;
        this.targetPanel.ExitFullScreen(e);
      }
      else
      {
        // Panes whose strip is missing, disposing or of another strip type are skipped, so only
        // live HostedForm strips are flipped.
        foreach (TORREBEX.Core.DockPane pane in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPane>) this.targetPanel.Panes)
        {
          HostedForm paneStrip = null;
          if (pane.TabStripControl() != null && !pane.TabStripControl().Disposing && !pane.TabStripControl().IsDisposed)
            paneStrip = pane.TabStripControl() as HostedForm;
          if (paneStrip != null && !paneStrip.IsDisposed)
          {
            // The check state read here is the one from before this click, so a checked button
            // means the panel is leaving full screen.
            if (paneStrip.FullScreenButton().CheckState() == 1)
            {
              string buttonText = Literals.LookupTable.Get(7816);
              if (this.DockPane.DockPanel.EnableF11)
                buttonText = Literals.LookupTable.Get(7870);
              paneStrip.FullScreenButton().SetToolTipText(buttonText);
              this.DockPane.DockPanel.SetFullScreen(false);
            }
            else
            {
              string buttonText = Literals.LookupTable.Get(7668);
              string toolTipText = TORREBEX.Core.Strings.Plugin_Docking_CancelFullScreen;
              if (this.DockPane.DockPanel.EnableF11)
              {
                buttonText = Literals.LookupTable.Get(7734);
                toolTipText = TORREBEX.Core.Strings.Plugin_Docking_PressF11CancelFullScreen;
              }
              paneStrip.FullScreenButton().SetToolTipText(buttonText);
              // For a visible document pane with F11 enabled, a background thread waits 500 ms
              // and, if the panel is then in full screen, posts a 5-second tooltip back to the UI
              // thread. The thread starts before SetFullScreen(true) below, so the wait lets its
              // check see the new state.
              if (this.DockPane.DockPanel.EnableF11 && pane.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document && !pane.IsHidden)
              {
                System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(state =>
                {
                  System.Threading.Thread.Sleep(500);
                  // A panel that left full screen during the wait shows no tip.
                  if (!this.DockPane.DockPanel.IsFullScreen())
                    return;
                  TORREBEX.Core.DockPane dockP = state as TORREBEX.Core.DockPane;
                  HostedForm strip = dockP.TabStripControl() as HostedForm;
                  if (strip == null || strip.IsDisposed || dockP.Appearance != TORREBEX.Core.DockPane.AppearanceStyle.Document)
                    return;
                  try
                  {
                    System.ComponentModel.ISynchronizeInvoke button = strip.FullScreenButton();
                    // From this worker thread InvokeRequired is true once the button has a window
                    // handle; without a handle the tip is dropped. BeginInvoke only queues the
                    // call, so the worker ends without waiting for it.
                    if (!button.InvokeRequired)
                      return;
                    button.BeginInvoke(new System.Action(() =>
                    {
                      // The strip or its tooltip may have been disposed while the call was queued;
                      // the null check and the empty catch both cover that.
                      if (strip.fullScreenButton == null || strip.fullScreenButton.ButtonToolTip() == null)
                        return;
                      try
                      {
                        // The tip is shown relative to the pane, 20 pixels below the button's
                        // top-left corner, for 5000 ms.
                        strip.FullScreenButton().ButtonToolTip().Show(toolTipText, dockP, strip.FullScreenButton().Location.X, strip.FullScreenButton().Location.Y + 20, 5000);
                      }
                      catch
                      {
                      }
                    }), null);
                  }
                  catch
                  {
                  }
                }));
                thread.IsBackground = true;
                thread.Start(pane);
              }
              this.DockPane.DockPanel.SetFullScreen(true);
            }
            // The flip comes after the tooltip and SetFullScreen calls, so the branch above always
            // sees the state from before this click.
            paneStrip.FullScreenButton().SetCheckState(paneStrip.FullScreenButton().CheckState() == 0 ? 1 : 0);
          }
        }
        // This strip's own button has been flipped in the loop when its pane belongs to
        // targetPanel, so checked now means enter full screen.
        if (this.fullScreenButton.CheckState() == 1)
          this.targetPanel.EnterFullScreen(e);
        else
          this.targetPanel.ExitFullScreen(e);
      }
    }

    /// <summary>
    /// Same lazy pattern as the full-screen bitmaps; the checked variants are the ones seen, since
    /// SetDocumentTabsOverflow checks the button whenever it shows it.
    /// </summary>
    private static System.Drawing.Bitmap OverflowImage()
    {
      if (HostedForm.overflowImage == null)
        HostedForm.overflowImage = Ui.Images.ImageResources2.GetBitmap29();
      return HostedForm.overflowImage;
    }

    private static System.Drawing.Bitmap OverflowCheckedHoverImage()
    {
      if (HostedForm.overflowCheckedHoverImage == null)
        HostedForm.overflowCheckedHoverImage = Ui.Images.ImageResources2.GetBitmap33();
      return HostedForm.overflowCheckedHoverImage;
    }

    private static System.Drawing.Bitmap OverflowCheckedImage()
    {
      if (HostedForm.overflowCheckedImage == null)
        HostedForm.overflowCheckedImage = Ui.Images.ImageResources2.GetBitmap34();
      return HostedForm.overflowCheckedImage;
    }

    /// <summary>
    /// The overflow button starts hidden and gets no unchecked hover image, so hovering changes its
    /// image only in the checked state, the state it has whenever it is visible.
    /// </summary>
    private HostedForm.StripButton OverflowButton()
    {
      if (this.overflowButton == null)
      {
        this.overflowButton = new HostedForm.StripButton(HostedForm.OverflowImage(), HostedForm.OverflowCheckedImage());
        this.overflowButton.SetCheckedHoverImage(HostedForm.OverflowCheckedHoverImage());
        this.overflowButton.SetCheckedNormalImage(HostedForm.OverflowCheckedImage());
        this.overflowButton.SetButtonHeight(HostedForm.OverflowImage().Height);
        this.overflowButton.SetButtonWidth(HostedForm.OverflowImage().Width);
        this.overflowButton.SetButtonSize(HostedForm.OverflowImage().Size);
        this.overflowButton.Click += new System.EventHandler(this.OverflowButton_Click);
        this.overflowButton.Visible = false;
        this.Controls.Add(this.overflowButton);
      }
      return this.overflowButton;
    }

    /// <summary>
    /// Every outline method builds into, and returns, the path handed out here.
    /// </summary>
    private static System.Drawing.Drawing2D.GraphicsPath TabPath()
    {
      return PathFactory.GetSharedPath();
    }

    private System.ComponentModel.IContainer ComponentContainer()
    {
      return this.components;
    }

    /// <summary>
    /// The skin's text font; BoldFont() derives from it, and tab text is both measured and drawn
    /// with these two fonts.
    /// </summary>
    public System.Drawing.Font TabFont()
    {
      return this.DockPane.DockPanel.Skin.DockPaneStripSkin.TextFont;
    }

    /// <summary>
    /// Returns null once the strip is disposed. Otherwise the bold copy is rebuilt, and the old one
    /// disposed, whenever TabFont() returns a different instance from boldFontSource; Font has no
    /// == overload, so the test is by reference and an equal but new font object also causes a
    /// rebuild.
    /// </summary>
    private System.Drawing.Font BoldFont()
    {
      if (this.IsDisposed)
        return null;
      if (this.boldFont == null)
      {
        this.boldFontSource = this.TabFont();
        this.boldFont = new System.Drawing.Font(this.TabFont(), System.Drawing.FontStyle.Bold);
      }
      else if (!(this.boldFontSource == this.TabFont()))
      {
        this.boldFont.Dispose();
        this.boldFontSource = this.TabFont();
        this.boldFont = new System.Drawing.Font(this.TabFont(), System.Drawing.FontStyle.Bold);
      }
      return this.boldFont;
    }

    private int StartDisplayingTab()
    {
      return this.startDisplayingTab;
    }

    /// <summary>
    /// Moving the anchor invalidates, so the next paint lays out the document tabs again from it.
    /// </summary>
    private void SetStartDisplayingTab(int index)
    {
      this.startDisplayingTab = index;
      this.Invalidate();
    }

    private int EndDisplayingTab()
    {
      return this.endDisplayingTab;
    }

    private void SetEndDisplayingTab(int index)
    {
      this.endDisplayingTab = index;
    }

    private int FirstDisplayingTab()
    {
      return this.firstDisplayingTab;
    }

    private void SetFirstDisplayingTab(int index)
    {
      this.firstDisplayingTab = index;
    }

    /// <summary>
    /// Only a change of value touches the button: overflow checks and shows it, no overflow
    /// unchecks and hides it.
    /// </summary>
    private void SetDocumentTabsOverflow(bool overflow)
    {
      if (this.documentTabsOverflow == overflow)
        return;
      this.documentTabsOverflow = overflow;
      if (overflow)
      {
        this.OverflowButton().SetCheckState(1);
        this.OverflowButton().Visible = true;
      }
      else
      {
        this.OverflowButton().SetCheckState(0);
        this.OverflowButton().Visible = false;
      }
    }

    /// <summary>
    /// Fixed pixel metrics for tool-window tabs follow; the zero gaps keep the strip flush with the
    /// client area, and the 16 x 16 image has 3 pixels above and 1 below.
    /// </summary>
    private static int ToolWindowStripTopGap()
    {
      return 0;
    }

    private static int StripBottomGap()
    {
      return 0;
    }

    private static int ToolWindowTabStripLeftGap()
    {
      return 0;
    }

    private static int ToolWindowTabStripRightGap()
    {
      return 0;
    }

    private static int ToolWindowImageHeight()
    {
      return 16;
    }

    private static int ToolWindowImageWidth()
    {
      return 16;
    }

    private static int ToolWindowImageTopGap()
    {
      return 3;
    }

    private static int ToolWindowImageBottomGap()
    {
      return 1;
    }

    private static int ToolWindowImageLeftGap()
    {
      return 2;
    }

    private static int ToolWindowImageRightGap()
    {
      return 0;
    }

    private static int ToolWindowTextRightGap()
    {
      return 3;
    }

    private static int ToolWindowSeparatorTopGap()
    {
      return 3;
    }

    private static int ToolWindowSeparatorBottomGap()
    {
      return 3;
    }

    /// <summary>
    /// Centred single-line text cut with an ellipsis; right-to-left adds both the reading-order
    /// flag and right alignment.
    /// </summary>
    private System.Windows.Forms.TextFormatFlags ToolWindowTextFormat()
    {
      System.Windows.Forms.TextFormatFlags textFormatFlags = System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.VerticalCenter;
      if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        return textFormatFlags | System.Windows.Forms.TextFormatFlags.RightToLeft | System.Windows.Forms.TextFormatFlags.Right;
      return textFormatFlags;
    }

    private static int DocumentTabBottomGap()
    {
      return 0;
    }

    /// <summary>
    /// Same base flags as the tool-window format, but right-to-left adds only the reading-order
    /// flag.
    /// </summary>
    private System.Windows.Forms.TextFormatFlags DocumentTextFormat()
    {
      System.Windows.Forms.TextFormatFlags textFormatFlags = System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.VerticalCenter;
      if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        return textFormatFlags | System.Windows.Forms.TextFormatFlags.RightToLeft;
      return textFormatFlags;
    }

    /// <summary>
    /// Upper bound on a document tab's width; CalculateDocumentTab caps every measured width at
    /// this value.
    /// </summary>
    private static int DocumentTabMaxWidth()
    {
      return 200;
    }

    /// <summary>
    /// The 6-pixel gaps above and below set the button height LayoutButtons aims for; the 20
    /// between buttons and the 15 at the right are reserved by TabsRectangle.
    /// </summary>
    private static int DocumentButtonTopGap()
    {
      return 6;
    }

    private static int DocumentButtonBottomGap()
    {
      return 6;
    }

    private static int DocumentButtonGapBetween()
    {
      return 20;
    }

    private static int DocumentButtonRightGap()
    {
      return 15;
    }

    private static int DocumentTabLeftGap()
    {
      return 0;
    }

    private static int DocumentTabRightGap()
    {
      return 3;
    }

    /// <summary>
    /// Icon, text and close-button gaps inside a document tab; GetDocumentTabMaxWidth adds them up
    /// to size the tab, and DrawDocumentTab takes them off again to place the parts.
    /// </summary>
    private static int DocumentIconLeftGap()
    {
      return 8;
    }

    private static int DocumentIconRightGap()
    {
      return 0;
    }

    private static int DocumentIconWidth()
    {
      return 16;
    }

    private static int DocumentIconHeight()
    {
      return 16;
    }

    private static int DocumentTextLeftGap()
    {
      return 5;
    }

    private static int DocumentTextRightGap()
    {
      return 2;
    }

    private static int DocumentCloseBottomGap()
    {
      return 6;
    }

    private static int CloseButtonLeftGap()
    {
      return 5;
    }

    private static int CloseButtonRightGap()
    {
      return 8;
    }

    private static int CloseButtonHeight()
    {
      return 16;
    }

    private static int CloseButtonWidth()
    {
      return 16;
    }

    /// <summary>
    /// System pens are not owned here, so nothing in this class disposes them.
    /// </summary>
    private static System.Drawing.Pen OutlineInnerPen()
    {
      return System.Drawing.SystemPens.GrayText;
    }

    private static System.Drawing.Pen OutlineOuterPen()
    {
      return System.Drawing.SystemPens.ControlDarkDark;
    }

    /// <summary>
    /// The three control styles give double-buffered painting done wholly in OnPaint; the tooltip
    /// and overflow menu go into the components container so Dispose can release them together.
    /// </summary>
    public HostedForm(TORREBEX.Core.DockPane pane)
      : base(pane)
    {
      this.startDisplayingTab = 0;
      this.endDisplayingTab = 0;
      this.firstDisplayingTab = 0;
      this.documentTabsOverflow = false;
      this.showFullScreenButton = false;
      this.hoveredTab = null;
      this.lastHoveredTabRect = System.Drawing.Rectangle.Empty;
      this.closeButtonHovered = false;
      this.tabTextToolTip = new System.Windows.Forms.ToolTip();
      this.toolTipTabIndex = -1;
      this.pressedCloseContent = null;
      this.overflowMenuShown = false;
      this.hoveredMenuItem = null;
      this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
      this.UpdateStyles();
      this.SuspendLayout();
      this.components = new System.ComponentModel.Container();
      this.toolTip = new System.Windows.Forms.ToolTip(this.ComponentContainer());
      this.overflowMenu = new System.Windows.Forms.ContextMenuStrip(this.ComponentContainer());
      this.ResumeLayout();
      // Three panel events are subscribed; for the two full-screen events any equal handler is
      // removed first, so each strip's handler is attached once.
      this.DockPane.DockPanel.OutsideClicked += new System.EventHandler<System.EventArgs>(this.DockPanel_OutsideClicked);
      this.DockPane.DockPanel.CancelFullScreenRequested -= new System.EventHandler<System.EventArgs>(this.DockPanel_CancelFullScreenRequested);
      this.DockPane.DockPanel.CancelFullScreenRequested += new System.EventHandler<System.EventArgs>(this.DockPanel_CancelFullScreenRequested);
      this.DockPane.DockPanel.FullScreenRequested -= new System.EventHandler<System.EventArgs>(this.DockPanel_FullScreenRequested);
      this.DockPane.DockPanel.FullScreenRequested += new System.EventHandler<System.EventArgs>(this.DockPanel_FullScreenRequested);
    }

    /// <summary>
    /// Enters full screen only from the unchecked state, by running the normal click path so every
    /// strip's button is flipped; exceptions are swallowed so they do not leave this handler and
    /// stop the panel's remaining handlers.
    /// </summary>
    private void DockPanel_FullScreenRequested(object sender, System.EventArgs e)
    {
      try
      {
        if (this.FullScreenButton().CheckState() != 0)
          return;
        this.FullScreenButton_Click(sender, new System.EventArgs());
      }
      catch
      {
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The panel outlives its strips, so the panel events subscribed in the constructor are
        // released here; a disposed strip must not answer a full-screen request.
        this.DockPane.DockPanel.OutsideClicked -= new System.EventHandler<System.EventArgs>(this.DockPanel_OutsideClicked);
        this.DockPane.DockPanel.CancelFullScreenRequested -= new System.EventHandler<System.EventArgs>(this.DockPanel_CancelFullScreenRequested);
        this.DockPane.DockPanel.FullScreenRequested -= new System.EventHandler<System.EventArgs>(this.DockPanel_FullScreenRequested);
        // The container takes toolTip and overflowMenu with it; the bold font is owned by this
        // strip and released here too.
        this.ComponentContainer().Dispose();
        if (this.boldFont != null)
        {
          this.boldFont.Dispose();
          this.boldFont = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The strip height for the current appearance.
    /// </summary>
    protected internal override int MeasureHeight()
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        return this.MeasureToolWindowHeight();
      return this.MeasureDocumentHeight();
    }

    /// <summary>
    /// Zero hides the strip for an auto-hidden pane or a single tab, the same cases in which
    /// CalculateToolWindowTabs skips layout. Example: font height 15 against 16+3+1 = 20 gives 20
    /// plus ToolWindowStripGapTop.
    /// </summary>
    private int MeasureToolWindowHeight()
    {
      if (this.DockPane.IsAutoHide || this.GetTabs().Count <= 1)
        return 0;
      return System.Math.Max(this.TabFont().Height, HostedForm.ToolWindowImageHeight() + HostedForm.ToolWindowImageTopGap() + HostedForm.ToolWindowImageBottomGap()) + this.DockPane.DockPanel.ToolWindowStripGapTop + HostedForm.StripBottomGap();
    }

    /// <summary>
    /// The taller of the text row and the button row, plus the strip's top gap. Example: font 15
    /// with DocumentTabGapTop 5 gives 20, a 16-pixel button gives 16+6+6 = 28, so the height is 28
    /// + DocumentStripGapTop. Calling FullScreenButton() here creates the button if needed.
    /// </summary>
    private int MeasureDocumentHeight()
    {
      return System.Math.Max(this.TabFont().Height + this.DockPane.DockPanel.DocumentTabGapTop, this.FullScreenButton().ButtonHeight() + HostedForm.DocumentButtonTopGap() + HostedForm.DocumentButtonBottomGap()) + HostedForm.DocumentTabBottomGap() + this.DockPane.DockPanel.DocumentStripGapTop;
    }

    /// <summary>
    /// Paints the background gradient, the optional septal lines, overflow backdrop and background
    /// image, then the base painting, then lays out and draws the tabs. Layout happens on every
    /// paint, so the positions used by mouse handling are those of the last paint.
    /// </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
      System.Drawing.Rectangle tabsRect = this.TabsRectangle();
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
      {
        // The tabs rectangle is widened back over the button area so the gradient spans the strip;
        // the two 20-pixel button gaps are not added back. LinearGradientBrush throws for a
        // rectangle with zero width or height, hence the size check.
        tabsRect.X -= HostedForm.DocumentTabLeftGap();
        tabsRect.Width += HostedForm.DocumentTabLeftGap() + HostedForm.DocumentTabRightGap() + HostedForm.DocumentButtonRightGap() + this.FullScreenButton().ButtonWidth() + this.OverflowButton().ButtonWidth();
        if (tabsRect.Width > 0 && tabsRect.Height > 0)
        {
          System.Drawing.Color startColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().DockStripGradient().StartColor;
          System.Drawing.Color endColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().DockStripGradient().EndColor;
          System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().DockStripGradient().GradientMode();
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(tabsRect, startColor, endColor, linearGradientMode))
          {
            // The fill starts 2 pixels above and left of the client origin and keeps the client's
            // right and bottom edges.
            System.Drawing.Rectangle fillRect = this.ClientRectangle;
            fillRect.Y = this.ClientRectangle.Y - 2;
            fillRect.X = this.ClientRectangle.X - 2;
            fillRect.Width = this.ClientRectangle.Width + 2;
            fillRect.Height = this.ClientRectangle.Height + 2;
            e.Graphics.FillRectangle(brush, fillRect);
          }
          // One line per unit of TabStripBottomSeptalLineHeight, each one pixel higher than the
          // last, starting at the client rectangle's Bottom coordinate.
          if (this.DockPane.DockPanel.ShowTabStripBottomSeptalLine)
          {
            System.Drawing.Rectangle clientRect = this.ClientRectangle;
            using (System.Drawing.Pen pen = new System.Drawing.Pen(this.DockPane.DockPanel.TabStripBottomSeptalLineBackColor))
              for (int index = 0; index < this.DockPane.DockPanel.TabStripBottomSeptalLineHeight; ++index)
                e.Graphics.DrawLine(pen, new System.Drawing.Point(clientRect.Left, clientRect.Bottom - index), new System.Drawing.Point(clientRect.Right, clientRect.Bottom - index));
          }
          // While the overflow menu is open a block in the menu colour is painted behind the
          // overflow button, 15 pixels wider on each side and starting 7 above it; the flag is
          // then cleared so later paints skip it.
          if (this.overflowMenuShown && this.OverflowMenu().Visible)
          {
            using (System.Drawing.SolidBrush menuBrush = new System.Drawing.SolidBrush(this.DockPane.DockPanel.OverFlowMenuBackColor))
              e.Graphics.FillRectangle(menuBrush, this.OverflowButton().Location.X - 15, this.OverflowButton().Location.Y - 7, 30 + this.OverflowButton().ButtonWidth(), this.ClientRectangle.Height + 2);
            this.overflowMenuShown = false;
          }
        }
      }
      else
      {
        System.Drawing.Color startColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().DockStripGradient().StartColor;
        System.Drawing.Color endColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().DockStripGradient().EndColor;
        System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().DockStripGradient().GradientMode();
        using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(tabsRect, startColor, endColor, linearGradientMode))
          e.Graphics.FillRectangle(brush, tabsRect);
      }
      // The background image is laid out into a temporary bitmap 100 pixels wider than the tabs
      // rectangle and drawn over the gradient.
      if (this.DockPane.DockPanel.TabStripBackgroundImage != null)
      {
        System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(tabsRect.Left, tabsRect.Top), new System.Drawing.Size(tabsRect.Width + 100, tabsRect.Height));
        using (System.Drawing.Bitmap layoutImage = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height))
        {
          TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.TabStripBackgroundImage, layoutImage, this.DockPane.DockPanel.TabStripBackgroundImageLayout);
          e.Graphics.DrawImage(layoutImage, imageRect);
        }
      }
      base.OnPaint(e);
      // If the active document got zero width, EnsureDocumentTabVisible anchors the layout on it
      // and returns true, and the second pass places it; SetStartDisplayingTab also invalidates,
      // so one more paint follows.
      this.CalculateTabs();
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document && this.DockPane.ActiveContent != null && this.EnsureDocumentTabVisible(this.DockPane.ActiveContent, false))
        this.CalculateTabs();
      this.DrawTabStrip(e.Graphics);
    }

    /// <summary>
    /// Refreshes the buttons' visibility and enabled state, then repaints.
    /// </summary>
    protected override void OnRefreshChanges()
    {
      this.SetInertButtons();
      this.Invalidate();
    }

    /// <summary>
    /// Returns a new path in screen coordinates made of the tab's outline joined to the pane's
    /// client rectangle.
    /// </summary>
    protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(
      int index)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
        return this.GetDocumentOutline(index);
      return this.GetToolWindowOutline(index);
    }

    /// <summary>
    /// The tab rectangle is widened half its height to the left to cover the leading slope, then
    /// clipped to the tabs area. The tab outline is built as if active; the lines then run from the
    /// tab's bottom-right around the pane's right, bottom and left sides and back, or around the
    /// top when the strip sits at the bottom.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath GetDocumentOutline(int index)
    {
      System.Drawing.Rectangle tabRect = this.TabRectangle(index);
      tabRect.X -= tabRect.Height / 2;
      tabRect.Intersect(this.TabsRectangle());
      System.Drawing.Rectangle screenTab = this.RectangleToScreen(RectangleHelper.RtlTransform(this, tabRect));
      System.Drawing.Rectangle rectangle = this.DockPane.RectangleToScreen(this.DockPane.ClientRectangle);
      System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
      System.Drawing.Drawing2D.GraphicsPath outline = this.GetDocumentTabOutline(this.GetTabs().TabAt(index), true, true, true);
      path.AddPath(outline, true);
      if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
      {
        path.AddLine(screenTab.Right, screenTab.Top, rectangle.Right, screenTab.Top);
        path.AddLine(rectangle.Right, screenTab.Top, rectangle.Right, rectangle.Top);
        path.AddLine(rectangle.Right, rectangle.Top, rectangle.Left, rectangle.Top);
        path.AddLine(rectangle.Left, rectangle.Top, rectangle.Left, screenTab.Top);
        path.AddLine(rectangle.Left, screenTab.Top, screenTab.Right, screenTab.Top);
      }
      else
      {
        path.AddLine(screenTab.Right, screenTab.Bottom, rectangle.Right, screenTab.Bottom);
        path.AddLine(rectangle.Right, screenTab.Bottom, rectangle.Right, rectangle.Bottom);
        path.AddLine(rectangle.Right, rectangle.Bottom, rectangle.Left, rectangle.Bottom);
        path.AddLine(rectangle.Left, rectangle.Bottom, rectangle.Left, screenTab.Bottom);
        path.AddLine(rectangle.Left, screenTab.Bottom, screenTab.Right, screenTab.Bottom);
      }
      return path;
    }

    /// <summary>
    /// Here the lines leave the tab's top edge and run around the pane's left, top and right sides.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath GetToolWindowOutline(int index)
    {
      System.Drawing.Rectangle tabRect = this.TabRectangle(index);
      tabRect.Intersect(this.TabsRectangle());
      System.Drawing.Rectangle screenTab = this.RectangleToScreen(RectangleHelper.RtlTransform(this, tabRect));
      System.Drawing.Rectangle rectangle = this.DockPane.RectangleToScreen(this.DockPane.ClientRectangle);
      System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
      System.Drawing.Drawing2D.GraphicsPath outline = this.GetTabOutline(this.GetTabs().TabAt(index), true, true);
      path.AddPath(outline, true);
      path.AddLine(screenTab.Left, screenTab.Top, rectangle.Left, screenTab.Top);
      path.AddLine(rectangle.Left, screenTab.Top, rectangle.Left, rectangle.Top);
      path.AddLine(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
      path.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, screenTab.Top);
      path.AddLine(rectangle.Right, screenTab.Top, screenTab.Right, screenTab.Top);
      return path;
    }

    private void CalculateTabs()
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        this.CalculateToolWindowTabs();
      else
        this.CalculateDocumentTabs();
    }

    /// <summary>
    /// Shares the strip width among tool-window tabs. Tabs no wider than the current average keep
    /// their measured width; each pass raises the average for the rest until a pass fixes nothing,
    /// and the rest split what remains, the first few taking one extra pixel. Example: width 301,
    /// tabs 60, 150, 200: average 100 fixes the first, then (301-60)/2 = 120 fits no other, the
    /// remainder 301-60-240 = 1 gives widths 60, 121, 120 at x 0, 60, 181.
    /// </summary>
    private void CalculateToolWindowTabs()
    {
      // Nothing is laid out for a single tab or an auto-hidden pane, the cases where
      // MeasureToolWindowHeight returns 0; this also keeps count above 1 for the division below.
      if (this.GetTabs().Count <= 1 || this.DockPane.IsAutoHide)
        return;
      System.Drawing.Rectangle rectangle = this.TabStripRectangle();
      int count = this.GetTabs().Count;
      foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
      {
        // Every tab starts unfixed with its natural width, so each call starts fresh.
        tab.SetMeasuredWidth(this.GetMaxTabWidth(this.GetTabs().IndexOf(tab)));
        tab.SetFixedWidth(false);
      }
      int totalWidth = rectangle.Width - HostedForm.ToolWindowTabStripLeftGap() - HostedForm.ToolWindowTabStripRightGap();
      int fixedWidth = 0;
      int averageWidth = totalWidth / count;
      int remainingTabs = count;
      bool anyFixed = true;
      // The loop stops when a pass fixes nothing or every tab is fixed; remainingTabs is checked
      // before each division.
      while (anyFixed && remainingTabs > 0)
      {
        anyFixed = false;
        foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
        {
          if (!tab.IsFixedWidth() && tab.MeasuredWidth() <= averageWidth)
          {
            tab.SetFixedWidth(true);
            tab.SetTabWidth(tab.MeasuredWidth());
            fixedWidth += tab.TabWidth();
            anyFixed = true;
            --remainingTabs;
          }
        }
        if (remainingTabs != 0)
          averageWidth = (totalWidth - fixedWidth) / remainingTabs;
      }
      if (remainingTabs > 0)
      {
        // The pixels lost to integer division; the first roundUpWidth unfixed tabs take one each.
        int roundUpWidth = totalWidth - fixedWidth - averageWidth * remainingTabs;
        foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
        {
          if (!tab.IsFixedWidth())
          {
            tab.SetFixedWidth(true);
            if (roundUpWidth > 0)
            {
              tab.SetTabWidth(averageWidth + 1);
              --roundUpWidth;
            }
            else
              tab.SetTabWidth(averageWidth);
          }
        }
      }
      // Tabs are placed edge to edge in index order from the strip's left.
      int tabX = rectangle.X + HostedForm.ToolWindowTabStripLeftGap();
      foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
      {
        tab.SetTabX(tabX);
        tabX += tab.TabWidth();
      }
    }

    /// <summary>
    /// Places one document tab at x, or hides it at x 0 with width 0 when its right edge would
    /// reach the strip's right edge; the anchor tab is placed regardless. x advances either way, so
    /// once a tab misses in a pass every later one misses too. Example, right edge 710 and
    /// 200-pixel tabs from 0: they end at 200, 400, 600, and the fourth, ending at 800, is hidden.
    /// Returns true for a hidden tab.
    /// </summary>
    private bool CalculateDocumentTab(System.Drawing.Rectangle rectTabStrip, ref int x, int index)
    {
      bool overflow = false;
      HostedForm.DockPaneTab tab = this.GetTabs().TabAt(index) as HostedForm.DockPaneTab;
      tab.SetMeasuredWidth(this.GetMaxTabWidth(index));
      // Natural width, capped at 200.
      int width = System.Math.Min(tab.MeasuredWidth(), HostedForm.DocumentTabMaxWidth());
      if (x + width < rectTabStrip.Right || index == this.StartDisplayingTab())
      {
        tab.SetTabX(x);
        tab.SetTabWidth(width);
        this.SetEndDisplayingTab(index);
      }
      else
      {
        tab.SetTabX(0);
        tab.SetTabWidth(0);
        overflow = true;
      }
      x += width;
      return overflow;
    }

    /// <summary>
    /// Lays out document tabs so the anchor tab is shown and flags overflow when any tab is hidden.
    /// The result is stored in each DockPaneTab, in EndDisplayingTab and FirstDisplayingTab, and
    /// finally in the overflow button.
    /// </summary>
    private void CalculateDocumentTabs()
    {
      // An anchor beyond the end, left behind by closed tabs, falls back to the first tab.
      if (this.startDisplayingTab >= this.GetTabs().Count)
        this.startDisplayingTab = 0;
      System.Drawing.Rectangle rectTabStrip = this.TabsRectangle();
      int x = rectTabStrip.X;
      bool overflow = false;
      // Anchor past the first tab: a backward pass from the anchor finds how many tabs ending at
      // it fit, leaving EndDisplayingTab at the lowest one placed; a forward pass from there sets
      // the real positions. Example: six 200-pixel tabs, 710 wide, anchor 5: the backward pass
      // places 5, 4, 3 and hides 2, 1, 0, so tabs 3 to 5 sit at 0, 200, 400.
      if (this.startDisplayingTab > 0)
      {
        int tabX = x;
        HostedForm.DockPaneTab tab = this.GetTabs().TabAt(this.startDisplayingTab) as HostedForm.DockPaneTab;
        tab.SetMeasuredWidth(this.GetMaxTabWidth(this.startDisplayingTab));
        for (int i = this.StartDisplayingTab(); i >= 0; --i)
          this.CalculateDocumentTab(rectTabStrip, ref tabX, i);
        this.SetFirstDisplayingTab(this.EndDisplayingTab());
        tabX = x;
        for (int i = this.EndDisplayingTab(); i < this.GetTabs().Count; ++i)
          overflow = this.CalculateDocumentTab(rectTabStrip, ref tabX, i);
        // Tabs left of the first shown one are hidden, which the forward pass alone would not
        // report.
        if (this.FirstDisplayingTab() != 0)
          overflow = true;
      }
      else
      {
        // Anchor 0: a single left-to-right pass, and the second loop does not run. Since a hidden
        // tab hides all later ones, the value from the last tab tells whether any tab overflowed.
        for (int i = this.StartDisplayingTab(); i < this.GetTabs().Count; ++i)
          overflow = this.CalculateDocumentTab(rectTabStrip, ref x, i);
        for (int i = 0; i < this.StartDisplayingTab(); ++i)
          overflow = this.CalculateDocumentTab(rectTabStrip, ref x, i);
        this.SetFirstDisplayingTab(this.StartDisplayingTab());
      }
      // When everything fits, the anchor is reset and all tabs are repositioned from the strip's
      // left, shifted right by half the strip height for the leading slope (18 for a 36-pixel
      // strip), or, under the style that uses TabIntervalWidth, starting at twice the strip X and
      // spaced by that width. Widths from the pass above are kept.
      if (!overflow)
      {
        this.startDisplayingTab = 0;
        this.SetFirstDisplayingTab(0);
        int tabX = rectTabStrip.X + rectTabStrip.Height / 2;
        if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.TORREBEXStyle)
          tabX = rectTabStrip.X * 2;
        foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
        {
          tab.SetTabX(tabX);
          tabX += tab.TabWidth();
          if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.TORREBEXStyle)
          {
            int tabIntervalWidth = this.DockPane.DockPanel.TabIntervalWidth;
            tabX += tabIntervalWidth;
          }
        }
      }
      // Updates the overflow button only when the result changed.
      this.SetDocumentTabsOverflow(overflow);
    }

    /// <summary>
    /// Only document strips holding the content take part; the tabs are laid out first so the check
    /// sees current widths.
    /// </summary>
    protected internal override void EnsureTabVisible(TORREBEX.Core.IDockContent content)
    {
      if (this.Appearance != TORREBEX.Core.DockPane.AppearanceStyle.Document || !this.GetTabs().ContainsContent(content))
        return;
      this.CalculateTabs();
      this.EnsureDocumentTabVisible(content, true);
    }

    /// <summary>
    /// Width 0 means the last layout hid the tab; the tab then becomes the anchor and true is
    /// returned so the caller can lay out again. A tab already shown, or not on this strip, returns
    /// false.
    /// </summary>
    private bool EnsureDocumentTabVisible(TORREBEX.Core.IDockContent content, bool repaint)
    {
      int index = this.GetTabs().IndexOfContent(content);
      if (index < 0)
        return false;
      HostedForm.DockPaneTab tab = this.GetTabs().TabAt(index) as HostedForm.DockPaneTab;
      if (tab.TabWidth() != 0)
        return false;
      this.SetStartDisplayingTab(index);
      if (repaint)
        this.Invalidate();
      return true;
    }

    private int GetMaxTabWidth(int index)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        return this.GetToolWindowTabMaxWidth(index);
      return this.GetDocumentTabMaxWidth(index);
    }

    /// <summary>
    /// A fixed tab length from the panel overrides measuring. Otherwise icon, text and gaps are
    /// added up: text 80 wide gives 16+80+2+0+3 = 101, or 117 when close icons are shown.
    /// </summary>
    private int GetToolWindowTabMaxWidth(int index)
    {
      if (this.DockPane.DockPanel.TabIsFixedLength)
        return this.DockPane.DockPanel.TabMaxLength;
      TORREBEX.Core.IDockContent content = this.GetTabs().TabAt(index).Content;
      System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(content.DockHandler.TabText, this.TabFont());
      int width = HostedForm.ToolWindowImageWidth() + size.Width + HostedForm.ToolWindowImageLeftGap() + HostedForm.ToolWindowImageRightGap() + HostedForm.ToolWindowTextRightGap();
      if (this.DockPane.DockPanel.ShowDocumentCloseIcon)
        width += HostedForm.CloseButtonWidth();
      return width;
    }

    /// <summary>
    /// Measured in the bold font within TabMaxLength by the tab height. Example, text 80 wide:
    /// 80+5+2 = 87, then 16+8+0+2 more = 113 with an icon or 8+2 more = 97 without, plus 5+16+8 =
    /// 29 for the close button: 142 or 126. The height comes from DocumentTabRectangle, which
    /// depends only on the strip, so it is valid before the tab has a position.
    /// </summary>
    private int GetDocumentTabMaxWidth(int index)
    {
      if (this.DockPane.DockPanel.TabIsFixedLength)
        return this.DockPane.DockPanel.TabMaxLength;
      TORREBEX.Core.IDockContent content = this.GetTabs().TabAt(index).Content;
      int height = this.DocumentTabRectangle(index).Height;
      System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(content.DockHandler.TabText, this.BoldFont(), new System.Drawing.Size(this.DockPane.DockPanel.TabMaxLength, height), this.DocumentTextFormat());
      int textWidth = size.Width + HostedForm.DocumentTextLeftGap() + HostedForm.DocumentTextRightGap();
      int width = !this.DockPane.DockPanel.ShowDocumentIcon ? textWidth + HostedForm.DocumentIconLeftGap() + HostedForm.DocumentTextRightGap() : textWidth + HostedForm.DocumentIconWidth() + HostedForm.DocumentIconLeftGap() + HostedForm.DocumentIconRightGap() + HostedForm.DocumentTextRightGap();
      return width + HostedForm.CloseButtonLeftGap() + HostedForm.CloseButtonWidth() + HostedForm.CloseButtonRightGap();
    }

    private void DrawTabStrip(System.Drawing.Graphics g)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
        this.DrawDocumentTabStrip(g);
      else
        this.DrawToolWindowTabStrip(g);
    }

    /// <summary>
    /// Inactive tabs are drawn in index order and the active tab last, so its leading slope lies
    /// over its neighbour. Clipping to the tabs rectangle keeps tabs out of the button area, and
    /// VisibleTabs is rebuilt from the tabs drawn here.
    /// </summary>
    private void DrawDocumentTabStrip(System.Drawing.Graphics g)
    {
      this.SetVisibleTabs(new System.Collections.Generic.List<HostedForm.DockPaneTab>());
      int count = this.GetTabs().Count;
      if (count == 0)
        return;
      System.Drawing.Rectangle stripRect = this.TabStripRectangle();
      System.Drawing.Rectangle tabsRect = this.TabsRectangle();
      System.Drawing.Rectangle tabRect = System.Drawing.Rectangle.Empty;
      HostedForm.DockPaneTab tabActive = null;
      g.SetClip(RectangleHelper.RtlTransform(this, tabsRect));
      int index = 0;
      while (index < count)
      {
        tabRect = this.TabRectangle(index);
        if (this.GetTabs().TabAt(index).Content == this.DockPane.ActiveContent)
        {
          tabActive = this.GetTabs().TabAt(index) as HostedForm.DockPaneTab;
        }
        else
        {
          if (tabRect.IntersectsWith(tabsRect))
          {
            this.VisibleTabs().Add(this.GetTabs().TabAt(index) as HostedForm.DockPaneTab);
            this.DrawTab(g, this.GetTabs().TabAt(index) as HostedForm.DockPaneTab, tabRect);
          }
        }
        ++index;
      }
      // The clip widens to the whole strip for the line drawn along the top of a bottom strip,
      // then narrows again for the active tab.
      g.SetClip(stripRect);
      if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
        g.DrawLine(HostedForm.OutlineOuterPen(), stripRect.Left, stripRect.Top + 1, stripRect.Right, stripRect.Top + 1);
      g.SetClip(RectangleHelper.RtlTransform(this, tabsRect));
      // With no active tab on this strip, or one hidden by overflow, nothing more is drawn.
      if (tabActive == null)
        return;
      tabRect = this.TabRectangle(this.GetTabs().IndexOf(tabActive));
      if (!tabRect.IntersectsWith(tabsRect))
        return;
      this.DrawTab(g, tabActive, tabRect);
    }

    /// <summary>
    /// A line along the top, the panel's strip paint hook with the strip rectangle, then every tab
    /// in index order; tool windows have no clipping and no overflow.
    /// </summary>
    private void DrawToolWindowTabStrip(System.Drawing.Graphics g)
    {
      System.Drawing.Rectangle stripRect = this.TabStripRectangle();
      g.DrawLine(HostedForm.OutlineInnerPen(), stripRect.Left, stripRect.Top, stripRect.Right, stripRect.Top);
      this.DockPane.DockPanel.OnToolWindowStripPaint(this, new System.Windows.Forms.PaintEventArgs(g, stripRect));
      for (int index = 0; index < this.GetTabs().Count; ++index)
        this.DrawTab(g, this.GetTabs().TabAt(index) as HostedForm.DockPaneTab, this.TabRectangle(index));
    }

    /// <summary>
    /// Rectangles come from the x and width stored by the last layout, so a hidden document tab
    /// gives a zero-width rectangle at x 0.
    /// </summary>
    internal System.Drawing.Rectangle TabRectangle(int index)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        return this.ToolWindowTabRectangle(index);
      return this.DocumentTabRectangle(index);
    }

    private System.Drawing.Rectangle ToolWindowTabRectangle(int index)
    {
      System.Drawing.Rectangle stripRect = this.TabStripRectangle();
      HostedForm.DockPaneTab tab = (HostedForm.DockPaneTab) this.GetTabs().TabAt(index);
      return new System.Drawing.Rectangle(tab.TabX(), stripRect.Y, tab.TabWidth(), stripRect.Height);
    }

    /// <summary>
    /// With the strip at the top the tab starts DocumentTabGapTop below the strip's top; at the
    /// bottom it starts at the strip's top. Both are the strip height less that gap tall: strip Y
    /// 4, height 36, gap 5 gives Y 9, height 31 at the top.
    /// </summary>
    private System.Drawing.Rectangle DocumentTabRectangle(int index)
    {
      System.Drawing.Rectangle stripRect = this.TabStripRectangle();
      HostedForm.DockPaneTab tab = (HostedForm.DockPaneTab) this.GetTabs().TabAt(index);
      System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle();
      rectangle.X = tab.TabX();
      rectangle.Width = tab.TabWidth();
      rectangle.Height = stripRect.Height - this.DockPane.DockPanel.DocumentTabGapTop;
      rectangle.Y = this.DockPane.DockPanel.DocumentTabStripLocation != TORREBEX.Core.DocumentTabStripLocation.Bottom ? stripRect.Y + this.DockPane.DockPanel.DocumentTabGapTop : stripRect.Y + HostedForm.DocumentTabBottomGap();
      return rectangle;
    }

    private void DrawTab(
      System.Drawing.Graphics g,
      HostedForm.DockPaneTab tab,
      System.Drawing.Rectangle rect)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        this.DrawToolWindowTab(g, tab, rect);
      else
        this.DrawDocumentTab(g, tab, rect);
    }

    /// <summary>
    /// Document outlines built here pass isActive false; GetDocumentTabOutline still treats a tab
    /// as active when its content is the pane's active content.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath GetTabOutline(
      TORREBEX.Core.DockPaneStripBase.Tab tab,
      bool rtlTransform,
      bool toScreen,
      bool calculateTransparentArea = false,
      System.Drawing.Graphics g = null)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        return this.GetToolWindowTabOutline(tab, rtlTransform, toScreen, calculateTransparentArea, g);
      return this.GetDocumentTabOutline(tab, rtlTransform, toScreen, false, calculateTransparentArea, g);
    }

    /// <summary>
    /// The tab rectangle is mirrored for right-to-left, then mapped to the screen if asked, before
    /// RectangleHelper.AddTabOutline adds it to the path.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath GetToolWindowTabOutline(
      TORREBEX.Core.DockPaneStripBase.Tab tab,
      bool rtlTransform,
      bool toScreen,
      bool calculateTransparentArea = false,
      System.Drawing.Graphics g = null)
    {
      System.Drawing.Rectangle tabOutline = this.TabRectangle(this.GetTabs().IndexOf(tab));
      if (rtlTransform)
        tabOutline = RectangleHelper.RtlTransform(this, tabOutline);
      if (toScreen)
        tabOutline = this.RectangleToScreen(tabOutline);
      RectangleHelper.AddTabOutline(HostedForm.TabPath(), tabOutline, false);
      return HostedForm.TabPath();
    }

    /// <summary>
    /// Builds the outline in three parts, a leading edge, the top edge and a trailing edge,
    /// mirrored onto the right side for right-to-left and flipped vertically for a bottom strip.
    /// curveSize is the corner size and slopeSize the small step of the Trapezoid style;
    /// slopeOffset is the run of its slopes, 31/2-5 = 10 for a 31-pixel tab.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath GetDocumentTabOutline(
      TORREBEX.Core.DockPaneStripBase.Tab tab,
      bool rtlTransform,
      bool toScreen,
      bool isActive,
      bool calculateTransparentArea = false,
      System.Drawing.Graphics g = null)
    {
      int curveSize = 2;
      int slopeSize = 4;
      // Reset first so only this tab's figure is in the path.
      HostedForm.TabPath().Reset();
      System.Drawing.Rectangle tabOutline = this.TabRectangle(this.GetTabs().IndexOf(tab));
      // A background image takes 3 pixels off the tab height.
      if (this.DockPane.DockPanel.TabStripBackgroundImage != null)
        tabOutline.Height -= 3;
      if (rtlTransform)
        tabOutline = RectangleHelper.RtlTransform(this, tabOutline);
      if (toScreen)
        tabOutline = this.RectangleToScreen(tabOutline);
      int slopeOffset = tabOutline.Height / 2 - 5;
      // The active tab, a tab drawn as active and the first shown tab get a leading slope that
      // reaches past the left edge over the previous tab; other tabs start with a vertical half
      // height and slope only above it. Example in the diagonal style, height 31: the slope runs
      // from Left-15 at the bottom to Left+14 at the top.
      if (tab.Content == this.DockPane.ActiveContent || isActive || this.GetTabs().IndexOf(tab) == this.FirstDisplayingTab())
      {
        if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        {
          if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
          {
            HostedForm.TabPath().AddLine(tabOutline.Right + tabOutline.Height / 2, tabOutline.Top, tabOutline.Right - tabOutline.Height / 2 + curveSize / 2, tabOutline.Bottom - curveSize / 2);
          }
          else
          {
            HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom, tabOutline.Right + tabOutline.Height / 2, tabOutline.Bottom);
            HostedForm.TabPath().AddLine(tabOutline.Right + tabOutline.Height / 2, tabOutline.Bottom, tabOutline.Right - tabOutline.Height / 2 + curveSize / 2, tabOutline.Top + curveSize / 2);
          }
        }
        else if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
        {
          HostedForm.TabPath().AddLine(tabOutline.Left - tabOutline.Height / 2, tabOutline.Top, tabOutline.Left + tabOutline.Height / 2 - curveSize / 2, tabOutline.Bottom - curveSize / 2);
        }
        else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.VS2005)
        {
          HostedForm.TabPath().AddLine(tabOutline.Left - tabOutline.Height / 2, tabOutline.Bottom, tabOutline.Left + tabOutline.Height / 2 - curveSize / 2, tabOutline.Top + curveSize / 2);
        }
        else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
        {
          // Trapezoid leading edge: a step from Left-slopeOffset-2 to Left-slopeOffset+2, 3 pixels
          // up, then a straight rise to Left+slopeOffset-1 at the top.
          HostedForm.TabPath().AddLine(tabOutline.Left - slopeOffset - slopeSize / 2, tabOutline.Bottom, tabOutline.Left - slopeOffset - slopeSize / 2, tabOutline.Bottom);
          HostedForm.TabPath().AddLine(tabOutline.Left - slopeOffset - slopeSize / 2, tabOutline.Bottom, tabOutline.Left - slopeOffset + slopeSize / 2, tabOutline.Bottom - slopeSize / 2 - 1);
          HostedForm.TabPath().AddLine(tabOutline.Left - slopeOffset + slopeSize / 2, tabOutline.Bottom - slopeSize / 2 - 1, tabOutline.Left + slopeOffset - curveSize / 2, tabOutline.Top + curveSize / 2);
        }
        else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.TORREBEXStyle)
        {
          // In the remaining style the edge is vertical, with a 2-pixel arc at the top-left
          // corner.
          HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom, tabOutline.Left, tabOutline.Top + curveSize / 2);
          HostedForm.TabPath().AddArc(new System.Drawing.Rectangle(tabOutline.Left, tabOutline.Top, curveSize, curveSize), 180f, 90f);
        }
      }
      else if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
      {
        if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
        {
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top, tabOutline.Right, tabOutline.Top + tabOutline.Height / 2);
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top + tabOutline.Height / 2, tabOutline.Right - tabOutline.Height / 2 + curveSize / 2, tabOutline.Bottom - curveSize / 2);
        }
        else
        {
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom, tabOutline.Right, tabOutline.Bottom - tabOutline.Height / 2);
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom - tabOutline.Height / 2, tabOutline.Right - tabOutline.Height / 2 + curveSize / 2, tabOutline.Top + curveSize / 2);
        }
      }
      else if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Top, tabOutline.Left, tabOutline.Top + tabOutline.Height / 2);
        HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Top + tabOutline.Height / 2, tabOutline.Left + tabOutline.Height / 2 - curveSize / 2, tabOutline.Bottom - curveSize / 2);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.VS2005)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom, tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2);
        HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2, tabOutline.Left + tabOutline.Height / 2 - curveSize / 2, tabOutline.Top + curveSize / 2);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
      {
        // Inactive Trapezoid tabs start with a short slope and a rise to mid height, then slope to
        // Left+slopeOffset-1 at the top; given a Graphics and ShowTabSeptalLine, the lower two
        // segments are also stroked in TabSeptalLineColor.
        HostedForm.TabPath().AddLine(tabOutline.Left + slopeOffset - curveSize / 2 + slopeSize / 2, tabOutline.Bottom, tabOutline.Left + slopeOffset - curveSize / 2 - slopeSize / 2 + 1, tabOutline.Bottom - slopeSize / 2);
        HostedForm.TabPath().AddLine(tabOutline.Left + slopeOffset - curveSize / 2 - slopeSize / 2 + 1, tabOutline.Bottom - slopeSize / 2, tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2 - 1);
        HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2 - 1, tabOutline.Left + slopeOffset - curveSize / 2, tabOutline.Top + curveSize / 2);
        if (g != null && this.DockPane.DockPanel.ShowTabSeptalLine)
        {
          System.Drawing.Color tabSeptalLineColor1 = this.DockPane.DockPanel.TabSeptalLineColor;
          System.Drawing.Color tabSeptalLineColor2 = this.DockPane.DockPanel.TabSeptalLineColor;
          System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().DockStripGradient().GradientMode();
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(tabOutline, tabSeptalLineColor1, tabSeptalLineColor2, linearGradientMode))
          {
            g.DrawLine(new System.Drawing.Pen(brush), tabOutline.Left + slopeOffset - curveSize / 2 + slopeSize / 2, tabOutline.Bottom, tabOutline.Left + slopeOffset - curveSize / 2 - slopeSize / 2 + 1, tabOutline.Bottom - slopeSize / 2);
            g.DrawLine(new System.Drawing.Pen(brush), tabOutline.Left + slopeOffset - curveSize / 2 - slopeSize / 2 + 1, tabOutline.Bottom - slopeSize / 2, tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2 - 1);
          }
        }
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.TORREBEXStyle)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom, tabOutline.Left, tabOutline.Top + curveSize / 2);
        HostedForm.TabPath().AddArc(new System.Drawing.Rectangle(tabOutline.Left, tabOutline.Top, curveSize, curveSize), 180f, 90f);
      }
      // The top edge, or bottom edge for a bottom strip, runs between the leading and trailing
      // parts, ending in a 2-pixel arc at the right corner in the diagonal and arc styles.
      if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
      {
        if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
        {
          HostedForm.TabPath().AddLine(tabOutline.Right - tabOutline.Height / 2 - curveSize / 2, tabOutline.Bottom, tabOutline.Left + curveSize / 2, tabOutline.Bottom);
        }
        else
        {
          HostedForm.TabPath().AddLine(tabOutline.Right - tabOutline.Height / 2 - curveSize / 2, tabOutline.Top, tabOutline.Left + curveSize / 2, tabOutline.Top);
          HostedForm.TabPath().AddArc(new System.Drawing.Rectangle(tabOutline.Left, tabOutline.Top, curveSize, curveSize), 180f, 90f);
        }
      }
      else if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left + tabOutline.Height / 2 + curveSize / 2, tabOutline.Bottom, tabOutline.Right - curveSize / 2, tabOutline.Bottom);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.VS2005)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left + tabOutline.Height / 2 + curveSize / 2, tabOutline.Top, tabOutline.Right - curveSize / 2, tabOutline.Top);
        HostedForm.TabPath().AddArc(new System.Drawing.Rectangle(tabOutline.Right - curveSize, tabOutline.Top, curveSize, curveSize), -90f, 90f);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left + slopeOffset + curveSize / 2, tabOutline.Top, tabOutline.Right - slopeOffset - curveSize / 2, tabOutline.Top);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.TORREBEXStyle)
      {
        HostedForm.TabPath().AddLine(tabOutline.Left + curveSize / 2, tabOutline.Top, tabOutline.Right - curveSize / 2, tabOutline.Top);
        HostedForm.TabPath().AddArc(new System.Drawing.Rectangle(tabOutline.Right - curveSize, tabOutline.Top, curveSize, curveSize), -90f, 90f);
      }
      // When the next tab is the active one and this tab is neither the last shown nor the last
      // overall, the trailing edge bends inward so the active tab's slope, drawn later, covers it;
      // otherwise it drops straight, or for Trapezoid slopes outward by slopeOffset.
      if (this.GetTabs().IndexOf(tab) != this.EndDisplayingTab() && this.GetTabs().IndexOf(tab) != this.GetTabs().Count - 1 && this.GetTabs().TabAt(this.GetTabs().IndexOf(tab) + 1).Content == this.DockPane.ActiveContent && !isActive)
      {
        if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
        {
          if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
          {
            HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom - curveSize / 2, tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2);
            HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom - tabOutline.Height / 2, tabOutline.Left + tabOutline.Height / 2, tabOutline.Top);
          }
          else
          {
            HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Top + curveSize / 2, tabOutline.Left, tabOutline.Top + tabOutline.Height / 2);
            HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Top + tabOutline.Height / 2, tabOutline.Left + tabOutline.Height / 2, tabOutline.Bottom);
          }
        }
        else if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
        {
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom - curveSize / 2, tabOutline.Right, tabOutline.Bottom - tabOutline.Height / 2);
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom - tabOutline.Height / 2, tabOutline.Right - tabOutline.Height / 2, tabOutline.Top);
        }
        else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.VS2005)
        {
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top + curveSize / 2, tabOutline.Right, tabOutline.Top + tabOutline.Height / 2);
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top + tabOutline.Height / 2, tabOutline.Right - tabOutline.Height / 2, tabOutline.Bottom);
        }
        else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
        {
          HostedForm.TabPath().AddLine(tabOutline.Right - slopeOffset + curveSize / 2, tabOutline.Top + curveSize / 2, tabOutline.Right, tabOutline.Bottom - tabOutline.Height / 2 - 1);
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom - tabOutline.Height / 2 - 1, tabOutline.Right - slopeOffset + slopeSize / 2, tabOutline.Bottom);
        }
        else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.TORREBEXStyle)
        {
          HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top + curveSize / 2, tabOutline.Right, tabOutline.Bottom);
        }
      }
      else if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
      {
        if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
          HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Bottom - curveSize / 2, tabOutline.Left, tabOutline.Top);
        else
          HostedForm.TabPath().AddLine(tabOutline.Left, tabOutline.Top + curveSize / 2, tabOutline.Left, tabOutline.Bottom);
      }
      else if (this.DockPane.DockPanel.DocumentTabStripLocation == TORREBEX.Core.DocumentTabStripLocation.Bottom)
      {
        HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Bottom - curveSize / 2, tabOutline.Right, tabOutline.Top);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.VS2005)
      {
        HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top + curveSize / 2, tabOutline.Right, tabOutline.Bottom);
      }
      else if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
      {
        HostedForm.TabPath().AddLine(tabOutline.Right - slopeOffset + curveSize / 2, tabOutline.Top + curveSize / 2, tabOutline.Right + slopeOffset - slopeSize / 2 + 1, tabOutline.Bottom - slopeSize / 2);
        HostedForm.TabPath().AddLine(tabOutline.Right + slopeOffset - slopeSize / 2 + 1, tabOutline.Bottom - slopeSize / 2, tabOutline.Right + slopeOffset + slopeSize / 2, tabOutline.Bottom);
      }
      else
      {
        HostedForm.TabPath().AddLine(tabOutline.Right, tabOutline.Top + curveSize / 2, tabOutline.Right, tabOutline.Bottom);
      }
      return HostedForm.TabPath();
    }

    /// <summary>
    /// Draws one tool-window tab: fill with the active or inactive gradient, the panel's tab paint
    /// hook, default text, icon and close button. Rectangles are built left to right and mirrored
    /// through RtlTransform for drawing.
    /// </summary>
    private void DrawToolWindowTab(
      System.Drawing.Graphics g,
      HostedForm.DockPaneTab tab,
      System.Drawing.Rectangle rect)
    {
      System.Drawing.Graphics graphics = g;
      System.Drawing.Rectangle tabRect = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
      // The icon sits 2 pixels in, its bottom 2 pixels above the tab's bottom: for a tab at Y 0,
      // height 22, its top is 22-1-1-16 = 4. The text follows the icon and gives up 16 more pixels
      // when close icons are shown.
      System.Drawing.Rectangle closeRect = new System.Drawing.Rectangle(tab.TabX() + tab.TabWidth() - HostedForm.CloseButtonWidth() - HostedForm.CloseButtonLeftGap(), 4, HostedForm.CloseButtonWidth(), HostedForm.CloseButtonHeight());
      System.Drawing.Rectangle iconRect = new System.Drawing.Rectangle(rect.X + HostedForm.ToolWindowImageLeftGap(), rect.Y + rect.Height - 1 - HostedForm.ToolWindowImageBottomGap() - HostedForm.ToolWindowImageHeight(), HostedForm.ToolWindowImageWidth(), HostedForm.ToolWindowImageHeight());
      System.Drawing.Rectangle textRect = iconRect;
      int textOffset = iconRect.Width + HostedForm.ToolWindowImageRightGap();
      textRect.X += textOffset;
      textRect.Width = rect.Width - iconRect.Width - HostedForm.ToolWindowImageLeftGap() - HostedForm.ToolWindowImageRightGap() - HostedForm.ToolWindowTextRightGap();
      if (this.DockPane.DockPanel.ShowDocumentCloseIcon)
        textRect.Width -= HostedForm.CloseButtonWidth();
      System.Drawing.Rectangle rtlRect = RectangleHelper.RtlTransform(this, rect);
      System.Drawing.Rectangle rtlTextRect = RectangleHelper.RtlTransform(this, textRect);
      System.Drawing.Rectangle rtlIconRect = RectangleHelper.RtlTransform(this, iconRect);
      System.Drawing.Rectangle rtlCloseRect = RectangleHelper.RtlTransform(this, closeRect);
      System.Drawing.Drawing2D.GraphicsPath path = this.GetTabOutline(tab, true, false);
      // Outline and text are drawn only when UseDefaultToolWindowTabPainting is set; the paint
      // hook runs either way, with this tab's index.
      if (this.DockPane.ActiveContent == tab.Content)
      {
        System.Drawing.Color startColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().ActiveTabGradient().StartColor;
        System.Drawing.Color endColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().ActiveTabGradient().EndColor;
        System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().ActiveTabGradient().GradientMode();
        System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rtlRect, startColor, endColor, linearGradientMode);
        try
        {
          g.FillPath(brush, path);
        }
        finally
        {
          if (brush != null)
            brush.Dispose();
        }
        if (this.DockPane.DockPanel.UseDefaultToolWindowTabPainting())
          g.DrawPath(HostedForm.OutlineInnerPen(), path);
        int activeTabIndex = this.GetTabs() == null ? -1 : this.GetTabs().IndexOf(tab);
        TORREBEX.Core.TabPaintEventArgs e = new TORREBEX.Core.TabPaintEventArgs(graphics, tabRect, true, activeTabIndex, tab.Content.DockHandler.TabText);
        this.DockPane.DockPanel.OnToolWindowTabPaint(tab, e);
        if (this.DockPane.DockPanel.UseDefaultToolWindowTabPainting())
        {
          System.Drawing.Color textColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().ActiveTabGradient().TextColor;
          System.Windows.Forms.TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, this.TabFont(), rtlTextRect, textColor, this.ToolWindowTextFormat());
        }
      }
      else
      {
        System.Drawing.Color startColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().StartColor;
        System.Drawing.Color endColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().EndColor;
        System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().GradientMode();
        System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rtlRect, startColor, endColor, linearGradientMode);
        try
        {
          g.FillPath(brush, path);
        }
        finally
        {
          if (brush != null)
            brush.Dispose();
        }
        // An inactive tab draws a separator at its right edge, inset 3 pixels at top and bottom,
        // except when the next tab is active.
        if (this.DockPane.DockPanel.UseDefaultToolWindowTabPainting() && this.GetTabs().IndexOfContent(this.DockPane.ActiveContent) != this.GetTabs().IndexOf(tab) + 1)
        {
          System.Drawing.Point separatorTop = new System.Drawing.Point(rect.Right, rect.Top + HostedForm.ToolWindowSeparatorTopGap());
          System.Drawing.Point separatorBottom = new System.Drawing.Point(rect.Right, rect.Bottom - HostedForm.ToolWindowSeparatorBottomGap());
          g.DrawLine(HostedForm.OutlineInnerPen(), RectangleHelper.RtlTransform(this, separatorTop), RectangleHelper.RtlTransform(this, separatorBottom));
        }
        int activeTabIndex = this.GetTabs() == null ? -1 : this.GetTabs().IndexOf(tab);
        TORREBEX.Core.TabPaintEventArgs e = new TORREBEX.Core.TabPaintEventArgs(graphics, tabRect, false, activeTabIndex, tab.Content.DockHandler.TabText);
        this.DockPane.DockPanel.OnToolWindowTabPaint(tab, e);
        if (this.DockPane.DockPanel.UseDefaultToolWindowTabPainting())
        {
          System.Drawing.Color textColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().TextColor;
          System.Windows.Forms.TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, this.TabFont(), rtlTextRect, textColor, this.ToolWindowTextFormat());
        }
      }
      // The icon is drawn only when it lies wholly inside the tab.
      if (rtlRect.Contains(rtlIconRect) && this.DockPane.DockPanel.ShowDocumentIcon)
        g.DrawIcon(tab.Content.DockHandler.Icon, rtlIconRect);
      // The close button needs both the content's ShowTabCloseButton and the panel's
      // ShowDocumentCloseIcon.
      TORREBEX.Core.DockContent content = (TORREBEX.Core.DockContent) tab.Content;
      if (!this.DockPane.DockPanel.ShowDocumentCloseIcon || !content.ShowTabCloseButton)
        return;
      // Close-button painting tries, in order, a background image, the panel's paint hook when
      // default painting is off, and the built-in bitmap; the mouse handlers use the same order
      // for hover and press images.
      if (this.DockPane.DockPanel.TabCloseButtonBackgroundImage != null)
        TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.DrawLayoutImage(g, rtlCloseRect, this.DockPane.DockPanel.TabCloseButtonBackgroundImage, this.DockPane.DockPanel.TabCloseButtonBackgroundImageLayout);
      else if (!this.DockPane.DockPanel.UseDefaultCloseButtonPainting())
      {
        TORREBEX.Core.PluginPanelPaintEventArgs e = new TORREBEX.Core.PluginPanelPaintEventArgs(g, rtlCloseRect, TORREBEX.Core.PaintState.Normal);
        this.DockPane.DockPanel.OnTabCloseButtonPaint(tab, e);
      }
      else
        g.DrawImage(Ui.Images.ImageResources2.GetCloseBitmap(), rtlCloseRect);
    }

    /// <summary>
    /// Returns the x at which document tab text is cut; OnMouseMove also uses it to skip close
    /// buttons past it. With the overflow button showing it is 20 pixels left of that button;
    /// otherwise it starts at the full-screen button's left, or where that button would sit, and
    /// moves left by the gap, the overflow width plus 2, and 20 more. Example, strip 0 to 800,
    /// 16-pixel buttons, full-screen hidden: 800-15-16 = 769, less 38 and 20 gives 711.
    /// </summary>
    private int TextClipRight()
    {
      int clipRight;
      if (this.overflowButton.Visible)
      {
        clipRight = this.overflowButton.Location.X - 15 - 5;
      }
      else
      {
        if (this.showFullScreenButton)
        {
          clipRight = this.fullScreenButton.Location.X;
        }
        else
        {
          System.Drawing.Rectangle rectangle = this.TabStripRectangle();
          int buttonLeft = rectangle.X + rectangle.Width - HostedForm.DocumentTabLeftGap() - HostedForm.DocumentButtonRightGap() - this.fullScreenButton.ButtonWidth();
          clipRight = buttonLeft;
        }
        clipRight -= HostedForm.DocumentButtonGapBetween() + this.overflowButton.ButtonWidth() + 2;
        clipRight -= 20;
      }
      return clipRight;
    }

    /// <summary>
    /// Draws one document tab; zero-width tabs, hidden by overflow, are skipped. From the left:
    /// 8-pixel gap, icon, 5-pixel gap, text, and the close button 8 pixels from the right edge,
    /// icon and close button bottom-aligned by DocumentCloseBottomGap.
    /// </summary>
    private void DrawDocumentTab(
      System.Drawing.Graphics g,
      HostedForm.DockPaneTab tab,
      System.Drawing.Rectangle rect)
    {
      if (tab.TabWidth() == 0)
        return;
      System.Drawing.Graphics graphics = g;
      System.Drawing.Rectangle tabRect = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
      System.Drawing.Rectangle closeRect = new System.Drawing.Rectangle(rect.X + rect.Width - HostedForm.CloseButtonRightGap() - HostedForm.CloseButtonWidth(), rect.Y + rect.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight(), HostedForm.CloseButtonWidth(), HostedForm.CloseButtonHeight());
      System.Drawing.Rectangle iconRect = new System.Drawing.Rectangle(rect.X + HostedForm.DocumentIconLeftGap(), rect.Y + rect.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight(), HostedForm.DocumentIconWidth(), HostedForm.DocumentIconHeight());
      System.Drawing.Rectangle textRect = iconRect;
      // Example, tab at X 100, width 142, with an icon: text from 108+16+0+5 = 129, width 142-7 =
      // 135, less 24 = 111, less 29 = 82. Without an icon: text from 113, width 132-29 = 103,
      // keeping the icon's 16-pixel row.
      textRect.Width = rect.Width - HostedForm.DocumentTextLeftGap() - HostedForm.DocumentTextRightGap();
      if (this.DockPane.DockPanel.ShowDocumentIcon)
      {
        textRect.X += iconRect.Width + HostedForm.DocumentIconRightGap();
        textRect.Y = rect.Y;
        textRect.Width = textRect.Width - HostedForm.DocumentIconLeftGap() - iconRect.Width - HostedForm.DocumentIconRightGap();
        textRect.Height = rect.Height;
      }
      else
        textRect.Width = rect.Width - HostedForm.DocumentIconLeftGap() - HostedForm.DocumentTextRightGap();
      textRect.X += HostedForm.DocumentTextLeftGap();
      textRect.Width = textRect.Width - HostedForm.CloseButtonLeftGap() - HostedForm.CloseButtonWidth() - HostedForm.CloseButtonRightGap();
      System.Drawing.Rectangle rtlRect = RectangleHelper.RtlTransform(this, rect);
      // The fill brush's rectangle runs from x 0 to the tab's right edge after mirroring, so the
      // gradient is spread over that span rather than over the tab alone.
      System.Drawing.Rectangle fillRect = RectangleHelper.RtlTransform(this, rect);
      fillRect.Width += rect.X;
      fillRect.X = 0;
      System.Drawing.Rectangle rtlTextRect = RectangleHelper.RtlTransform(this, textRect);
      // Text is cut at TextClipRight so it stays left of the buttons: with clip 711, text from 650
      // and 82 wide keeps 61 pixels; text starting past the clip gets width 0.
      int clipRight = this.TextClipRight();
      if (clipRight > 0)
      {
        if (rtlTextRect.Right > clipRight)
        {
          if (clipRight - rtlTextRect.X > 0)
          {
            rtlTextRect.Width = clipRight - rtlTextRect.X;
          }
          else
          {
            rtlTextRect.Width = 0;
          }
        }
      }
      System.Drawing.Rectangle rtlIconRect = RectangleHelper.RtlTransform(this, iconRect);
      System.Drawing.Rectangle rtlCloseRect = RectangleHelper.RtlTransform(this, closeRect);
      // The flag passed here fills calculateTransparentArea; GetDocumentTabOutline finds the
      // active tab by comparing content.
      System.Drawing.Drawing2D.GraphicsPath path = this.GetTabOutline(tab, true, false, this.DockPane.ActiveContent == tab.Content, g);
      if (this.DockPane.ActiveContent == tab.Content)
      {
        System.Drawing.Color startColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().StartColor;
        System.Drawing.Color endColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().EndColor;
        System.Drawing.Drawing2D.LinearGradientMode gradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().GradientMode();
        System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(fillRect, startColor, endColor, gradientMode);
        try
        {
          g.FillPath(brush, path);
        }
        finally
        {
          if (brush != null)
            brush.Dispose();
        }
        if (this.DockPane.DockPanel.ShowTabBorder)
        {
          g.DrawPath(new System.Drawing.Pen(this.DockPane.DockPanel.TabBorderBackColor), path);
        }
        // Trapezoid tiles are inset by height/2-5 on both sides and raised 2 pixels, with the
        // image's own height; other styles fill the whole tab. The image is laid out into a new
        // bitmap of that size first.
        if (this.DockPane.DockPanel.ActiveTabTileBackgroundImage != null)
        {
          int tileIndent = rect.Height / 2 - 5;
          System.Drawing.Rectangle imageRect;
          if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
            imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left + tileIndent, rect.Top - 2), new System.Drawing.Size(rect.Width - tileIndent * 2, this.DockPane.DockPanel.ActiveTabTileBackgroundImage.Height));
          else
            imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left, rect.Top), new System.Drawing.Size(rect.Width, rect.Height));
          System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
          TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.ActiveTabTileBackgroundImage, drawBitmap, this.DockPane.DockPanel.ActiveTabTileBackgroundImageLayout);
          g.DrawImage(drawBitmap, imageRect);
        }
        if (this.DockPane.DockPanel.ActiveTabBackgroundImage != null)
        {
          System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left, rect.Top), new System.Drawing.Size(rect.Width, rect.Height));
          System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
          TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.ActiveTabBackgroundImage, drawBitmap, this.DockPane.DockPanel.ActiveTabBackgroundImageLayout);
          g.DrawImage(drawBitmap, imageRect);
        }
        // The active tab's paint event reports its index among all tabs.
        TORREBEX.Core.TabPaintEventArgs e = new TORREBEX.Core.TabPaintEventArgs(graphics, tabRect, true, this.GetTabs().IndexOf(tab), tab.Content.DockHandler.TabText);
        this.DockPane.DockPanel.OnDocumentTabPaint(tab, e);
        System.Drawing.Color textColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().TextColor;
        if (this.DockPane.IsActiveDocumentPane)
          System.Windows.Forms.TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, this.TabFont(), rtlTextRect, textColor, this.DocumentTextFormat());
        else
          System.Windows.Forms.TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, this.TabFont(), rtlTextRect, textColor, this.DocumentTextFormat());
      }
      else
      {
        System.Drawing.Color startColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().StartColor;
        System.Drawing.Color endColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().EndColor;
        System.Drawing.Drawing2D.LinearGradientMode gradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().GradientMode();
        System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(fillRect, startColor, endColor, gradientMode);
        try
        {
          g.FillPath(brush, path);
        }
        finally
        {
          if (brush != null)
            brush.Dispose();
        }
        if (this.DockPane.DockPanel.ShowTabBorder)
        {
          g.DrawPath(new System.Drawing.Pen(this.DockPane.DockPanel.TabBorderBackColor), path);
        }
        if (this.DockPane.DockPanel.InactiveTabTileBackgroundImage != null)
        {
          int tileIndent = rect.Height / 2 - 5;
          System.Drawing.Rectangle imageRect;
          if (this.DockPane.DockPanel.TabPageStyle == TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
            imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left + tileIndent, rect.Top - 2), new System.Drawing.Size(rect.Width - tileIndent * 2, this.DockPane.DockPanel.InactiveTabTileBackgroundImage.Height));
          else
            imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left, rect.Top), new System.Drawing.Size(rect.Width, rect.Height));
          System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
          TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.InactiveTabTileBackgroundImage, drawBitmap, this.DockPane.DockPanel.InactiveTabTileBackgroundImageLayout);
          g.DrawImage(drawBitmap, imageRect);
        }
        if (this.DockPane.DockPanel.InactiveTabBackgroundImage != null)
        {
          System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left, rect.Top), new System.Drawing.Size(rect.Width, rect.Height));
          System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
          TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.InactiveTabBackgroundImage, drawBitmap, this.DockPane.DockPanel.InactiveTabBackgroundImageLayout);
          g.DrawImage(drawBitmap, imageRect);
        }
        // Inactive tabs report their index in VisibleTabs, which already holds this tab because
        // DrawDocumentTabStrip adds it before drawing.
        TORREBEX.Core.TabPaintEventArgs e = new TORREBEX.Core.TabPaintEventArgs(graphics, tabRect, false, this.VisibleTabs().IndexOf(tab), tab.Content.DockHandler.TabText);
        this.DockPane.DockPanel.OnDocumentTabPaint(tab, e);
        System.Drawing.Color textColor = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().TextColor;
        System.Windows.Forms.TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, this.TabFont(), rtlTextRect, textColor, this.DocumentTextFormat());
      }
      if (rtlRect.Contains(rtlIconRect) && this.DockPane.DockPanel.ShowDocumentIcon)
        g.DrawIcon(tab.Content.DockHandler.Icon, rtlIconRect);
      TORREBEX.Core.DockContent content = (TORREBEX.Core.DockContent) tab.Content;
      // The close button is drawn only when it lies wholly inside the tab, so a tab too narrow for
      // its parts shows none.
      if (rtlRect.Contains(rtlCloseRect) && this.DockPane.DockPanel.ShowDocumentCloseIcon && content.ShowTabCloseButton)
      {
        if (this.DockPane.DockPanel.TabCloseButtonBackgroundImage != null)
        {
          TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.DrawLayoutImage(g, rtlCloseRect, this.DockPane.DockPanel.TabCloseButtonBackgroundImage, this.DockPane.DockPanel.TabCloseButtonBackgroundImageLayout);
        }
        else if (!this.DockPane.DockPanel.UseDefaultCloseButtonPainting())
        {
          TORREBEX.Core.PluginPanelPaintEventArgs e = new TORREBEX.Core.PluginPanelPaintEventArgs(g, rtlCloseRect, TORREBEX.Core.PaintState.Normal);
          this.DockPane.DockPanel.OnTabCloseButtonPaint(tab, e);
        }
        else
          g.DrawImage(Ui.Images.ImageResources2.GetCloseBitmap(), rtlCloseRect);
      }
      // Septal lines reach 10 pixels past the tab on each side and step up one pixel per unit of
      // TabStripBottomSeptalLineHeight.
      if (this.DockPane.DockPanel.ShowTabStripBottomSeptalLine)
      {
        System.Drawing.Rectangle lineRect = rect;
        for (int index = 0; index < this.DockPane.DockPanel.TabStripBottomSeptalLineHeight; ++index)
          g.DrawLine(new System.Drawing.Pen(this.DockPane.DockPanel.TabStripBottomSeptalLineBackColor), new System.Drawing.Point(lineRect.Left - 10, lineRect.Bottom - index), new System.Drawing.Point(lineRect.Right + 10, lineRect.Bottom - index));
      }
      int edgeOffsetX = 10;
      int edgeOffsetY = 2;
      // Edge images are drawn only in the Trapezoid style, 2 pixels above the tab: left images
      // start 10 pixels left of it, right images end 10 past its right edge.
      if (this.DockPane.DockPanel.TabPageStyle != TORREBEX.Core.PluginPanel.TabStyle.Trapezoid)
        return;
      if (this.DockPane.DockPanel.ActiveTabLeftBackgroundImage != null && this.DockPane.ActiveContent == tab.Content)
      {
        int width = this.DockPane.DockPanel.ActiveTabLeftBackgroundImage.Width;
        System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left - edgeOffsetX, rect.Top - edgeOffsetY), new System.Drawing.Size(width, rect.Height));
        System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
        TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.ActiveTabLeftBackgroundImage, drawBitmap, System.Windows.Forms.ImageLayout.None);
        g.DrawImage(drawBitmap, imageRect);
      }
      if (this.DockPane.DockPanel.ActiveTabRightBackgroundImage != null && this.DockPane.ActiveContent == tab.Content)
      {
        int width = this.DockPane.DockPanel.ActiveTabRightBackgroundImage.Width;
        System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Right - width + edgeOffsetX, rect.Top - edgeOffsetY), new System.Drawing.Size(width, rect.Height));
        System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
        TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.ActiveTabRightBackgroundImage, drawBitmap, System.Windows.Forms.ImageLayout.None);
        g.DrawImage(drawBitmap, imageRect);
      }
      if (this.DockPane.DockPanel.InactiveTabLeftBackgroundImage != null && !(this.DockPane.ActiveContent == tab.Content))
      {
        int width = this.DockPane.DockPanel.InactiveTabLeftBackgroundImage.Width;
        System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left - edgeOffsetX, rect.Top - edgeOffsetY), new System.Drawing.Size(width, rect.Height / 2 + 1));
        System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
        TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.InactiveTabLeftBackgroundImage, drawBitmap, System.Windows.Forms.ImageLayout.None);
        g.DrawImage(drawBitmap, imageRect);
      }
      if (this.DockPane.DockPanel.InactiveTabLeftBackgroundImage != null && !(this.DockPane.ActiveContent == tab.Content))
      {
        int width = this.DockPane.DockPanel.InactiveTabLeftBackgroundImage.Width;
        System.Drawing.Rectangle imageRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Left - edgeOffsetX, rect.Top - edgeOffsetY), new System.Drawing.Size(width, rect.Height));
        System.Drawing.Bitmap drawBitmap = new System.Drawing.Bitmap(imageRect.Width, imageRect.Height);
        TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.InactiveTabLeftBackgroundImage, drawBitmap, System.Windows.Forms.ImageLayout.None);
        g.DrawImage(drawBitmap, imageRect);
      }
      if (this.DockPane.DockPanel.InactiveTabRightBackgroundImage == null || this.DockPane.ActiveContent == tab.Content)
        return;
      int rightWidth = this.DockPane.DockPanel.InactiveTabRightBackgroundImage.Width;
      System.Drawing.Rectangle rightRect = new System.Drawing.Rectangle(new System.Drawing.Point(rect.Right - rightWidth + edgeOffsetX, rect.Top - edgeOffsetY), new System.Drawing.Size(rightWidth, rect.Height));
      System.Drawing.Bitmap rightBitmap = new System.Drawing.Bitmap(rightRect.Width, rightRect.Height);
      TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.CreateLayoutImage((System.Drawing.Bitmap) this.DockPane.DockPanel.InactiveTabRightBackgroundImage, rightBitmap, System.Windows.Forms.ImageLayout.None);
      g.DrawImage(rightBitmap, rightRect);
    }

    /// <summary>
    /// Tracks the tab under the pointer: repaints the previously hovered tab, draws the close
    /// button's hover or normal image straight to the screen, and shows the tab-text tooltip.
    /// Images drawn this way last only until the next paint.
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
      // With no contents only the base handler runs.
      if (this.DockPane.Contents.Count < 1)
      {
        base.OnMouseMove(e);
        return;
      }
      int index = this.HitTest(e.Location);
      // Off every tab the text tooltip is deactivated and its index cleared.
      if (index < 0)
      {
        this.toolTipTabIndex = -1;
        this.tabTextToolTip.Active = false;
        return;
      }
      else
      {
        System.Drawing.Rectangle tabRect = this.TabRectangle(index);
        // Moving to another tab repaints the old one, wiping any image drawn on it.
        if (this.lastHoveredTabRect != System.Drawing.Rectangle.Empty && this.lastHoveredTabRect != tabRect)
          this.Invalidate(this.lastHoveredTabRect);
        this.lastHoveredTabRect = tabRect;
        this.hoveredTab = this.GetTabs().TabAt(index) as HostedForm.DockPaneTab;
        TORREBEX.Core.DockContent content = (TORREBEX.Core.DockContent) this.hoveredTab.Content;
        System.Drawing.Rectangle closeRect;
        // These close rectangles repeat those of DrawDocumentTab and DrawToolWindowTab, and the
        // document one also matches the hit region in OnMouseUp and TryPressCloseButton; a change
        // to one must be made to all.
        if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
          closeRect = new System.Drawing.Rectangle(tabRect.X + tabRect.Width - HostedForm.CloseButtonRightGap() - HostedForm.CloseButtonWidth(), tabRect.Y + tabRect.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight(), HostedForm.CloseButtonWidth(), HostedForm.CloseButtonHeight());
        else
          closeRect = new System.Drawing.Rectangle(this.hoveredTab.TabX() + this.hoveredTab.TabWidth() - HostedForm.CloseButtonWidth() - HostedForm.CloseButtonLeftGap(), 4, HostedForm.CloseButtonWidth(), HostedForm.CloseButtonHeight());
        int clipRight = this.TextClipRight();
        if (closeRect.Contains(e.Location))
        {
          // The hover image needs the content's ShowTabCloseButton, but the hover flag is set and
          // the text tooltip hidden either way.
          if (content.ShowTabCloseButton)
          {
            if (this.DockPane.DockPanel.TabCloseButtonMouseOverBackgroundImage != null)
              using (System.Drawing.Graphics g = this.CreateGraphics())
                TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.DrawLayoutImage(g, closeRect, this.DockPane.DockPanel.TabCloseButtonMouseOverBackgroundImage, this.DockPane.DockPanel.TabCloseButtonBackgroundImageLayout);
            else if (!this.DockPane.DockPanel.UseDefaultCloseButtonPainting())
            {
              // The Graphics made for the hook is disposed right after the hook returns, so the
              // hook must not keep it.
              TORREBEX.Core.PluginPanelPaintEventArgs e1 = new TORREBEX.Core.PluginPanelPaintEventArgs(this.CreateGraphics(), closeRect, TORREBEX.Core.PaintState.MouseOver);
              this.DockPane.DockPanel.OnTabCloseButtonPaint(this.hoveredTab, e1);
              e1.Graphics.Dispose();
            }
            else
              using (System.Drawing.Graphics g = this.CreateGraphics())
                g.DrawImage(Ui.Images.ImageResources2.GetBitmap22(), closeRect);
          }
          this.closeButtonHovered = true;
          this.toolTipTabIndex = -1;
          this.tabTextToolTip.Active = false;
        }
        else
        {
          // The normal close image is redrawn only for buttons starting left of the clip less 7,
          // e.g. x 704 or less with clip 711, keeping it off the button area.
          if (closeRect.X <= clipRight - HostedForm.CloseButtonLeftGap() - HostedForm.DocumentTextRightGap() && content.ShowTabCloseButton)
          {
            if (this.DockPane.DockPanel.TabCloseButtonBackgroundImage != null)
              using (System.Drawing.Graphics g = this.CreateGraphics())
                TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.DrawLayoutImage(g, closeRect, this.DockPane.DockPanel.TabCloseButtonBackgroundImage, this.DockPane.DockPanel.TabCloseButtonBackgroundImageLayout);
            else if (!this.DockPane.DockPanel.UseDefaultCloseButtonPainting())
            {
              TORREBEX.Core.PluginPanelPaintEventArgs e1 = new TORREBEX.Core.PluginPanelPaintEventArgs(this.CreateGraphics(), closeRect, TORREBEX.Core.PaintState.Normal);
              this.DockPane.DockPanel.OnTabCloseButtonPaint(this.hoveredTab, e1);
              e1.Graphics.Dispose();
            }
            else
              using (System.Drawing.Graphics g = this.CreateGraphics())
                g.DrawImage(Ui.Images.ImageResources2.GetCloseBitmap(), closeRect);
          }
          // On leaving the close button, its area is filled with a transparent brush, the normal
          // close image is drawn again and the flag is cleared.
          if (this.closeButtonHovered)
          {
            if (this.DockPane.ActiveContent == this.GetTabs().TabAt(index).Content)
            {
              System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().GradientMode();
              using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(closeRect, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, linearGradientMode))
              {
                if (closeRect.X <= clipRight - HostedForm.CloseButtonLeftGap() - HostedForm.DocumentTextRightGap())
                  using (System.Drawing.Graphics g = this.CreateGraphics())
                    g.FillRectangle(brush, closeRect);
              }
            }
            else
            {
              System.Drawing.Drawing2D.LinearGradientMode linearGradientMode = this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().GradientMode();
              using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(closeRect, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, linearGradientMode))
              {
                if (closeRect.X <= clipRight - HostedForm.CloseButtonLeftGap() - HostedForm.DocumentTextRightGap())
                  using (System.Drawing.Graphics g = this.CreateGraphics())
                    g.FillRectangle(brush, closeRect);
              }
            }
            if (content.ShowTabCloseButton)
            {
              if (this.DockPane.DockPanel.TabCloseButtonBackgroundImage != null)
                using (System.Drawing.Graphics g = this.CreateGraphics())
                  TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.DrawLayoutImage(g, closeRect, this.DockPane.DockPanel.TabCloseButtonBackgroundImage, this.DockPane.DockPanel.TabCloseButtonBackgroundImageLayout);
              else if (!this.DockPane.DockPanel.UseDefaultCloseButtonPainting())
              {
                TORREBEX.Core.PluginPanelPaintEventArgs e1 = new TORREBEX.Core.PluginPanelPaintEventArgs(this.CreateGraphics(), closeRect, TORREBEX.Core.PaintState.Normal);
                this.DockPane.DockPanel.OnTabCloseButtonPaint(this.hoveredTab, e1);
                e1.Graphics.Dispose();
              }
              else
                using (System.Drawing.Graphics g = this.CreateGraphics())
                  g.DrawImage(Ui.Images.ImageResources2.GetCloseBitmap(), closeRect);
            }
            this.closeButtonHovered = false;
          }
          System.Drawing.Point location;
          // Tooltip anchor at the tab's horizontal centre: 2 pixels below the tab for documents,
          // about a tab height above it for tool windows.
          if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
          {
            int x = tabRect.X + tabRect.Width / 2;
            int y = tabRect.Y + tabRect.Height + 2;
            location = new System.Drawing.Point(x, y);
          }
          else
          {
            int x = tabRect.X + tabRect.Width / 2;
            int y = tabRect.Y - tabRect.Height + 2;
            location = new System.Drawing.Point(x, y);
          }
          // A fresh ToolTip replaces the old one, which is disposed, only when the pointer reaches
          // a different tab; staying on the same tab leaves the shown one alone. It takes 1 s to
          // show and stays 5 s.
          if (this.toolTipTabIndex != index)
          {
            if (this.tabTextToolTip != null)
              this.tabTextToolTip.Dispose();
            this.tabTextToolTip = new System.Windows.Forms.ToolTip();
            this.tabTextToolTip.AutoPopDelay = 5000;
            this.tabTextToolTip.InitialDelay = 1000;
            this.tabTextToolTip.ReshowDelay = 500;
            this.tabTextToolTip.ShowAlways = false;
            this.tabTextToolTip.AutomaticDelay = 500;
            // Content with empty text gets no tooltip, and toolTipTabIndex then stays as it was.
            // The hover tooltip is switched off while the text tooltip shows.
            TORREBEX.Core.DockContent tabContent = this.GetTabs().TabAt(index).Content as TORREBEX.Core.DockContent;
            if (tabContent != null && tabContent.Text != "")
            {
              if (this.toolTip != null)
              {
                this.toolTip.Active = false;
              }
              this.tabTextToolTip.Show(tabContent.Text, this, location);
              this.toolTipTabIndex = index;
            }
          }
        }
      }
      base.OnMouseMove(e);
    }

    /// <summary>
    /// Leaving the strip hides the text tooltip and repaints the last hovered tab to clear close
    /// images drawn on it.
    /// </summary>
    protected override void OnMouseLeave(System.EventArgs e)
    {
      base.OnMouseLeave(e);
      this.tabTextToolTip.Active = false;
      this.toolTipTabIndex = -1;
      if (this.lastHoveredTabRect == System.Drawing.Rectangle.Empty)
        return;
      this.Invalidate(this.lastHoveredTabRect);
    }

    /// <summary>
    /// Closes a tab when the release lands strictly inside its close button and the press, recorded
    /// by TryPressCloseButton, was on the same content. Example: tab X 100, width 142, Y 9, height
    /// 31 accepts x from 219 to 233 and y from 20 to 34.
    /// </summary>
    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
      base.OnMouseUp(e);
      System.Drawing.Point point = e.Location;
      int index = this.HitTest(point);
      if (index < 0)
        return;
      System.Drawing.Rectangle rectangle = this.TabRectangle(index);
      if (point.X <= rectangle.X + rectangle.Width - HostedForm.CloseButtonRightGap() - HostedForm.CloseButtonWidth() || (point.X >= rectangle.X + rectangle.Width - HostedForm.CloseButtonRightGap() || (point.Y <= rectangle.Y + rectangle.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight() || point.Y >= rectangle.Y + rectangle.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight() + HostedForm.CloseButtonHeight())))
        return;
      TORREBEX.Core.IDockContent content = this.GetTabs().TabAt(index).Content;
      if (content != this.pressedCloseContent)
        return;
      // The panel is told a tab is closing before the ShowTabCloseButton check, so it is told even
      // when this content's close is then refused.
      if (this.DockPane != null && this.DockPane.DockPanel != null)
        this.DockPane.DockPanel.SetTabClosing(true);
      if (!((TORREBEX.Core.DockContent) this.GetTabs().TabAt(index).Content).ShowTabCloseButton)
        return;
      this.CloseContent(content, new System.EventArgs());
    }

    /// <summary>
    /// Takes a point in screen coordinates; when it lands on a close button, draws the pressed
    /// image, remembers the content for OnMouseUp, tells the panel a tab is closing and returns
    /// true. It needs a hovered tab from an earlier mouse move; any exception is logged and false
    /// returned.
    /// </summary>
    internal bool TryPressCloseButton(System.Drawing.Point screenPoint)
    {
      try
      {
        if (this.GetTabs() == null)
          return false;
        if (this.hoveredTab == null)
          return false;
        // Converted once, then used as a client point for the hit tests.
        screenPoint = this.PointToClient(screenPoint);
        int index = this.HitTest(screenPoint);
        if (index < 0)
          return false;
        System.Drawing.Rectangle tabRect = this.TabRectangle(index);
        if (screenPoint.X <= tabRect.X + tabRect.Width - HostedForm.CloseButtonRightGap() - HostedForm.CloseButtonWidth() || (screenPoint.X >= tabRect.X + tabRect.Width - HostedForm.CloseButtonRightGap() || (screenPoint.Y <= tabRect.Y + tabRect.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight() || screenPoint.Y >= tabRect.Y + tabRect.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight() + HostedForm.CloseButtonHeight())))
          return false;
        System.Drawing.Rectangle rectangle;
        if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
          rectangle = new System.Drawing.Rectangle(tabRect.X + tabRect.Width - HostedForm.CloseButtonRightGap() - HostedForm.CloseButtonWidth(), tabRect.Y + tabRect.Height + 1 - HostedForm.DocumentCloseBottomGap() - HostedForm.CloseButtonHeight(), HostedForm.CloseButtonWidth(), HostedForm.CloseButtonHeight());
        else
          rectangle = new System.Drawing.Rectangle(this.hoveredTab.TabX() + this.hoveredTab.TabWidth() - HostedForm.CloseButtonWidth() - HostedForm.CloseButtonLeftGap(), 4, HostedForm.CloseButtonWidth(), HostedForm.CloseButtonHeight());
        TORREBEX.Core.DockContent content = (TORREBEX.Core.DockContent) this.hoveredTab.Content;
        if (content == null)
          return false;
        if (content.ShowTabCloseButton)
        {
          if (this.DockPane.DockPanel.TabCloseButtonMouseClickedBackgroundImage != null)
            TORREBEX.Core.ThemeForm.MyGraphics.GraphicsPathHelper.DrawLayoutImage(this.CreateGraphics(), rectangle, this.DockPane.DockPanel.TabCloseButtonMouseClickedBackgroundImage, this.DockPane.DockPanel.TabCloseButtonBackgroundImageLayout);
          else if (!this.DockPane.DockPanel.UseDefaultCloseButtonPainting())
          {
            TORREBEX.Core.PluginPanelPaintEventArgs e1 = new TORREBEX.Core.PluginPanelPaintEventArgs(this.CreateGraphics(), rectangle, TORREBEX.Core.PaintState.MouseClicked);
            this.DockPane.DockPanel.OnTabCloseButtonPaint(this.GetTabs().TabAt(index), e1);
          }
          else
            this.CreateGraphics().DrawImage(Ui.Images.ImageResources2.GetBitmap21(), rectangle);
        }
        TORREBEX.Core.IDockContent pressedContent = this.GetTabs().TabAt(index).Content;
        this.pressedCloseContent = pressedContent;
        if (this.DockPane != null && this.DockPane.DockPanel != null)
          this.DockPane.DockPanel.SetTabClosing(true);
        return true;
      }
      catch (System.Exception ex)
      {
        TORREBEX.Core.UcfContext.LogException(ex, null);
        return false;
      }
    }

    /// <summary>
    /// Leaves full screen only from the checked state, through the same click path as the button.
    /// </summary>
    private void DockPanel_CancelFullScreenRequested(object sender, System.EventArgs e)
    {
      try
      {
        if (this.FullScreenButton().CheckState() != 1)
          return;
        this.FullScreenButton_Click(sender, new System.EventArgs());
      }
      catch
      {
      }
    }

    /// <summary>
    /// A click outside the strip ends full screen, unless the cursor is over the visible overflow
    /// button or the full-screen button.
    /// </summary>
    private void DockPanel_OutsideClicked(object sender, System.EventArgs e)
    {
      try
      {
        if (this.OverflowButton().Visible && this.OverflowButton().Bounds.Contains(this.PointToClient(System.Windows.Forms.Cursor.Position)) || this.FullScreenButton().Bounds.Contains(this.PointToClient(System.Windows.Forms.Cursor.Position)))
          return;
        if (this.FullScreenButton().CheckState() != 1)
          return;
        this.FullScreenButton_Click(this.FullScreenButton(), new System.EventArgs());
      }
      catch
      {
      }
    }

    /// <summary>
    /// Fills and shows a menu listing every tab: the panel's custom menu when default menus are off
    /// and it supplies one, otherwise the strip's own, cleared and rebuilt each time. Each item
    /// carries its content in Tag for OverflowItem_Click.
    /// </summary>
    private void OverflowButton_Click(object sender, System.EventArgs e)
    {
      System.Windows.Forms.ContextMenuStrip menu = this.OverflowMenu();
      if (!this.DockPane.DockPanel.UseDefaultOverflowMenu())
      {
        System.Windows.Forms.ContextMenuStrip customMenu = this.DockPane.DockPanel.GetCustomOverflowMenu();
        if (customMenu != null)
        {
          menu = customMenu;
          // Items are appended to the custom menu without clearing it first.
          foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
          {
            TORREBEX.Core.IDockContent content = tab.Content;
            System.Windows.Forms.ToolStripItem item = menu.Items.Add(content.DockHandler.TabText);
            item.Tag = tab.Content;
            item.Click += new System.EventHandler(this.OverflowItem_Click);
          }
        }
      }
      else
      {
        this.OverflowMenu().Items.Clear();
        foreach (HostedForm.DockPaneTab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
        {
          TORREBEX.Core.IDockContent content = tab.Content;
          System.Windows.Forms.ToolStripItem toolStripItem = this.OverflowMenu().Items.Add(content.DockHandler.TabText);
          // Renderer and menu handlers are set again for each item; the -= before each += keeps
          // every menu-level handler attached once.
          this.OverflowMenu().RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
          this.OverflowMenu().Renderer = new HostedForm.OverflowMenuRenderer(new HostedForm.OverflowColorTable(this.DockPane.DockPanel));
          this.OverflowMenu().DropShadowEnabled = false;
          this.OverflowMenu().Paint -= new System.Windows.Forms.PaintEventHandler(this.OverflowMenu_Paint);
          this.OverflowMenu().Paint += new System.Windows.Forms.PaintEventHandler(this.OverflowMenu_Paint);
          this.OverflowMenu().VisibleChanged -= new System.EventHandler(this.OverflowMenu_VisibleChanged);
          this.OverflowMenu().VisibleChanged += new System.EventHandler(this.OverflowMenu_VisibleChanged);
          // Fixed-size items, 500 wide and 16 pixels taller than the font, styled from the panel's
          // overflow font and colours.
          toolStripItem.AutoSize = false;
          toolStripItem.Width = 500;
          toolStripItem.Height = toolStripItem.Font.Height + 16;
          toolStripItem.Tag = tab.Content;
          toolStripItem.Image = null;
          toolStripItem.Font = this.DockPane.DockPanel.OverFlowMenuFont;
          toolStripItem.ForeColor = this.DockPane.DockPanel.OverFlowMenuFontColor;
          toolStripItem.BackColor = this.DockPane.DockPanel.OverFlowMenuBackColor;
          toolStripItem.MouseEnter += new System.EventHandler(this.OverflowItem_MouseEnter);
          toolStripItem.MouseLeave += new System.EventHandler(this.OverflowItem_MouseLeave);
          toolStripItem.Paint += new System.Windows.Forms.PaintEventHandler(this.OverflowItem_Paint);
          toolStripItem.Click += new System.EventHandler(this.OverflowItem_Click);
          toolStripItem.Invalidate();
        }
      }
      // The menu is shown below the overflow button with its right edge 15 pixels past the
      // button's right edge: a 16-pixel button and a 500-pixel menu give x -469.
      int x = 0;
      int y = this.OverflowButton().Location.Y + this.OverflowButton().ButtonHeight();
      x += this.OverflowButton().ButtonWidth() - menu.Width + 15;
      menu.Show(this.OverflowButton(), x, y);
    }

    /// <summary>
    /// Tints the overflow button and sets the flag that makes OnPaint draw the menu-coloured block
    /// behind it while the menu is open; closing restores a transparent button.
    /// </summary>
    private void OverflowMenu_VisibleChanged(object sender, System.EventArgs e)
    {
      if (this.OverflowMenu().Visible)
      {
        this.overflowMenuShown = true;
        this.OverflowButton().BackColor = this.DockPane.DockPanel.OverFlowMenuBackColor;
      }
      else
      {
        this.OverflowButton().BackColor = System.Drawing.Color.Transparent;
        this.overflowMenuShown = false;
      }
      this.Invalidate();
    }

    /// <summary>
    /// Fills the menu with its back colour, or hands painting to the panel when default painting is
    /// off.
    /// </summary>
    private void OverflowMenu_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      System.Windows.Forms.ContextMenuStrip contextMenuStrip = sender as System.Windows.Forms.ContextMenuStrip;
      if (contextMenuStrip == null)
        return;
      if (this.DockPane.DockPanel.UseDefaultOverflowMenuPainting())
      {
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.DockPane.DockPanel.OverFlowMenuBackColor);
        e.Graphics.FillRectangle(brush, 0, 0, contextMenuStrip.Width, contextMenuStrip.Height);
      }
      else
        this.DockPane.DockPanel.OnOverflowMenuPaint(sender, e);
    }

    /// <summary>
    /// Default item painting: the hovered item takes the strip gradient's start colour, text is
    /// drawn at 30,7, and the two bottom rows become separators in the up and down septal colours,
    /// with 5 pixels at each end in the item's back colour.
    /// </summary>
    private void OverflowItem_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      System.Windows.Forms.ToolStripItem toolStripItem = sender as System.Windows.Forms.ToolStripItem;
      if (toolStripItem == null)
        return;
      if (this.DockPane.DockPanel.UseDefaultOverflowItemPainting())
      {
        System.Drawing.Brush backBrush = new System.Drawing.SolidBrush(toolStripItem.BackColor);
        if (this.hoveredMenuItem == toolStripItem)
          backBrush = new System.Drawing.SolidBrush(this.DockPane.DockPanel.Skin.DockPaneStripSkin.DocumentGradient().DockStripGradient().StartColor);
        e.Graphics.FillRectangle(backBrush, 0, 0, toolStripItem.Width, toolStripItem.Height - 2);
        e.Graphics.DrawString(toolStripItem.Text, toolStripItem.Font, new System.Drawing.SolidBrush(toolStripItem.ForeColor), 30f, 7f);
        e.Graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(toolStripItem.BackColor), 1f), new System.Drawing.Point(0, toolStripItem.Height - 2), new System.Drawing.Point(5, toolStripItem.Height - 2));
        e.Graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(this.DockPane.DockPanel.OverFlowMenuUpSeptalLineColor), 1f), new System.Drawing.Point(5, toolStripItem.Height - 2), new System.Drawing.Point(this.OverflowMenu().Width - 5, toolStripItem.Height - 2));
        e.Graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(toolStripItem.BackColor), 1f), new System.Drawing.Point(this.OverflowMenu().Width - 5, toolStripItem.Height - 2), new System.Drawing.Point(this.OverflowMenu().Width, toolStripItem.Height - 2));
        e.Graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(toolStripItem.BackColor), 1f), new System.Drawing.Point(0, toolStripItem.Height - 1), new System.Drawing.Point(5, toolStripItem.Height - 1));
        e.Graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(this.DockPane.DockPanel.OverFlowMenuDownSeptalLineColor), 1f), new System.Drawing.Point(5, toolStripItem.Height - 1), new System.Drawing.Point(this.OverflowMenu().Width - 5, toolStripItem.Height - 1));
        e.Graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(toolStripItem.BackColor), 1f), new System.Drawing.Point(this.OverflowMenu().Width - 5, toolStripItem.Height - 1), new System.Drawing.Point(this.OverflowMenu().Width, toolStripItem.Height - 1));
      }
      else
        this.DockPane.DockPanel.OnOverflowItemPaint(sender, e);
    }

    private void OverflowItem_MouseLeave(object sender, System.EventArgs e)
    {
      this.hoveredMenuItem = null;
    }

    /// <summary>
    /// Invalidating repaints the entered item with the highlight.
    /// </summary>
    private void OverflowItem_MouseEnter(object sender, System.EventArgs e)
    {
      this.hoveredMenuItem = sender as System.Windows.Forms.ToolStripItem;
      if (this.hoveredMenuItem == null)
        return;
      this.hoveredMenuItem.Invalidate();
    }

    /// <summary>
    /// Activates the chosen content; one not among the drawn inactive tabs, which includes the
    /// current active one, is also moved to index 0 so the next layout shows it first.
    /// </summary>
    private void OverflowItem_Click(object sender, System.EventArgs e)
    {
      System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = sender as System.Windows.Forms.ToolStripMenuItem;
      if (toolStripMenuItem == null)
        return;
      TORREBEX.Core.IDockContent content = (TORREBEX.Core.IDockContent) toolStripMenuItem.Tag;
      bool isVisible = false;
      foreach (HostedForm.DockPaneTab tab in this.VisibleTabs())
      {
        if (tab.Content == content)
          isVisible = true;
      }
      this.DockPane.ActiveContent = content;
      if (isVisible)
        return;
      this.DockPane.SetContentIndex(content, 0);
    }

    /// <summary>
    /// Tool-window strips hide both buttons and park them just left of the client area. Document
    /// strips enable the full-screen button while there is no active content or it has a close
    /// button, and show it as the panel says.
    /// </summary>
    private void SetInertButtons()
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
      {
        this.FullScreenButton().Visible = false;
        this.OverflowButton().Visible = false;
        if (this.fullScreenButton != null)
          this.fullScreenButton.Left = -this.fullScreenButton.ButtonWidth();
        if (this.overflowButton == null)
          return;
        this.overflowButton.Left = -this.overflowButton.ButtonWidth();
      }
      else
      {
        this.FullScreenButton().Enabled = this.DockPane.ActiveContent == null || this.DockPane.ActiveContent.DockHandler.CloseButton;
        this.showFullScreenButton = this.DockPane.DockPanel.ShowFullScreenButton;
        this.FullScreenButton().Visible = this.showFullScreenButton;
        this.FullScreenButton().RefreshChanges();
        this.OverflowButton().RefreshChanges();
      }
    }

    /// <summary>
    /// Document strips place their buttons on every layout, then refresh their state and repaint.
    /// </summary>
    protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e)
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.Document)
      {
        this.LayoutButtons();
        this.OnRefreshChanges();
      }
      base.OnLayout(e);
    }

    /// <summary>
    /// Drops the cached visible tabs and the hover and press state before the panes are rebuilt
    /// by a layout reload or a tile.
    /// </summary>
    internal void ClearContents()
    {
      this.SetVisibleTabs(new System.Collections.Generic.List<HostedForm.DockPaneTab>());
      this.hoveredTab = null;
      this.lastHoveredTabRect = System.Drawing.Rectangle.Empty;
      this.pressedCloseContent = null;
      this.toolTipTabIndex = -1;
    }

    /// <summary>
    /// Called when the last displayed content closes.
    /// </summary>
    internal void DisposeFullScreenTip()
    {
      if (this.fullScreenButton == null || this.fullScreenButton.ButtonToolTip() == null)
        return;
      this.fullScreenButton.ButtonToolTip().Dispose();
    }

    /// <summary>
    /// Places the full-screen button flush right and the overflow button to its left. Images
    /// shorter than the strip height less 12 are stretched to it and widened by the whole-number
    /// ratio: in a 36-pixel strip a 16 x 16 image becomes 16 x 24, a 10 x 10 one 20 x 24. Example,
    /// strip 0 to 800: full screen at x 769, overflow at 769-38 = 731 when full screen is shown.
    /// </summary>
    private void LayoutButtons()
    {
      if (this.Appearance == TORREBEX.Core.DockPane.AppearanceStyle.ToolWindow)
        return;
      System.Drawing.Rectangle stripRect = this.TabStripRectangle();
      int fullScreenWidth = this.FullScreenButton().Image.Width;
      int fullScreenHeight = this.FullScreenButton().Image.Height;
      int overflowWidth = this.OverflowButton().Image.Width;
      int overflowHeight = this.OverflowButton().Image.Height;
      int buttonHeight = stripRect.Height - HostedForm.DocumentButtonTopGap() - HostedForm.DocumentButtonBottomGap();
      if (fullScreenHeight < buttonHeight)
      {
        fullScreenWidth *= buttonHeight / fullScreenHeight;
        fullScreenHeight = buttonHeight;
      }
      if (overflowHeight < buttonHeight)
      {
        overflowWidth *= buttonHeight / overflowHeight;
        overflowHeight = buttonHeight;
      }
      System.Drawing.Size fullScreenSize = new System.Drawing.Size(fullScreenWidth, fullScreenHeight);
      System.Drawing.Size overflowSize = new System.Drawing.Size(overflowWidth, overflowHeight);
      int x = stripRect.X + stripRect.Width - HostedForm.DocumentTabLeftGap() - HostedForm.DocumentButtonRightGap() - fullScreenWidth;
      int y = stripRect.Y + HostedForm.DocumentButtonTopGap();
      System.Drawing.Point location = new System.Drawing.Point(x, y);
      // The full-screen bounds and the F11 tip are set only when the panel shows the button; the
      // tip thread starts only while the panel has a tip pending.
      if (this.DockPane.DockPanel.ShowFullScreenButton)
      {
        this.FullScreenButton().Bounds = RectangleHelper.RtlTransform(this, new System.Drawing.Rectangle(location, fullScreenSize));
        if (this.DockPane.DockPanel.IsF11TipPending() && this.DockPane.DockPanel.EnableF11 && this.DockPane.DockPanel.ShowStripWithoutPlugin)
        {
          System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ShowF11TipDelayed));
          thread.IsBackground = true;
          thread.Start();
        }
      }
      // showFullScreenButton is the copy SetInertButtons stored on the previous refresh, since
      // OnLayout runs LayoutButtons before OnRefreshChanges.
      if (this.showFullScreenButton)
        location.Offset(-(HostedForm.DocumentButtonGapBetween() + overflowWidth + 2), 0);
      else
        location.Offset(-15, 0);
      // Centres the overflow button vertically against the full-screen button.
      location.Offset(0, (fullScreenHeight - overflowHeight) / 2);
      this.OverflowButton().Bounds = RectangleHelper.RtlTransform(this, new System.Drawing.Rectangle(location, overflowSize));
    }

    /// <summary>
    /// Closes a content, reading its panel before Close so the later steps still have it. If full
    /// screen is on and no unhidden content is left, the panel is asked to cancel full screen; if
    /// this strip has no tabs left, the first pane with active content takes focus.
    /// </summary>
    private void CloseContent(object sender, System.EventArgs e)
    {
      TORREBEX.Core.IDockContent dockContent = sender as TORREBEX.Core.IDockContent;
      if (this.DockPane.DisplayingContents.Count <= 1)
        this.DisposeFullScreenTip();
      TORREBEX.Core.PluginPanel dockPanel = dockContent.DockHandler.DockPanel;
      dockContent.DockHandler.Close();
      if (this.FullScreenButton().CheckState() == 1 && (dockPanel == null || !System.Linq.Enumerable.Any<TORREBEX.Core.IDockContent>((System.Collections.Generic.IEnumerable<TORREBEX.Core.IDockContent>) dockPanel.Contents, (System.Func<TORREBEX.Core.IDockContent, bool>) (p => !p.DockHandler.IsHidden))))
      {
        if (dockPanel != null)
          dockPanel.OnCancelFullScreenKeyPressed(new System.EventArgs());
      }
      if (this.GetTabs().Count != 0 || dockPanel == null)
        return;
      TORREBEX.Core.DockPane dockPane = System.Linq.Enumerable.FirstOrDefault<TORREBEX.Core.DockPane>((System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPane>) dockPanel.Panes, (System.Func<TORREBEX.Core.DockPane, bool>) (p => p.ActiveContent != null));
      if (dockPane == null)
        return;
      dockPane.Focus();
    }

    /// <summary>
    /// A point outside the tabs rectangle misses, even over a button; otherwise tabs are tested in
    /// index order against their outlines, and where slopes overlap the lower index wins.
    /// </summary>
    protected internal override int HitTest(System.Drawing.Point point)
    {
      if (!this.TabsRectangle().Contains(point))
        return -1;
      foreach (TORREBEX.Core.DockPaneStripBase.Tab tab in (System.Collections.Generic.IEnumerable<TORREBEX.Core.DockPaneStripBase.Tab>) this.GetTabs())
      {
        System.Drawing.Drawing2D.GraphicsPath path = this.GetTabOutline(tab, true, false);
        if (path.IsVisible(point))
          return this.GetTabs().IndexOf(tab);
      }
      return -1;
    }

    /// <summary>
    /// The hover tooltip shows the content's ToolTipText, or its tab text when the tab was cut
    /// short, and is left alone while the tab-text tooltip is active. ResetMouseEventArgs lets
    /// MouseHover fire again without the pointer leaving the control.
    /// </summary>
    protected override void OnMouseHover(System.EventArgs e)
    {
      int index = this.HitTest(this.PointToClient(System.Windows.Forms.Control.MousePosition));
      string text = string.Empty;
      base.OnMouseHover(e);
      if (index != -1)
      {
        HostedForm.DockPaneTab tab = this.GetTabs().TabAt(index) as HostedForm.DockPaneTab;
        if (!string.IsNullOrEmpty(tab.Content.DockHandler.ToolTipText))
          text = tab.Content.DockHandler.ToolTipText;
        else if (tab.MeasuredWidth() > tab.TabWidth())
          text = tab.Content.DockHandler.TabText;
      }
      if (this.toolTip.GetToolTip(this) != text && (this.tabTextToolTip == null || !this.tabTextToolTip.Active))
      {
        this.toolTip.Active = false;
        this.toolTip.SetToolTip(this, text);
        this.toolTip.Active = true;
      }
      this.ResetMouseEventArgs();
    }

    /// <summary>
    /// A new layout mirrors the buttons again.
    /// </summary>
    protected override void OnRightToLeftChanged(System.EventArgs e)
    {
      base.OnRightToLeftChanged(e);
      this.PerformLayout();
    }

    /// <summary>
    /// Runs on a background thread: waits 500 ms, then posts ShowF11Tip to the UI thread; with no
    /// window handle nothing is posted.
    /// </summary>
    private void ShowF11TipDelayed()
    {
      System.Threading.Thread.Sleep(500);
      System.ComponentModel.ISynchronizeInvoke button = this.FullScreenButton();
      if (!button.InvokeRequired)
        return;
      button.BeginInvoke(new System.Action(this.ShowF11Tip), null);
    }

    /// <summary>
    /// Shows the F11 tip under the button for 5 s, focuses the button and clears the panel's
    /// pending flag, so the tip appears once per pending request; any failure is ignored.
    /// </summary>
    private void ShowF11Tip()
    {
      try
      {
        if (this.fullScreenButton == null || this.fullScreenButton.ButtonToolTip() == null)
          return;
        this.FullScreenButton().ButtonToolTip().Show(TORREBEX.Core.Strings.Plugin_Docking_PressF11FullScreen, this.FullScreenButton(), 0, 20, 5000);
        this.FullScreenButton().Focus();
        this.DockPane.DockPanel.SetF11TipPending(false);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Layout state kept per tab: tabX and tabWidth are written by the layout methods and read by
    /// TabRectangle, width 0 marking a tab hidden by overflow; measuredWidth is the natural width,
    /// and fixedWidth is used only while sharing tool-window widths.
    /// </summary>
    private class DockPaneTab : TORREBEX.Core.DockPaneStripBase.Tab
    {
      private int tabX;
      private int tabWidth;
      private int measuredWidth;
      private bool fixedWidth;

      public DockPaneTab(TORREBEX.Core.IDockContent content)
        : base(content)
      {
      }

      public int TabX()
      {
        return this.tabX;
      }

      public void SetTabX(int value)
      {
        this.tabX = value;
      }

      public int TabWidth()
      {
        return this.tabWidth;
      }

      public void SetTabWidth(int value)
      {
        this.tabWidth = value;
      }

      public int MeasuredWidth()
      {
        return this.measuredWidth;
      }

      public void SetMeasuredWidth(int value)
      {
        this.measuredWidth = value;
      }

      protected internal bool IsFixedWidth()
      {
        return this.fixedWidth;
      }

      protected internal void SetFixedWidth(bool value)
      {
        this.fixedWidth = value;
      }
    }

    /// <summary>
    /// Image button with a default image per check state plus optional normal, hover and pressed
    /// images, swapped on check changes and mouse events. checkState is 0 or 1 as used here.
    /// </summary>
    private sealed class StripButton : ImageButtonBase
    {
      private System.Drawing.Bitmap defaultImage;
      private System.Drawing.Bitmap defaultCheckedImage;
      private int buttonHeight;
      private int buttonWidth;
      private System.Drawing.Size buttonSize;
      private int checkState;
      private System.Drawing.Bitmap uncheckedHoverImage;
      private System.Drawing.Bitmap checkedHoverImage;
      private System.Drawing.Bitmap uncheckedNormalImage;
      private System.Drawing.Bitmap checkedNormalImage;
      private System.Drawing.Bitmap uncheckedPressedImage;
      private System.Drawing.Bitmap checkedPressedImage;
      private System.Drawing.Bitmap currentImage;

      /// <summary>
      /// The two defaults answer Image until an image is set explicitly.
      /// </summary>
      public StripButton(System.Drawing.Bitmap image, System.Drawing.Bitmap checkedImage)
      {
        this.checkState = 0;
        this.defaultImage = image;
        this.defaultCheckedImage = checkedImage;
      }

      public int ButtonHeight()
      {
        return this.buttonHeight;
      }

      public void SetButtonHeight(int value)
      {
        this.buttonHeight = value;
      }

      public int ButtonWidth()
      {
        return this.buttonWidth;
      }

      public void SetButtonWidth(int value)
      {
        this.buttonWidth = value;
      }

      public System.Drawing.Size ButtonSize()
      {
        return this.buttonSize;
      }

      public void SetButtonSize(System.Drawing.Size value)
      {
        this.buttonSize = value;
      }

      public int CheckState()
      {
        return this.checkState;
      }

      /// <summary>
      /// A change of state switches to the new state's normal image only when a hover image exists
      /// for that state; otherwise any image set earlier stays.
      /// </summary>
      public void SetCheckState(int value)
      {
        if (this.checkState == value)
          return;
        this.checkState = value;
        if (this.checkState == 0)
        {
          if (this.UncheckedHoverImage() != null)
            this.Image = this.UncheckedNormalImage();
        }
        else if (this.CheckedHoverImage() != null)
          this.Image = this.CheckedNormalImage();
        this.Invalidate();
      }

      public System.Drawing.Bitmap UncheckedHoverImage()
      {
        return this.uncheckedHoverImage;
      }

      public void SetUncheckedHoverImage(System.Drawing.Bitmap value)
      {
        this.uncheckedHoverImage = value;
      }

      public System.Drawing.Bitmap CheckedHoverImage()
      {
        return this.checkedHoverImage;
      }

      public void SetCheckedHoverImage(System.Drawing.Bitmap value)
      {
        this.checkedHoverImage = value;
      }

      public System.Drawing.Bitmap UncheckedNormalImage()
      {
        return this.uncheckedNormalImage;
      }

      public void SetUncheckedNormalImage(System.Drawing.Bitmap value)
      {
        this.uncheckedNormalImage = value;
      }

      public System.Drawing.Bitmap CheckedNormalImage()
      {
        return this.checkedNormalImage;
      }

      public void SetCheckedNormalImage(System.Drawing.Bitmap value)
      {
        this.checkedNormalImage = value;
      }

      public System.Drawing.Bitmap UncheckedPressedImage()
      {
        return this.uncheckedPressedImage;
      }

      public void SetUncheckedPressedImage(System.Drawing.Bitmap value)
      {
        this.uncheckedPressedImage = value;
      }

      public System.Drawing.Bitmap CheckedPressedImage()
      {
        return this.checkedPressedImage;
      }

      public void SetCheckedPressedImage(System.Drawing.Bitmap value)
      {
        this.checkedPressedImage = value;
      }

      /// <summary>
      /// An image set explicitly wins; without one the default for the current check state is
      /// returned.
      /// </summary>
      public override System.Drawing.Bitmap Image
      {
        get
        {
          if (this.currentImage != null)
            return this.currentImage;
          if (this.CheckState() != 0)
            return this.defaultCheckedImage;
          return this.defaultImage;
        }
        set
        {
          this.currentImage = value;
        }
      }

      /// <summary>
      /// Mouse enter shows the hover image for the current state, mouse leave the normal one and
      /// mouse down the pressed one, each only when set; neither strip button is given pressed
      /// images here.
      /// </summary>
      protected override void OnMouseEnter(System.EventArgs e)
      {
        base.OnMouseEnter(e);
        if (this.CheckState() == 0)
        {
          if (this.UncheckedHoverImage() != null)
            this.Image = this.UncheckedHoverImage();
        }
        else if (this.CheckedHoverImage() != null)
          this.Image = this.CheckedHoverImage();
        this.Invalidate();
      }

      protected override void OnMouseLeave(System.EventArgs e)
      {
        base.OnMouseLeave(e);
        if (this.CheckState() == 0)
        {
          if (this.UncheckedNormalImage() != null)
            this.Image = this.UncheckedNormalImage();
        }
        else if (this.CheckedNormalImage() != null)
          this.Image = this.CheckedNormalImage();
        this.Invalidate();
      }

      protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
      {
        base.OnMouseDown(e);
        if (this.CheckState() == 0)
        {
          if (this.UncheckedPressedImage() != null)
            this.Image = this.UncheckedPressedImage();
        }
        else if (this.CheckedPressedImage() != null)
          this.Image = this.CheckedPressedImage();
        this.Invalidate();
      }
    }

    /// <summary>
    /// Professional renderer with border drawing left empty, so the menu shows no border.
    /// </summary>
    private class OverflowMenuRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
    {
      public OverflowMenuRenderer(System.Windows.Forms.ProfessionalColorTable colorTable)
        : base(colorTable)
      {
      }

      protected override void OnRenderToolStripBorder(System.Windows.Forms.ToolStripRenderEventArgs e)
      {
      }
    }

    /// <summary>
    /// Only the selected-item colour is overridden, taken from the strip gradient's start colour,
    /// the same colour OverflowItem_Paint uses for the hovered item.
    /// </summary>
    private class OverflowColorTable : System.Windows.Forms.ProfessionalColorTable
    {
      private TORREBEX.Core.PluginPanel dockPanel;

      public OverflowColorTable(TORREBEX.Core.PluginPanel dockPanel)
      {
        this.dockPanel = dockPanel;
      }

      public override System.Drawing.Color MenuItemSelected
      {
        get
        {
          return this.dockPanel.Skin.DockPaneStripSkin.DocumentGradient().DockStripGradient().StartColor;
        }
      }
    }
  }
}
