// Stand-in for the pendant SDK's dialogs (DRAVEVIO.Robotics.Tps.Windows.Forms): the master dialog with its
// command bar built from its Menu, the menus, the pendant's message box and its open-file dialog,
// all on System.Windows.Forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>A pendant dialog, frameless: MainPanel above, the Menu's items as buttons along the bottom.</summary>
    public class GTPUMasterDialog : Form
    {
        private readonly Panel _mainPanel = new Panel();
        private readonly FlowLayoutPanel _commandBar = new FlowLayoutPanel();
        private readonly MenuItem _actionItem;
        private readonly MenuItem _cancelItem;
        private MainMenu _menu;
        private bool _actionItemEnabled = true;
        private bool _cancelItemEnabled = true;

        public GTPUMasterDialog()
        {
            TpsResourceManager rm = new TpsResourceManager();
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(640, 430);
            _commandBar.Dock = DockStyle.Bottom;
            _commandBar.Height = 40;
            _mainPanel.Dock = DockStyle.Fill;
            Controls.Add(_mainPanel);
            Controls.Add(_commandBar);
            _actionItem = new MenuItem(rm.GetString("COMMON_TXT_OK"));
            _actionItem.Click += delegate(object sender, EventArgs e) { ActionItem_Click(sender, e); };
            _cancelItem = new MenuItem(rm.GetString("COMMON_TXT_CANCEL"));
            _cancelItem.Click += delegate { Close(); };
        }

        public Panel MainPanel { get { return _mainPanel; } }

        public MenuItem ActionItem { get { return _actionItem; } }

        public MenuItem CancelItem { get { return _cancelItem; } }

        /// <summary>Whether the Action item stands in the command bar.</summary>
        public bool ActionItemEnabled
        {
            get { return _actionItemEnabled; }
            set { _actionItemEnabled = value; BuildCommandBar(); }
        }

        /// <summary>Whether the Cancel/Close item stands in the command bar.</summary>
        public bool CancelItemEnabled
        {
            get { return _cancelItemEnabled; }
            set { _cancelItemEnabled = value; BuildCommandBar(); }
        }

        /// <summary>The dialog's menu; setting it puts the Action and Cancel items first.</summary>
        public new MainMenu Menu
        {
            get { return _menu; }
            set
            {
                if (_menu != null)
                {
                    _menu.Changed -= OnMenuChanged;
                }
                _menu = value;
                if (_menu != null)
                {
                    _menu.MenuItems.Insert(0, _actionItem);
                    _menu.MenuItems.Insert(1, _cancelItem);
                    _menu.Changed += OnMenuChanged;
                }
                BuildCommandBar();
            }
        }

        public new Image Icon { get; set; }

        /// <summary>Shows the dialog over its owner.</summary>
        public void ShowMe(Control owner)
        {
            Form ownerForm = owner == null ? null : owner.FindForm();
            if (ownerForm != null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = ownerForm.Location;
                Show(ownerForm);
            }
            else
            {
                Show();
            }
        }

        /// <summary>The Action item's click; closes the dialog unless overridden.</summary>
        protected virtual void ActionItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OnMenuChanged(object sender, EventArgs e)
        {
            BuildCommandBar();
        }

        private void BuildCommandBar()
        {
            if (IsDisposed)
            {
                return;
            }
            _commandBar.SuspendLayout();
            foreach (Control old in new ArrayList(_commandBar.Controls))
            {
                old.Dispose();
            }
            if (_menu != null)
            {
                foreach (MenuItem item in _menu.MenuItems)
                {
                    if ((item == _actionItem && !_actionItemEnabled) || (item == _cancelItem && !_cancelItemEnabled))
                    {
                        continue;
                    }
                    Button button = new Button();
                    button.Text = item.Text;
                    button.Enabled = item.Enabled;
                    button.Size = new Size(100, 32);
                    button.Tag = item;
                    button.Click += OnCommandButtonClick;
                    _commandBar.Controls.Add(button);
                }
            }
            _commandBar.ResumeLayout();
        }

        private void OnCommandButtonClick(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            MenuItem item = (MenuItem)button.Tag;
            if (item.MenuItems.Count == 0)
            {
                item.PerformClick();
                return;
            }
            ContextMenuStrip popup = new ContextMenuStrip();
            foreach (MenuItem subItem in item.MenuItems)
            {
                MenuItem target = subItem;
                ToolStripMenuItem entry = new ToolStripMenuItem(subItem.Text);
                entry.Checked = subItem.Checked;
                entry.Enabled = subItem.Enabled;
                entry.Click += delegate { target.PerformClick(); };
                popup.Items.Add(entry);
            }
            popup.Show(button, new Point(0, -popup.PreferredSize.Height));
        }
    }

    /// <summary>A menu with its items; raises Changed when its items or their texts or states change.</summary>
    public class Menu : Component
    {
        private readonly MenuItemCollection _items;

        public Menu()
        {
            _items = new MenuItemCollection(this);
        }

        public MenuItemCollection MenuItems { get { return _items; } }

        internal event EventHandler Changed;

        internal void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    public class MainMenu : Menu
    {
    }

    public class MenuItem : Menu
    {
        private string _text;
        private bool _enabled = true;
        private bool _checked;

        public MenuItem()
        {
        }

        public MenuItem(string text)
        {
            _text = text;
        }

        public event EventHandler Click;

        public string Text
        {
            get { return _text; }
            set { _text = value; OnChanged(); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; OnChanged(); }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; OnChanged(); }
        }

        public bool Toggle { get; set; }

        public void PerformClick()
        {
            if (_enabled && Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class MenuItemCollection : IEnumerable
    {
        private readonly Menu _owner;
        private readonly List<MenuItem> _items = new List<MenuItem>();

        internal MenuItemCollection(Menu owner)
        {
            _owner = owner;
        }

        public int Count { get { return _items.Count; } }

        public MenuItem this[int index] { get { return _items[index]; } }

        public void Add(MenuItem item)
        {
            Insert(_items.Count, item);
        }

        public void Insert(int index, MenuItem item)
        {
            _items.Insert(index, item);
            item.Changed += OnItemChanged;
            _owner.OnChanged();
        }

        public void Remove(MenuItem item)
        {
            if (item != null && _items.Remove(item))
            {
                item.Changed -= OnItemChanged;
                _owner.OnChanged();
            }
        }

        public bool Contains(MenuItem item)
        {
            return _items.Contains(item);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<MenuItem>(_items).GetEnumerator();
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            _owner.OnChanged();
        }
    }

    public class MessageBoxEventArgs : EventArgs
    {
        public MessageBoxEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }

        public DialogResult DialogResult { get; private set; }
    }

    public delegate void MessageBoxEventHandler(object sender, MessageBoxEventArgs e);

    /// <summary>The pendant's message box: shown over its owner without blocking; the pressed button's
    /// DialogResult goes to the handler.</summary>
    public class GTPUMessageBox : Form
    {
        private GTPUMessageBox(Control owner, MessageBoxEventHandler handler, string text, string caption, Image image,
            string[] buttonTexts, DialogResult[] results)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(440, 220);
            Label label = new Label();
            label.Text = text;
            label.Dock = DockStyle.Fill;
            label.Padding = new Padding(12);
            Controls.Add(label);
            if (image != null)
            {
                PictureBox picture = new PictureBox();
                picture.Image = image;
                picture.Dock = DockStyle.Left;
                picture.Width = 48;
                picture.SizeMode = PictureBoxSizeMode.CenterImage;
                Controls.Add(picture);
            }
            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Bottom;
            bar.Height = 40;
            bar.FlowDirection = FlowDirection.RightToLeft;
            Controls.Add(bar);
            for (int i = buttonTexts.Length - 1; i >= 0; i--)
            {
                DialogResult result = results[i];
                Button button = new Button();
                button.Text = buttonTexts[i];
                button.Click += delegate
                {
                    Close();
                    if (handler != null)
                    {
                        handler(this, new MessageBoxEventArgs(result));
                    }
                };
                bar.Controls.Add(button);
            }
            Form ownerForm = owner == null ? null : owner.FindForm();
            if (ownerForm != null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(ownerForm.Left + 100, ownerForm.Top + 80);
                Show(ownerForm);
            }
            else
            {
                Show();
            }
        }

        public static void Show(Control owner, MessageBoxEventHandler handler, string text, string caption,
            MessageBoxIcon icon, MessageBoxButtons buttons, params object[] args)
        {
            Show(owner, handler, text, caption, (Image)null, buttons);
        }

        public static void Show(Control owner, MessageBoxEventHandler handler, string text, string caption,
            MessageBoxIcon icon, string[] buttons)
        {
            Show(owner, handler, text, caption, (Image)null, buttons);
        }

        public static void Show(Control owner, MessageBoxEventHandler handler, string text, string caption,
            Image image, MessageBoxButtons buttons)
        {
            DialogResult[] results = StandardResults(buttons);
            string[] texts = new string[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                texts[i] = results[i].ToString();
            }
            new GTPUMessageBox(owner, handler, text, caption, image, texts, results);
        }

        /// <summary>Custom buttons answer OK, Cancel, Abort, ... in their order.</summary>
        public static void Show(Control owner, MessageBoxEventHandler handler, string text, string caption,
            Image image, string[] buttons)
        {
            DialogResult[] results = new DialogResult[buttons.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                results[i] = (DialogResult)(i + 1);
            }
            new GTPUMessageBox(owner, handler, text, caption, image, buttons, results);
        }

        private static DialogResult[] StandardResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default:
                    return new[] { DialogResult.OK };
            }
        }
    }

    /// <summary>The pendant's file dialog, on System.Windows.Forms' open-file dialog; raises Closing when done.</summary>
    public class GTPUOpenFileDialog
    {
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public string FileName { get; private set; }
        public DialogResult DialogResult { get; private set; }

        public event CancelEventHandler Closing;

        public void ShowMe(Control owner)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Filter;
                dialog.InitialDirectory = InitialDirectory;
                DialogResult = dialog.ShowDialog(owner);
                FileName = dialog.FileName;
            }
            if (Closing != null)
            {
                Closing(this, new CancelEventArgs());
            }
        }
    }
}
