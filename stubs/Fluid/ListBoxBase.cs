// Stand-in for the Fluid touch-control library, written for this program: a scrolling list that
// draws its rows through a FluidTemplate with Windows Forms/System.Drawing.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Shows the items of DataSource one ItemHeight row each through ItemTemplate. A tap selects a
    /// row and raises ItemClick; dragging and the wheel scroll; Up, Down and Enter work as keys.
    /// </summary>
    public class ListBoxBase : FluidControl
    {
        private const int DragThreshold = 5;
        private object dataSource;
        private FluidTemplate itemTemplate;
        private int itemHeight = 32;
        private int selectedIndex = -1;
        private int scrollOffset;
        private int pressY;
        private int pressOffset;
        private bool dragging;

        public event EventHandler<ListBoxItemEventArgs> ItemClick;

        /// <summary>An IList; an IBindingList is watched, and the list repaints when it changes.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is IBindingList)
                {
                    ((IBindingList)dataSource).ListChanged -= DataSourceListChanged;
                }
                dataSource = value;
                if (dataSource is IBindingList)
                {
                    ((IBindingList)dataSource).ListChanged += DataSourceListChanged;
                }
                selectedIndex = -1;
                scrollOffset = 0;
                Invalidate();
            }
        }

        public FluidTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                if (itemTemplate != null)
                {
                    itemTemplate.Parent = this;
                }
                Invalidate();
            }
        }

        public int ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = Math.Max(1, value); ClampScroll(); Invalidate(); }
        }

        /// <summary>-1 for none; setting it scrolls the row into view.</summary>
        public int SelectedItemIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value >= 0 && value < Count ? value : -1;
                if (selectedIndex >= 0)
                {
                    scrollOffset = Math.Min(scrollOffset, selectedIndex * itemHeight);
                    scrollOffset = Math.Max(scrollOffset, (selectedIndex + 1) * itemHeight - Height);
                    ClampScroll();
                }
                Invalidate();
            }
        }

        private int Count => (dataSource as IList)?.Count ?? 0;

        /// <summary>The item at index, null when out of range.</summary>
        public object GetItem(int index) => index >= 0 && index < Count ? ((IList)dataSource)[index] : null;

        public void InvalidateItem(int index) => Invalidate();

        private void DataSourceListChanged(object sender, ListChangedEventArgs e)
        {
            if (selectedIndex >= Count)
            {
                selectedIndex = -1;
            }
            ClampScroll();
            Invalidate();
        }

        private void ClampScroll()
        {
            scrollOffset = Math.Max(0, Math.Min(scrollOffset, Count * itemHeight - Height));
        }

        /// <summary>The template is painted at the origin of the row being drawn (its ItemIndex).</summary>
        internal override Point ChildOrigin(FluidControl child)
        {
            Point origin = AbsoluteLocation;
            int row = child is FluidTemplate ? ((FluidTemplate)child).ItemIndex : 0;
            return new Point(origin.X, origin.Y + row * itemHeight - scrollOffset);
        }

        /// <summary>White rows (the selected one light blue) with a separator, each drawn through the template.</summary>
        public override void OnPaint(FluidPaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = e.ControlBounds;
            g.FillRectangle(Brushes.White, r);
            ClampScroll();
            for (int i = scrollOffset / itemHeight; i < Count && i * itemHeight - scrollOffset < r.Height; i++)
            {
                Rectangle row = new Rectangle(r.X, r.Y + i * itemHeight - scrollOffset, r.Width, itemHeight);
                Rectangle rowClip = Rectangle.Intersect(row, e.Clip);
                if (rowClip.Width <= 0 || rowClip.Height <= 0)
                {
                    continue;
                }
                g.SetClip(rowClip);
                if (i == selectedIndex)
                {
                    g.FillRectangle(Brushes.LightBlue, row);
                }
                if (itemTemplate != null)
                {
                    itemTemplate.ItemIndex = i;
                    itemTemplate.OnBindValue(GetItem(i));
                    itemTemplate.PaintTo(g, rowClip);
                    g.ResetTransform();
                    g.SetClip(rowClip);
                }
                g.DrawLine(Pens.LightGray, row.X, row.Bottom - 1, row.Right, row.Bottom - 1);
            }
            g.SetClip(e.Clip);
            int total = Count * itemHeight;
            if (total > r.Height)
            {
                int barHeight = Math.Max(10, r.Height * r.Height / total);
                int barTop = r.Y + (r.Height - barHeight) * scrollOffset / (total - r.Height);
                g.FillRectangle(Brushes.Gray, r.Right - 4, barTop, 3, barHeight);
            }
        }

        internal override void HandleMouseDown(Point p)
        {
            pressY = p.Y;
            pressOffset = scrollOffset;
            dragging = false;
        }

        /// <summary>A move of more than a few pixels turns the press into a drag that scrolls the rows.</summary>
        internal override void HandleMouseMove(Point p)
        {
            dragging = dragging || Math.Abs(p.Y - pressY) > DragThreshold;
            if (dragging)
            {
                scrollOffset = pressOffset - (p.Y - pressY);
                ClampScroll();
                Invalidate();
            }
        }

        /// <summary>A tap (no drag) on a row selects it and raises ItemClick.</summary>
        internal override void HandleMouseUp(Point p)
        {
            int index = (p.Y - AbsoluteLocation.Y + scrollOffset) / itemHeight;
            if (!dragging && AbsoluteBounds.Contains(p) && index < Count)
            {
                SelectedItemIndex = index;
                OnItemClick(index);
            }
            dragging = false;
        }

        internal override void HandleWheel(int delta)
        {
            scrollOffset -= delta * itemHeight / 120;
            ClampScroll();
            Invalidate();
        }

        internal override void HandleKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                SelectedItemIndex = Math.Max(0, selectedIndex - 1);
            }
            else if (e.KeyCode == Keys.Down)
            {
                SelectedItemIndex = Math.Min(Count - 1, selectedIndex + 1);
            }
            else if (e.KeyCode == Keys.Enter && selectedIndex >= 0)
            {
                OnItemClick(selectedIndex);
            }
            e.Handled = e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Enter;
        }

        private void OnItemClick(int index) => ItemClick?.Invoke(this, new ListBoxItemEventArgs(index, GetItem(index)));
    }
}
