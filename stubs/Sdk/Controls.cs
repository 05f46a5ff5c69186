// Stand-in for the pendant SDK's controls (DRAVEVIO.Robotics.Tps.Windows.Forms and Tps.Controls), built on
// System.Windows.Forms: tab control, list view, text box, label, group box, picture box, fonts, numpad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public enum HorAlign { Left, Center, Right }

    public enum VerAlign { Top, Middle, Bottom }

    public enum LineStyle { None, Minus }

    public enum ScrollImageSize { Small, Big }

    public enum SortOrder { None, Ascending, Descending }

    /// <summary>The pendant's fonts: sizes are in pixels of its 640-wide screen, so texts fit the sizes the applet gives them.</summary>
    public static class TpsFont
    {
        public static readonly Font Font8b = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font Font10 = new Font(FontFamily.GenericSansSerif, 10f, GraphicsUnit.Pixel);
        public static readonly Font Font10b = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font Font11 = new Font(FontFamily.GenericSansSerif, 11f, GraphicsUnit.Pixel);
        public static readonly Font Font11b = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font Font12b = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
    }

    /// <summary>A page of the pendant's tab control.</summary>
    public class TabPage : Panel
    {
        public int ImageIndex { get; set; }
        public Color SelectionColor { get; set; }
    }

    /// <summary>Pages added to Controls belong to the tab control; only those in TabPages have a tab.</summary>
    public class TabControl : UserControl
    {
        private readonly FlowLayoutPanel _strip = new FlowLayoutPanel();
        private readonly TabPageCollection _tabPages;
        private int _selectedIndex = -1;

        public TabControl()
        {
            _tabPages = new TabPageCollection(this);
            _strip.Dock = DockStyle.Top;
            _strip.Height = 36;
            _strip.WrapContents = false;
            Controls.Add(_strip);
        }

        public event EventHandler SelectedIndexChanged;

        public TabPageCollection TabPages { get { return _tabPages; } }

        public ImageList ImageList { get; set; }

        public Color SelectionColor { get; set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                bool changed = value != _selectedIndex;
                _selectedIndex = value;
                UpdatePages();
                if (changed && SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, EventArgs.Empty);
                }
            }
        }

        public void AddTabPage(TabPage page)
        {
            _tabPages.Add(page);
        }

        public void RemoveTabPage(int index)
        {
            _tabPages.RemoveAt(index);
        }

        internal void UpdatePages()
        {
            while (_strip.Controls.Count > _tabPages.Count)
            {
                _strip.Controls[_strip.Controls.Count - 1].Dispose();
            }
            while (_strip.Controls.Count < _tabPages.Count)
            {
                int index = _strip.Controls.Count;
                Button tab = new Button();
                tab.AutoSize = true;
                tab.FlatStyle = FlatStyle.Flat;
                tab.Font = TpsFont.Font8b;
                tab.Click += delegate { SelectedIndex = index; };
                _strip.Controls.Add(tab);
            }
            for (int i = 0; i < _tabPages.Count; i++)
            {
                _strip.Controls[i].Text = _tabPages[i].Text;
                _strip.Controls[i].BackColor = i == _selectedIndex ? SelectionColor : SystemColors.Control;
            }
            TabPage selected = _tabPages[_selectedIndex];
            foreach (Control control in Controls)
            {
                if (control is TabPage)
                {
                    control.Bounds = new Rectangle(0, _strip.Height, Width, Height - _strip.Height);
                    control.Visible = control == selected;
                }
            }
        }
    }

    public class TabPageCollection : IEnumerable
    {
        private readonly TabControl _owner;
        private readonly List<TabPage> _pages = new List<TabPage>();

        internal TabPageCollection(TabControl owner)
        {
            _owner = owner;
        }

        public int Count { get { return _pages.Count; } }

        /// <summary>The page at index, or null when there is none.</summary>
        public TabPage this[int index]
        {
            get { return index >= 0 && index < _pages.Count ? _pages[index] : null; }
        }

        public void Add(TabPage page)
        {
            if (_pages.Contains(page))
            {
                return;
            }
            _pages.Add(page);
            if (page.Parent != _owner)
            {
                _owner.Controls.Add(page);
            }
            _owner.UpdatePages();
        }

        public void RemoveAt(int index)
        {
            _pages.RemoveAt(index);
            _owner.UpdatePages();
        }

        public bool Contains(TabPage page)
        {
            return _pages.Contains(page);
        }

        public int IndexOf(TabPage page)
        {
            return _pages.IndexOf(page);
        }

        public IEnumerator GetEnumerator()
        {
            return _pages.GetEnumerator();
        }
    }

    public class ListViewSubItem : System.Windows.Forms.ListViewItem.ListViewSubItem
    {
    }

    public class ListViewItem : System.Windows.Forms.ListViewItem
    {
        public ListViewItem(string text) : base(text)
        {
        }
    }

    public class ColumnHeader : System.Windows.Forms.ColumnHeader
    {
        public IComparer HeaderSorter { get; set; }
    }

    /// <summary>The list view's items, typed as the pendant's items.</summary>
    public class ListViewItemCollection : IEnumerable
    {
        private readonly System.Windows.Forms.ListView.ListViewItemCollection _items;

        internal ListViewItemCollection(System.Windows.Forms.ListView.ListViewItemCollection items)
        {
            _items = items;
        }

        public int Count { get { return _items.Count; } }

        public ListViewItem this[int index] { get { return (ListViewItem)_items[index]; } }

        public void Add(ListViewItem item)
        {
            _items.Add(item);
        }

        public void Insert(int index, ListViewItem item)
        {
            _items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>The pendant's list view: a tap on a row selects it and activates it.</summary>
    public class ListView : System.Windows.Forms.ListView
    {
        private readonly Forms.ListViewItemCollection _items;

        public ListView()
        {
            _items = new Forms.ListViewItemCollection(base.Items);
            FullRowSelect = true;
            MultiSelect = false;
            HideSelection = false;
            Activation = ItemActivation.OneClick;
        }

        public new Forms.ListViewItemCollection Items { get { return _items; } }

        public int SelectedIndex
        {
            get { return SelectedIndices.Count > 0 ? SelectedIndices[0] : -1; }
        }

        public ListViewItem SelectedItem
        {
            get { return SelectedIndex >= 0 ? _items[SelectedIndex] : null; }
        }

        public bool ShowSelection
        {
            get { return !HideSelection; }
            set { HideSelection = !value; }
        }

        public bool SelectionEnabledOverScrollbuttons { get; set; }

        public int ListViewItemFont { get; set; }

        public int listviewLoactionWidth { get; set; }

        public ScrollImageSize ScrollButtonSize { get; set; }

        public int TopItemIndex { get; set; }

        public new SortOrder Sorting { get; set; }
    }

    public class TextBox : System.Windows.Forms.TextBox
    {
        public bool CaretVisible { get; set; }
        public Color SelectionColor { get; set; }
        public bool SelectionVisible { get; set; }
    }

    /// <summary>The pendant's label; Title is its text.</summary>
    public class TpsLabel : Label
    {
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public ContentAlignment TextAlignment
        {
            get { return TextAlign; }
            set { TextAlign = value; }
        }

        public bool Multiline { get; set; }
        public bool WordWrap { get; set; }
        public Color SelectionColor { get; set; }
    }

    /// <summary>The pendant's group box; Title is its text.</summary>
    public class GroupBox : System.Windows.Forms.GroupBox
    {
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public HorAlign HorizontalAlign { get; set; }
        public VerAlign VerticalAlign { get; set; }
        public LineStyle LineStyle { get; set; }
    }

    public class PictureBox : System.Windows.Forms.PictureBox
    {
        public bool AllowMultipleStates { get; set; }
        public Color SelectionColor { get; set; }
    }
}

namespace DRAVEVIO.Robotics.Tps.Controls
{
    /// <summary>The pendant's numpad: digit keys, delete, OK and Cancel edit its Target text box;
    /// OK and Cancel raise Closed with their DialogResult.</summary>
    public class TpsCtrlNumPadWrapper : UserControl
    {
        private readonly Button _point;
        private readonly Button _sign;

        public TpsCtrlNumPadWrapper()
        {
            Size = new Size(186, 250);
            Location = new Point(640 - 186 - 4, 0);
            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", "-", "." };
            for (int i = 0; i < keys.Length; i++)
            {
                Button key = AddKey(keys[i], i % 3, i / 3, OnKeyClick);
                if (keys[i] == "-")
                {
                    _sign = key;
                }
                else if (keys[i] == ".")
                {
                    _point = key;
                }
            }
            AddKey("Del", 0, 4, delegate { Delete(); });
            AddKey("OK", 1, 4, delegate { Close(DialogResult.OK); });
            AddKey("Cancel", 2, 4, delegate { Close(DialogResult.Cancel); });
        }

        public event EventHandler Closed;

        public System.Windows.Forms.TextBox Target { get; set; }

        public DialogResult DialogResult { get; private set; }

        public bool EnablePoint
        {
            get { return _point.Enabled; }
            set { _point.Enabled = value; }
        }

        public bool EnableSign
        {
            get { return _sign.Enabled; }
            set { _sign.Enabled = value; }
        }

        private Button AddKey(string text, int column, int row, EventHandler click)
        {
            Button key = new Button();
            key.Text = text;
            key.Bounds = new Rectangle(column * 62, row * 50, 60, 48);
            key.Click += click;
            Controls.Add(key);
            return key;
        }

        private void OnKeyClick(object sender, EventArgs e)
        {
            Target.SelectedText = ((Button)sender).Text;
        }

        private void Delete()
        {
            if (Target.SelectionLength > 0)
            {
                Target.SelectedText = string.Empty;
            }
            else if (Target.Text.Length > 0)
            {
                Target.Text = Target.Text.Substring(0, Target.Text.Length - 1);
            }
        }

        private void Close(DialogResult result)
        {
            DialogResult = result;
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
    }
}
