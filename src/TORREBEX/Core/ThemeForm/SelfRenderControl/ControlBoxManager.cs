/*
 * Manages the caption-bar buttons of a themed form and acts on their clicks. A close button is
 * always created. Maximize/restore, minimize and lock/unlock buttons are created only when the
 * owner has the matching box flag set at construction. The owner supplies the bounds, theme
 * colours and images, and the manager forwards mouse input, draws the buttons and turns clicks
 * into window-state or lock-flag changes on the owner. Maximize and restore share one rectangle,
 * and so do lock and unlock, with only one button of each pair visible at a time.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TORREBEX.Core.ThemeForm.MyGraphics;
using TORREBEX.Core.ThemeForm.Forms;

namespace TORREBEX.Core.ThemeForm.SelfRenderControl
{
    public class ControlBoxManager
    {
        /// <summary>
        /// The form whose boxes these are; it is read for flags, bounds, window state and theme on
        /// every call.
        /// </summary>
        ThemeFormBase owner;
        /// <summary>
        /// btnClose always exists, but btnMax/btnRestore, btnMin and btnLock/btnUnlock stay null
        /// unless MaximizeBox, MinimizeBox or LockWindowBox was set when the manager was built.
        /// </summary>
        SelfRenderButton btnClose;
        SelfRenderButton btnMax;
        SelfRenderButton btnRestore;
        SelfRenderButton btnMin;
        SelfRenderButton btnLock;
        SelfRenderButton btnUnlock;
        /// <summary>
        /// The owner is stored first because CreateControlBoxes reads its flags, bounds and theme
        /// straight away.
        /// </summary>
        public ControlBoxManager(ThemeFormBase owner)
        {
            this.owner = owner;

            CreateControlBoxes();
        }

        /// <summary>
        /// Re-syncs the maximize/restore pair with the current window state and re-reads every box
        /// rectangle from the owner, so it should follow any resize or state change.
        /// </summary>
        public void RefreshControlBoxBounds()
        {
            if (btnMax != null)
            {
                // Normal shows maximize, while Maximized or Minimized shows restore.
                if (owner.WindowState == FormWindowState.Normal)
                {
                    btnMax.Visible = true;
                    btnRestore.Visible = false;
                    // The hidden button's State is reset, so the state it held when it was hidden
                    // does not carry over if it is shown again.
                    btnRestore.State = ButtonState.Normal;
                }
                else
                {
                    btnRestore.Visible = true;
                    btnMax.Visible = false;
                    btnMax.State = ButtonState.Normal;
                }
                btnMax.Bounds = btnRestore.Bounds = owner.GetMaxBoxBounds();
            }

            if (btnMin != null)
                btnMin.Bounds = owner.GetMinBoxBounds();

            // Only btnLock is tested, because the lock and unlock buttons are always created
            // together.
            if (btnLock!=null)
                btnLock.Bounds = btnUnlock.Bounds = owner.GetLockBoxBounds();

            btnClose.Bounds = owner.GetCloseBoxBounds();
        }

        /// <summary>
        /// Passes the same point and operation to each existing button in turn. The hidden button
        /// of the maximize/restore pair is skipped, so only the visible one of the two overlapping
        /// buttons reacts.
        /// </summary>
        public void MouseOperation(Point location, MouseOperationType type)
        {
            btnClose.MouseOperation(location, type);

            if (btnMax != null && btnMax.Visible)
                btnMax.MouseOperation(location, type);

            if (btnRestore != null && btnRestore.Visible)
                btnRestore.MouseOperation(location, type);

            if (btnMin != null)
                btnMin.MouseOperation(location, type);

            if (btnLock != null)
                btnLock.MouseOperation(location, type);
            if (btnUnlock != null)
                btnUnlock.MouseOperation(location, type);
        }

        /// <summary>
        /// Nothing is drawn while owner.ControlBox is false. Each group is also gated by the
        /// owner's current flag, so clearing a flag later hides that group even though its buttons
        /// still exist.
        /// </summary>
        public void DrawBoxes(Graphics g)
        {
            if (owner.ControlBox)
            {
                btnClose.DrawButton(g);

                if (owner.MinimizeBox)
                {
                    if (btnMin != null)
                        btnMin.DrawButton(g);
                }

                if (owner.MaximizeBox)
                {
                    if (btnMax != null && btnMax.Visible)
                        btnMax.DrawButton(g);
                    if (btnRestore != null && btnRestore.Visible)
                        btnRestore.DrawButton(g);
                }

                if (owner.LockWindowBox)
                {
                    if (btnLock != null && btnLock.Visible)
                        btnLock.DrawButton(g);
                    if (btnUnlock != null && btnUnlock.Visible)
                        btnUnlock.DrawButton(g);
                }
            }
        }

        /// <summary>
        /// Re-applies colours and images from the owner's current XTheme.
        /// </summary>
        public void ResetBoxColor()
        {
            SetButonColor();
        }

        /// <summary>
        /// Buttons are created according to the owner's flags at this moment only. Flags changed
        /// later add or remove no buttons.
        /// </summary>
        void CreateControlBoxes()
        {
            btnClose = new SelfRenderButton(owner);
            btnClose.Visible = true;
            btnClose.Bounds = owner.GetCloseBoxBounds();
            btnClose.Click += new EventHandler(btnClose_Click);
            btnClose.ForePathGetter = GraphicsPathHelper.CreateCloseFlagPath;

            if (owner.MaximizeBox)
            {
                btnMax = new SelfRenderButton(owner);
                btnRestore = new SelfRenderButton(owner);

                if (owner.WindowState == FormWindowState.Normal)
                {
                    btnMax.Visible = true;
                    btnRestore.Visible = false;
                }
                else
                {
                    btnMax.Visible = false;
                    btnRestore.Visible = true;
                }
                // Both buttons of the pair get the same rectangle, and visibility decides which
                // one is shown.
                btnMax.Bounds = btnRestore.Bounds = owner.GetMaxBoxBounds();

                btnMax.Click += new EventHandler(btnMax_Click);
                btnMax.ForePathGetter = GraphicsPathHelper.CreateMaximizeFlagPath;
                btnRestore.Click += new EventHandler(btnRestore_Click);
                btnRestore.ForePathGetter = GraphicsPathHelper.CreateRestoreFlagPath;
            }

            if (owner.MinimizeBox)
            {
                btnMin = new SelfRenderButton(owner);
                btnMin.Visible = true;
                btnMin.Bounds = owner.GetMinBoxBounds();
                btnMin.Click += new EventHandler(btnMin_Click);
                btnMin.ForePathGetter = GraphicsPathHelper.CreateMinimizeFlagPath;
            }

            if (owner.LockWindowBox)
            {
                btnLock = new SelfRenderButton(owner);
                btnUnlock = new SelfRenderButton(owner);
                // When LockFloatWindowPlugin is false, the lock button is shown; when it is true,
                // the unlock button is shown.
                btnLock.Visible = !owner.LockFloatWindowPlugin;
                btnUnlock.Visible = owner.LockFloatWindowPlugin;
                btnLock.Bounds = btnUnlock.Bounds = owner.GetLockBoxBounds();

                btnLock.Click += new EventHandler(btnLock_Click);
                btnLock.ForePathGetter = GraphicsPathHelper.CreateLockWidnowFlagPath;
                btnUnlock.Click += new EventHandler(btnUnlock_Click);
                btnUnlock.ForePathGetter = GraphicsPathHelper.CreateLockWidnowFlagPath;
            }

            // Colours come last, once every button that SetButonColor may touch exists.
            SetButonColor();
        }

        /// <summary>
        /// Gives each button a colour table plus normal, hover and pressed background images.
        /// Maximize and restore share one colour table but take separate images, and lock and
        /// unlock do the same.
        /// </summary>
        void SetButonColor()
        {
            btnClose.ColorTable = owner.XTheme.CloseBoxColorTable;
            btnClose.BackImageNormal = owner.XTheme.CloseBoxBackgroundImageNormal;
            btnClose.BackImageHover = owner.XTheme.CloseBoxBackgroundImageHover;
            btnClose.BackImagePressed = owner.XTheme.CloseBoxBackgroundImagePressed;

            if (owner.MaximizeBox)
            {
                btnMax.ColorTable = owner.XTheme.MaxRestoreBoxColorTable;
                btnMax.BackImageNormal = owner.XTheme.MaxBoxBackgroundImageNormal;
                btnMax.BackImageHover = owner.XTheme.MaxBoxBackgroundImageHover;
                btnMax.BackImagePressed = owner.XTheme.MaxBoxBackgroundImagePressed;

                btnRestore.ColorTable = owner.XTheme.MaxRestoreBoxColorTable;
                btnRestore.BackImageNormal = owner.XTheme.ResBoxBackgroundImageNormal;
                btnRestore.BackImageHover = owner.XTheme.ResBoxBackgroundImageHover;
                btnRestore.BackImagePressed = owner.XTheme.ResBoxBackgroundImagePressed;
            }

            if (owner.MinimizeBox)
            {
                btnMin.ColorTable = owner.XTheme.MinBoxColorTable;
                btnMin.BackImageNormal = owner.XTheme.MinBoxBackgroundImageNormal;
                btnMin.BackImageHover = owner.XTheme.MinBoxBackgroundImageHover;
                btnMin.BackImagePressed = owner.XTheme.MinBoxBackgroundImagePressed;
            }

            if (owner.LockWindowBox)
            {
                btnLock.ColorTable = owner.XTheme.LockBoxColorTable;
                btnLock.BackImageNormal = owner.XTheme.LockWindowBoxBackgroundImageNormal;
                btnLock.BackImageHover = owner.XTheme.LockWindowBoxBackgroundImageHover;
                btnLock.BackImagePressed = owner.XTheme.LockWindowBoxBackgroundImagePressed;

                btnUnlock.ColorTable = owner.XTheme.LockBoxColorTable;
                btnUnlock.BackImageNormal = owner.XTheme.UnLockWindowBoxBackgroundImageNormal;
                btnUnlock.BackImageHover = owner.XTheme.UnLockWindowBoxBackgroundImageHover;
                btnUnlock.BackImagePressed = owner.XTheme.UnLockWindowBoxBackgroundImagePressed;
            }
        }

        void btnClose_Click(object sender, EventArgs e)
        {
            owner.Close();
        }

        void btnMin_Click(object sender, EventArgs e)
        {
            owner.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Only the window state changes here. The button swap happens when RefreshControlBoxBounds
        /// next runs.
        /// </summary>
        void btnMax_Click(object sender, EventArgs e)
        {
            owner.WindowState = FormWindowState.Maximized;
        }

        void btnRestore_Click(object sender, EventArgs e)
        {
            owner.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Both visibilities are derived from the new flag value, so the pair swaps immediately.
        /// Unlike LockStateChanged, this handler does not call owner.Refresh.
        /// </summary>
        void btnLock_Click(object sender, EventArgs e)
        {
            owner.LockFloatWindowPlugin = true;
            btnLock.Visible = !owner.LockFloatWindowPlugin;
            btnUnlock.Visible = owner.LockFloatWindowPlugin;
        }

        void btnUnlock_Click(object sender, EventArgs e)
        {
            owner.LockFloatWindowPlugin = false;
            btnLock.Visible = !owner.LockFloatWindowPlugin;
            btnUnlock.Visible = owner.LockFloatWindowPlugin;
        }

        /// <summary>
        /// Toggles the lock flag as if the visible button were clicked. For example, when the form
        /// is locked, the unlock handler clears the flag and shows the lock button. This needs the
        /// lock pair to have been created, since both handlers use btnLock and btnUnlock directly.
        /// </summary>
        public void PerformLockClick()
        {
            if (owner.LockFloatWindowPlugin)
                btnUnlock_Click(btnUnlock, new EventArgs());
            else btnLock_Click(btnLock, new EventArgs());
        }

        /// <summary>
        /// For a lock flag changed elsewhere: re-derives the pair's visibility from the flag and
        /// repaints the whole form.
        /// </summary>
        public void LockStateChanged()
        {
            btnLock.Visible = !owner.LockFloatWindowPlugin;
            btnUnlock.Visible = owner.LockFloatWindowPlugin;
            owner.Refresh();
        }

    }
}
