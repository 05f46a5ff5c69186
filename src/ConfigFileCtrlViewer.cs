using System;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
    using Tps = DRAVEVIO.Robotics.Tps.Windows.Forms;
    /// <summary>
    /// Show the Read only configuration viewer based on the Tps.Windows.Forms.GTPUMasterDialog; also look like a
    /// Tree view; include treelist and textbox.
    /// </summary>    
    public class ConfigFileCtrlViewer : Tps.GTPUMasterDialog
    {
        #region private memeber field
        /// <summary>
        /// This is used to storage the config file path.
        /// </summary>
        private string _configFilePath;
        /// <summary>
        /// Treelist used to display the structure of attributes defined in config file
        /// </summary>
        private TpsCtrlInfoTreeList _treeList;
        /// <summary>
        /// TextBox used to display every tree node's attributes
        /// </summary>
        private Tps.TextBox _textBox;
        #endregion
        #region private static const
        internal const string ValueSpaces = "   ";
        /// <summary>
        /// Prefix for every row's text; level 0 rows carry only this prefix.
        /// </summary>
        internal const string TreeSpaces = "      ";
        /// <summary>
        /// Added once per level above the selected row, plus once more, when a child row is
        /// inserted.
        /// </summary>
        internal const string SubSpaces = "  ";
        #endregion
        /// <summary>
        /// ConfigFileControlViewer constructor
        /// </summary>
        public ConfigFileCtrlViewer(string filePath)
        {
            // The path must be stored before InitMenu, because the tree list is built from it
            // there.
            try
            {
                _configFilePath = filePath;
                InitializeComponent();
                InitMenu();
            }
            catch (GeneralException gEx)
            {
                ExceptionHelp.ReThrowException(this, "ConfigFileCtrlViewer", gEx);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "ConfigFileCtrlViewer", ex);
            }
        }
        #region Methods

        /// <summary>
        /// The two child controls are released before the base dialog. Their fields are nulled, so
        /// a second call does not dispose them again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (IsDisposed == false)
                {
                    if (disposing == true)
                    {
                        if (_treeList != null)
                        {
                            _treeList.Dispose();
                            _treeList = null;
                        }

                        if (_textBox != null)
                        {
                            _textBox.Dispose();
                            _textBox = null;
                        }
                    }
                    base.Dispose(disposing);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "Dispose", ex);
            }
        }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// This function is used to initialize the treeview.
        /// </summary>
        private void InitMenu()
        {
            //Insert "TpsCtrlInfoTreeList" into "MainPanel"
            _treeList = new TpsCtrlInfoTreeList(_configFilePath);

            // The tree list and the text box are both 318x322. The text box sits at x = 318, so
            // they fill the panel side by side.
            _treeList.View = View.List;
            _treeList.Name = "ViewInfoCtrlTreeList";
            _treeList.Size = new Size(318, 322);
            _treeList.Location = new Point(0, 0);
            // Activating a row toggles expand/collapse and shows that node's attributes in the
            // text box.
            _treeList.ItemActivate += new EventHandler(Treelist_Click);
            _treeList.ShowSelection = true;
            _treeList.SelectionEnabledOverScrollbuttons = true;
                        
            MainPanel.Controls.Add(_treeList);

            //Insert "TextBox" into "MainPanel"
            _textBox = new Tps.TextBox();
            //Multiline
            _textBox.Multiline = true;

            _textBox.Enabled = true;//to avoid gray while not selected under CE's skin;
            _textBox.WordWrap = true;
            _textBox.ScrollBars = ScrollBars.Vertical;
            _textBox.Size = new Size(318, 322);
            _textBox.Location = new Point(318, 0);
            _textBox.Font = Tps.TpsFont.Font10b;
            MainPanel.Controls.Add(_textBox);
            //Set ListDlg Menu and ButtonsTaskbar
            Menu = new Tps.MainMenu();
            // Enables the Close action; ActionItem_Click below passes it to the base dialog.
            ActionItemEnabled = true;
            Menu.MenuItems[0].Enabled = true;                          
        }
        
        /// <summary>
        /// The row's icon stands for its state. A plus row is collapsed and has children, a minus
        /// row is expanded, and a dot row has no children. A null SelectedItem throws here, and the
        /// catch handles it.
        /// </summary>
        private void Treelist_Click(object sender, EventArgs e)
        {
        	try {
	            switch(_treeList.SelectedItem.ImageIndex)
	            {
	                // The icon is switched before Expand so the next repaint already shows the
	                // expanded state. Expand itself reads SelectedItem, not the index passed in.
	                case (int)TpsCtrlInfoTreeList.ImageIndexes.plusImage://Expand
	                    _treeList.SelectedItem.ImageIndex = (int)TpsCtrlInfoTreeList.ImageIndexes.minusImage;
	                    _treeList.Expand(_treeList.SelectedIndex);
	                    ShowAttributes((TpsCtrlInfoTreeListViewItem)_treeList.SelectedItem);
	                    break;
	                // Collapse removes only the rows below this one with a deeper level, so
	                // sibling rows stay in place.
	                case (int)TpsCtrlInfoTreeList.ImageIndexes.minusImage://Shrink
	                    _treeList.SelectedItem.ImageIndex = (int)TpsCtrlInfoTreeList.ImageIndexes.plusImage;
	                    _treeList.Collapse(_treeList.SelectedIndex);
	                    ShowAttributes((TpsCtrlInfoTreeListViewItem)_treeList.SelectedItem);
	                    break;
	                // Leaf rows cannot expand; activating one only shows its attributes.
	                case (int)TpsCtrlInfoTreeList.ImageIndexes.dotImage://null
	                    ShowAttributes((TpsCtrlInfoTreeListViewItem)_treeList.SelectedItem);
	                    break;
	                default:
	                    break;
	            }  
            } catch (Exception ex) {
				ExceptionHelp.HandleException(this,"Treelist_Click",ex); 
            } finally {
                ResumeLayout();
            }           
        }

        /// <summary>
        /// Every row's Tag must be a NodeElement, or the cast throws. An element with no shown
        /// attributes leaves Attributes null.
        /// </summary>
        private void ShowAttributes(TpsCtrlInfoTreeListViewItem item)
        {
        	_textBox.Text = ((NodeElement)item.Tag).Attributes;
        }

        protected override void ActionItem_Click(object sender, EventArgs e)
        {
            // Close ViewInfoDlg when click Close menu item
            // CAUTION: the base method var must be called at last to deal with the close event.
            base.ActionItem_Click(sender, e);
        }
        #endregion
        #region private class TpsCtrlInfoTreelList

        /// <summary>
        /// This class inherited from Tps.Windows.Forms.ListView,used to display treeview "TpsCtrlInfoTreeList".
        /// It show: ControlObject--Tree nodes, Attribute--text box
        /// </summary>
        private class TpsCtrlInfoTreeList : Tps.ListView
        {
            #region types
            /// <summary>
            /// These values double as ListViewItem.ImageIndex values and are cast back in OnPaint,
            /// so their order must not change.
            /// </summary>
            internal enum ImageIndexes
            {
                plusImage,
                minusImage,
                dotImage
            }
            #endregion
            #region private  memeber fields
            private TpsResourceManager _tpsRM;
            /// <summary>
            /// The root of structure of config file.
            /// </summary>
            private NodeElement root;
            /// <summary>
            /// Picture of add
            /// </summary>
            private Image _plusIcon;
            /// <summary>
            /// Picture of minus
            /// </summary>
            private Image _minusIcon;
            /// <summary>
            /// Picture of dot
            /// </summary>
            private Image _dotIcon;
            #endregion
            #region Constructors

            /// <summary>
            ///  TpsCtrlInfoTreeList constructor
            /// </summary>
            public TpsCtrlInfoTreeList()
            {
                // Only loads the three row icons; rows are added by the path constructor.
                try
                {
                    //Suspend the layout logic for the list view.
                    SuspendLayout();
                    //Get the TpsRM
                    _tpsRM = new TpsResourceManager();
                    //Prepare the images for the List view
                    _plusIcon = _tpsRM.GetImage("tree-plus.png");
                    // Icons use magenta as the transparent colour; see OnPaint.
                    _minusIcon = _tpsRM.GetImage("tree-minus.png");
                    _dotIcon = _tpsRM.GetImage("tree-dot.png");
                }
                catch (GeneralException gEx)
                {
                    ExceptionHelp.ReThrowException(this, "TpsCtrlInfoTreeList", gEx);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "TpsCtrlInfoTreeList", ex);
                }
                finally
                {
                    //Resume the layout logic.
                    ResumeLayout();
                }
            }

            /// <summary>
            /// Runs the default constructor first, so the icons exist before any row is added.
            /// </summary>
            public TpsCtrlInfoTreeList(string path): this()
            {
            	try
            	{
            		TraverseXmlTree(path);
            	}
            	catch (GeneralException gEx)
                {
                    ExceptionHelp.ReThrowException(this, "TpsCtrlInfoTreeList", gEx);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "TpsCtrlInfoTreeList", ex);
                }
                finally
                {
                    //Resume the layout logic.
                    ResumeLayout();
                }
            }
            #endregion

            #region methods
            /// <summary>
            /// Implement pre-order tree traverse.
            /// </summary>
            /// <param name="path"> The file path.</param>
            private void TraverseXmlTree(string path)
            {
            	// Builds the NodeElement tree in document order and adds only the root as a
            	// visible row. Deeper rows are created on demand by Expand.
            	XmlTextReader reader = null;
            	try {
            		reader = new XmlTextReader(path);
	            	// Whitespace nodes are skipped, so Read only returns markup and text.
	            	reader.WhitespaceHandling = WhitespaceHandling.None;
	            	// External resources such as a DTD are not fetched.
	            	reader.XmlResolver = null;
	            	NodeElement current = null;
	            	NodeElement temp = null;
	            	NodeElement parent = null;

	            	// The XML declaration is read as a node named "xml"; it is stepped over so the
	            	// root is the next node.
	            	reader.Read();
	            	if(reader.Name.Equals("xml", StringComparison.InvariantCultureIgnoreCase))
	            		reader.Read();	            	
	            	current = new NodeElement(reader.Name, reader.Depth);
	            	AddAttributes(reader, current);
	            	// IDs are dot-separated child positions from the root, e.g. "0", then its
	            	// third child "0.2", then that child's first child "0.2.0".
	            	current.ID = "0";
	            	root = current; // root
	            	// The root always gets a plus icon, even when it has no child elements.
	            	AddTreeListItem(root.Name, (int)ImageIndexes.plusImage, "general", root);
	            			            	
					while(reader.Read())
					{
						// Only start elements make nodes; empty elements like <a/> count too. End
						// tags and text are ignored.
						if(reader.IsStartElement())
						{
							temp = new NodeElement(reader.Name, reader.Depth);
							AddAttributes(reader, temp);

							// XmlReader.Depth is 0 for the root element and grows by one per
							// nesting level.
							if(temp.Depth > current.Depth) //current's child
							{
								current.AddChild(temp);
								//Assign ID
								temp.ID = string.Format("{0}.{1}", current.ID, current.Size - 1);
							}
							else if(temp.Depth == current.Depth && current.Parent != null) //current's sibling
							{								
								// Same depth as the previous element means the same parent.
								current.Parent.AddChild(temp);
								//Assign ID
								temp.ID = string.Format("{0}.{1}", current.Parent.ID, current.Parent.Size - 1);
							}
							else //current's ancestor
							{
								// Walks up current.Depth - temp.Depth + 1 steps to reach the node
								// one level above temp. Example: current at depth 3 and temp at
								// depth 1 take three steps, ending at depth 0.
								int depth=current.Depth;
								
								for(parent = current; depth >= temp.Depth; depth --)
									parent = parent.Parent;
								
								// If the walk passes the root, temp is attached nowhere and gets
								// no ID, though it still becomes current below.
								if(parent != null)
								{
									parent.AddChild(temp);
									temp.ID = string.Format("{0}.{1}", parent.ID, parent.Size - 1);
								}
							}
							
							// The next element's depth is always compared with the last element
							// read.
							current = temp;
							
						}
					}
					
					// The finally block closes the reader again; reader is nulled here so that
					// second close is skipped on the normal path.
					reader.Close();

					// free memory
					reader = null;
					temp = null;
					current = null;
					parent = null;
            	}
            	catch (GeneralException gEx)
            	{
            		ExceptionHelp.ReThrowException(this, "TraverseXmlTree", gEx);
            	}
            	catch (Exception ex)
            	{
            		ExceptionHelp.GenerateException(this, "TraverseXmlTree", ex);
            	}
            	finally
            	{
            		if (reader != null)
            			reader.Close();
            	}
            }
            /// <summary>
            /// add interested attributes of elment, we don't display "pin"
            /// </summary>
            /// <param name="reader">current XML reader</param>
            /// <param name="element">NodeElement</param>
            private void AddAttributes(XmlReader reader, NodeElement element)
            {
            	try {
            		// Reads every attribute of the reader's current element. Each one becomes a
            		// line of the form name="value". Values are not escaped.
            		while(reader.MoveToNextAttribute())
            		{
	            		// The comparison is case-sensitive, so only an attribute named exactly
	            		// "Pin" is left out.
	            		if(reader.Name != "Pin")
	            			element.Attributes = string.Format("{0}{1}=\"{2}\"\n", element.Attributes, reader.Name, reader.Value);
            		}
            	} catch (Exception ex) {
            		ExceptionHelp.HandleException(this, "AddAttributes", ex);
            	}
            }            
            /// <summary>
            /// Dispose the instance.
            /// </summary>
            /// <param name="disposing"> Whether the disposing or not.</param>
            protected override void Dispose(bool disposing)
            {
                try
                {
                    // Disposing the root releases the whole NodeElement tree recursively.
                    if (IsDisposed == false)
                    {
                        if (disposing)
                        {
                            _tpsRM = null;
                            if (root != null)
                            {
                                root.Dispose();
                                root = null;
                            }
                        }
                        base.Dispose(disposing);
                    }
                }
                catch (GeneralException gEx)
                {
                    ExceptionHelp.ReThrowException(this, "Dispose", gEx);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "Dispose", ex);
                }
            }

            /// <summary>
            /// Expand selIndex's tree leaf.
            /// </summary>
            /// <param name="selIndex"> The index of the tree leaf that is selected.</param>
            public void Expand(int selIndex)
            {
                try
                {
                    // Works on SelectedItem; selIndex is not used.
                    TpsCtrlInfoTreeListViewItem item = (TpsCtrlInfoTreeListViewItem)this.SelectedItem;
                    int imageIndex = (int)ImageIndexes.plusImage;
                    List<NodeElement> children = null;

                    children = ((NodeElement)item.Tag).GetChildren();
                    NodeElement child;
                    // Every child is inserted directly below the selected row. Going backwards
                    // leaves them in document order: children A, B, C are inserted as C, then B,
                    // then A, giving A, B, C.
                    for (int i = children.Count-1; i >= 0; i--)
                    {
                        child = children[i];
                        // A child with its own children gets a plus icon so it can be expanded
                        // later; otherwise it gets a dot.
                        if (child.Size != 0)
                        {
                            imageIndex = (int)ImageIndexes.plusImage;
                        }
                        else
                        {
                            imageIndex = (int)ImageIndexes.dotImage;
                        }
                        InsertTreeListItem(child.Name, imageIndex, "general", child);
                    }
                    //free memory
                    child = null;

                    Invalidate();
                }
                catch (GeneralException gEx)
                {
                    ExceptionHelp.ReThrowException(this, "Expand", gEx);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "Expand", ex);
                }
            }

            /// <summary>
            /// Collapse selIndex's tree leaf.
            /// </summary>
            /// <param name="selIndex"> The index of the tree leaf that is selected.</param>
            public void Collapse(int selIndex)
            {
                try
                {
                    // Rows deeper than the selected row form one contiguous block under it. The
                    // block ends at the first row at the same or a higher level.
                    if (selIndex + 1 < Items.Count)
                    {
                        //Only the tree leaf which level is higher than selected tree leaf can be collapsed.
                        if (((TpsCtrlInfoTreeListViewItem)this.SelectedItem).Level < ((TpsCtrlInfoTreeListViewItem)this.Items[selIndex + 1]).Level)
                        {
                            // The rows further down are removed first, and then this row. The
                            // recursion is as deep as the number of rows removed.
                            Collapse(selIndex + 1);
                            this.Items.RemoveAt(selIndex + 1);
                        }
                    }

                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "Collapse", ex);
                }
            }

            /// <summary>
            /// Insert a new tree leaf,using for tree leaf is not a directory.
            /// </summary>
            /// <param name="sName"> The text of the tree leaf.</param>
            /// <param name="imageIndex"> The index of the image of the tree leaf.</param>
            /// <param name="subtext"> The text of the sub item of the tree leaf.</param>
            /// <param name="Tag"> The tag of the tree leaf.</param>
            internal void InsertTreeListItem(string sName, int imageIndex, string subtext, object Tag)
            {
                InsertTreeListItem(sName, imageIndex, subtext, Tag, 0);
            }


            /// <summary>
            /// Insert a new tree leaf,using for tree leaf is not a directory.
            /// </summary>
            /// <param name="sName"> The text of the tree leaf.</param>
            /// <param name="imageIndex"> The index of the image of the tree leaf.</param>
            /// <param name="subtext"> The text of the sub item of the tree leaf.</param>
            /// <param name="Tag"> The tag of the tree leaf.</param>
            /// <param name="subCount"> Offset of the insert position after the selected item.</param>
            internal void InsertTreeListItem(string sName, int imageIndex,string subtext, object Tag, int subCount)
            {
                try
                {
                    // The indent is TreeSpaces plus SubSpaces for each of (selected level + 1).
                    // Example: with a level 0 row selected, 6 + 2 = 8 spaces; with level 1, 6 + 4
                    // = 10.
                    StringBuilder buffer = new StringBuilder(TreeSpaces);
                    for (int i = ((TpsCtrlInfoTreeListViewItem)SelectedItem).Level; i >= 0; i--)
                    {
                        buffer.Append(SubSpaces);
                    }
                    buffer.Append(sName); // tree item name
                    // create TpsCtrlInfoTreeListViewItem
                    TpsCtrlInfoTreeListViewItem item = new TpsCtrlInfoTreeListViewItem(buffer.ToString());
                    Tps.ListViewSubItem subItem = new Tps.ListViewSubItem();
                    subItem.Text = subtext;
                    item.SubItems.Add(subItem);
                    // Needs a selected row; new rows are always one level below it.
                    item.Level = ((TpsCtrlInfoTreeListViewItem)SelectedItem).Level + 1;
                    item.ImageIndex = imageIndex;
                    item.Tag = Tag;
                    // insert item after selected item
                    Items.Insert((SelectedIndex + 1 + subCount), item);
                    //free memory
                    item = null;
                    subItem = null;
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "InsertTreeListItem", ex);
                }
            }


            private void AddTreeListItem(string sName, int imageIndex, string subtext, object Tag)
            {
                try
                {                   
                    // Appends at the end without an indent. It is only used for the root row,
                    // which is level 0.
                    TpsCtrlInfoTreeListViewItem item = new TpsCtrlInfoTreeListViewItem(TreeSpaces + sName);
                    Tps.ListViewSubItem subItem = new Tps.ListViewSubItem();
                    subItem.Text = subtext;
                    item.SubItems.Add(subItem);
                    item.Level = 0;
                    item.ImageIndex = imageIndex;
                    item.Tag = Tag;
                    // append item at the end of the list
                    Items.Add(item);
                    //free memory
                    subItem = null;
                    item = null;
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "AddTreeListItem", ex);
                }
            }


            /// <summary>
            /// On drawing the list view.
            /// </summary>
            /// <param name="pe"> The paint event argument of OnPaint.</param>
            protected override void OnPaint(PaintEventArgs pe)
            {
                try
                {
                    // paint items
                    base.OnPaint(pe);
                    // paint images according level
                    Image image = _plusIcon;
                    Rectangle imageRect = new Rectangle(0, 0, 0, 0);
                    // Magenta pixels in the icons are treated as transparent, so the row
                    // background shows through.
                    ImageAttributes parameter = new ImageAttributes();
                    parameter.SetColorKey(Color.Magenta, Color.Magenta);
                    // The icons are drawn after base.OnPaint so they sit on top of the painted
                    // rows. Only rows above TopItem are skipped.
                    foreach (TpsCtrlInfoTreeListViewItem item in Items)
                    {
                        //Just draw visible items
                        if (TopItem.Index <= item.Index)
                        {
                            //Select image
                            switch ((ImageIndexes)item.ImageIndex)
                            {
                                // An ImageIndex outside the enum keeps the image used for the
                                // previous row, and the plus icon for the first row.
                                case ImageIndexes.plusImage:
                                    image = _plusIcon;
                                    break;
                                case ImageIndexes.minusImage:
                                    image = _minusIcon;
                                    break;
                                case ImageIndexes.dotImage:
                                    image = _dotIcon;
                                    break;
                            }
                            //Indent the image according to the level of the item
                            int x = item.Level * 10 + 2;
                            //32 is the height of each item, 3 is the top offset
                            int y = (item.Index - TopItem.Index) * 32 + 3;
                            //Draw
                            imageRect.X=x;
                            // x = Level * 10 + 2 and y = (row - TopItem) * 32 + 3. A level 2 row
                            // two below TopItem draws at x = 22, y = 67.
                            imageRect.Y=y;
                            imageRect.Width=image.Width;
                            imageRect.Height=image.Height;
                            pe.Graphics.DrawImage(image, imageRect,
                                                  0, 0, image.Width, image.Height,
                                                  GraphicsUnit.Pixel, parameter);

                        }
                    }
                    parameter.Dispose();
                }
                catch(Exception ex)
                {
                    ExceptionHelp.HandleException(this,"OnPaint",ex);
                }
            }
            #endregion
        }
        ///<summary>
        /// This class is helping class, used to show the tree list.
        ///</summary>      
        private class TpsCtrlInfoTreeListViewItem : Tps.ListViewItem
        {
            #region member fields
            /// <summary>
            /// Stays -1 until Level is set; every row created here gets 0 or the parent level + 1.
            /// </summary>
            private int _level = -1;
            #endregion

            #region Constructor
            public TpsCtrlInfoTreeListViewItem(string name) : base(name)
            { }
            #endregion

            public int Level
            {
                get
                {
                    return _level;
                }
                set
                {
                    _level = value;
                }
            }
        }
        #endregion

        #region private class NodeElement
        /// <summary>
        /// This class store the config file info.
        /// It also can implement recursion (pre-order) for display.
        /// </summary>
        private class NodeElement : IDisposable
        {
            #region private memeber fields
            /// <summary>
            ///Config element's name.
            /// </summary>
            string name;
            /// <summary>
            /// Config element's index for multiple elements case
            /// </summary>
            int cindex;
            /// <summary>
            /// The identity used to specify that this element has multiple element in the element's group;
            /// if true means same element's name are more than one in this element's group;
            /// if false means this element is the only one in the element's group.
            /// </summary>
            bool multiple;
            /// <summary>
            /// Config element's attributes.
            /// </summary>
            string attributes;
            /// <summary>
            /// The children of this config element.
            /// </summary>
            List<NodeElement> children;
            /// <summary>
            /// The parent of this config element.
            /// </summary>
            NodeElement parent;
            /// <summary>
            /// The depth of this element.
            /// </summary>
            int depth;
            /// <summary>
            /// The identity of this element used to represent its path in the tree structure of configure file.
            /// </summary>
            string id;
            #endregion
            /// <summary>
            /// The constructor of NodeElement.
            /// </summary>
            /// <param name="name">Config element's name.</param>
            /// <param name="depth">Config element's depth.</param>
            public NodeElement(string name, int depth)
            {
                // cindex and multiple are filled in when the node is added to a parent, in
                // SetIndex.
                this.name = name;
                this.depth = depth;
                this.cindex = 0;
                this.multiple = false;
                children = new List<NodeElement>();
            }
            /// <summary>
            /// Names repeated among siblings get their 1-based position appended, e.g. "Axis 1" and
            /// "Axis 2"; a unique name is shown as it is.
            /// </summary>
            public string Name
            {
                get
                {
                    if (multiple)
                        return string.Format("{0} {1}", name, cindex);
                    else
                        return name;
                }
            }
            /// <summary>
            /// Set by TraverseXmlTree after the node is added to its parent; the root is "0".
            /// </summary>
            public string ID
            {
                get
                {
                    return this.id;
                }
                set
                {
                    this.id = value;
                }
            }
            /// <summary>
            /// About this config element's attributes.
            /// </summary>
            public string Attributes
            {
                get
                {
                    return this.attributes;
                }
                set
                {
                    this.attributes = value;
                }
            }
            /// <summary>
            /// About this config element's children counter.
            /// </summary>
            public int Size
            {
                // After Dispose, children is null and this throws.
                get
                {
                    return children.Count;
                }
            }
            /// <summary>
            /// About the depth of the element.
            /// </summary>
            public int Depth
            {
                get
                {
                    return this.depth;
                }
            }
            /// <summary>
            /// About the parent of the element.
            /// </summary>
            public NodeElement Parent
            {
                get
                {
                    return this.parent;
                }
            }

            /// <summary>
            /// Add a child element to the parent element.
            /// </summary>
            /// <param name="element">The child element .</param>
            public void AddChild(NodeElement element)
            {
                // SetIndex must run before Add, so the new node does not count itself.
                SetIndex(element);
                children.Add(element);
                element.parent = this;
            }
            /// <summary>
            /// Get the child element indicated by index;if index is out of scope return null.
            /// </summary>
            /// <param name="index">Index indicates the child element.</param>
            /// <returns></returns>
            public NodeElement GetChild(int index)
            {
                // Out-of-range indexes give null instead of throwing.
                if(index >= 0 && index < children.Count)
                    return children[index];
                else
                    return null;
             }
            /// <summary>
            /// Get all the children element of this element.
            /// </summary>
            /// <returns> All the children element of this element.</returns>
            public List<NodeElement> GetChildren()
            {
                // Returns the live list, so changes to it change this node.
                return children;
            }
            /// <summary>
            /// Whether this element has children or not.
            /// </summary>
            /// <returns> The identity of the number of the children of this element. </returns>
            public bool HasChildren()
            {
                if(children.Count==0)
                    return false;
                else
                    return true;
            }

            /// <summary>
            /// Preorder the tree.
            /// </summary>
            public void TraverseNode()
             {
                 // Writes the subtree to the console, parent before children, indented two spaces
                 // per depth level.
                 for (int i = 0; i < depth * 2; i++)
                 {
                     Console.Write(" ");
                 }
                 Console.WriteLine(name + "  depth: " + depth);
                         
                 for (int i = 0; i < children.Count; i++)
                 {
                     children[i].TraverseNode();
                 }
             }
            
            /// <summary>
            /// Release memory
            /// </summary>
            public void Dispose()
            {
                // Recursive. A second call does nothing, because children is null by then.
                if (children != null)
                {
                    for (int i = 0; i < children.Count; i++)
                    {
                        if (children[i] != null)
                        {
                            this.children[i].Dispose();
                            this.children[i] = null;
                        }
                    }
                    children.Clear();
                    children = null;
                    parent = null;
                }
            }            
            #region private methods
            private void  SetIndex(NodeElement element)
            {
                // count starts at 1 for the new node. Adding a third "Axis" finds two siblings, so
                // count = 3 and the new node shows as "Axis 3".
                int count = 1;
                for (int i = 0; i < children.Count; i++)
                {
                    // Raw names are compared case-sensitively. Earlier siblings with the same name
                    // are flagged as well, so the first one shows "Axis 1" instead of "Axis".
                    if (element.name == children[i].name)
                    {
                        children[i].multiple = true;
                        count++;
                    }
                }

                if (count > 1)
                    element.multiple = true;
                element.cindex = count;
            }
            #endregion
        }
        #endregion
    }
}
