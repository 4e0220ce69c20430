/*
 * Keeps one static list of all live sticky windows, WinForms Forms or WPF Windows, each reached
 * only through a bounds getter and a location setter. Every move event runs snap, which gathers
 * candidate X and Y positions from the screen's working area and from the other listed windows,
 * and nearest picks the closest within snapDistance. Closing a window removes it from the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace UI_material
{
    /// <summary>
    /// Makes a window snap to the edges of its screen's working area, and to the edges of the
    /// other sticky windows, when it is moved within snapDistance pixels of them.
    /// </summary>
    public class StickyWindow
    {
        /// <summary>
        /// Candidates 15 pixels away or closer are taken, since nearest starts its best distance at
        /// 16 and compares with less than.
        /// </summary>
        private const int snapDistance = 15;
        /// <summary>
        /// Shared by every instance: constructors add to it, snap reads it to find the other
        /// windows, and closing removes the owner's entries.
        /// </summary>
        private static readonly List<StickyWindow> windows = new List<StickyWindow>();

        private readonly object owner;
        private readonly Func<Rectangle> getBounds;
        private readonly Action<Point> setLocation;
        /// <summary>
        /// Set while setLocation runs, because moving the window raises its move event again and
        /// would reenter snap.
        /// </summary>
        private bool snapping;

        public StickyWindow(Form form)
            : this(form, () => form.Bounds, location => form.Location = location)
        {
            form.Move += (sender, e) => snap();
            form.FormClosed += (sender, e) => windows.RemoveAll(w => w.owner == form);
        }

        /// <summary>
        /// WPF positions are in device-independent units while Screen works in pixels, so both
        /// lambdas scale by the device transform: with factor 1.5, Left 100 becomes pixel X 150,
        /// and X 150 is written back as Left 100.
        /// </summary>
        public StickyWindow(System.Windows.Window window)
            : this(window, () =>
                   {
                       System.Windows.Media.Matrix scale = toDevice(window);
                       return new Rectangle((int)(window.Left * scale.M11), (int)(window.Top * scale.M22),
                                            (int)(window.ActualWidth * scale.M11), (int)(window.ActualHeight * scale.M22));
                   },
                   location =>
                   {
                       System.Windows.Media.Matrix scale = toDevice(window);
                       window.Left = location.X / scale.M11;
                       window.Top = location.Y / scale.M22;
                   })
        {
            window.LocationChanged += (sender, e) => snap();
            window.Closed += (sender, e) => windows.RemoveAll(w => w.owner == window);
        }

        /// <summary>
        /// The scale from the window's device-independent units to pixels; none before it is shown.
        /// </summary>
        private static System.Windows.Media.Matrix toDevice(System.Windows.Window window)
        {
            System.Windows.PresentationSource source = System.Windows.PresentationSource.FromVisual(window);
            return source == null ? System.Windows.Media.Matrix.Identity : source.CompositionTarget.TransformToDevice;
        }

        private StickyWindow(object owner, Func<Rectangle> getBounds, Action<Point> setLocation)
        {
            this.owner = owner;
            this.getBounds = getBounds;
            this.setLocation = setLocation;
            windows.Add(this);
        }

        private void snap()
        {
            if (snapping)
            {
                return;
            }
            Rectangle bounds = getBounds();
            Rectangle screen = Screen.FromRectangle(bounds).WorkingArea;
            // Positions that put the window's left or right edge on the working area's left or
            // right edge.
            List<int> xs = new List<int> { screen.Left, screen.Right - bounds.Width };
            List<int> ys = new List<int> { screen.Top, screen.Bottom - bounds.Height };
            foreach (StickyWindow other in windows)
            {
                Rectangle r = other.getBounds();
                // Horizontal candidates come only from windows whose vertical span touches this
                // one; the four values put either edge of this window against either edge of the
                // other.
                if (other.owner != owner && bounds.Top <= r.Bottom && bounds.Bottom >= r.Top)
                {
                    xs.AddRange(new[] { r.Left, r.Right, r.Left - bounds.Width, r.Right - bounds.Width });
                }
                if (other.owner != owner && bounds.Left <= r.Right && bounds.Right >= r.Left)
                {
                    ys.AddRange(new[] { r.Top, r.Bottom, r.Top - bounds.Height, r.Bottom - bounds.Height });
                }
            }
            // Each axis snaps on its own: X 108 with the screen left at 100 moves to 100, while a
            // Y with no candidate within 15 stays.
            Point snapped = new Point(nearest(bounds.X, xs), nearest(bounds.Y, ys));
            if (snapped != bounds.Location)
            {
                snapping = true;
                setLocation(snapped);
                snapping = false;
            }
        }

        /// <summary>
        /// The candidate nearest to position, if within snapDistance; else position.
        /// </summary>
        private static int nearest(int position, List<int> candidates)
        {
            int best = position;
            int bestDistance = snapDistance + 1;
            foreach (int candidate in candidates)
            {
                // Strict comparison keeps the first of two equally near candidates.
                if (Math.Abs(candidate - position) < bestDistance)
                {
                    best = candidate;
                    bestDistance = Math.Abs(candidate - position);
                }
            }
            return best;
        }
    }
}
