/*
 * Shows any object in a window by reflection: a tree of facts and members of its runtime type, an
 * outline of child controls when it is a Control, a property grid and a text pane for the selected
 * node, and a tree of that node's custom attributes. Setting AnObject runs InspectIt, which fills
 * both trees. Selecting a node runs UpdateViewerBySelectedNodeFrom, which reads field and property
 * values from the node's grandparent tag. Find matches a regular expression against node text in
 * both trees and binds the hits to a navigator that switches tab and selects each hit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Peltaro.Windows.Forms;
using System.Text.RegularExpressions;

namespace Peltaro.Cistalk.SystemWindows
{
    public class Inspector : Form, IPersistComponentSettings
    {
        /// <summary>
        /// Image keys that the constructor registers in cSmallImageList and that each
        /// TaggedTreeNode receives to pick its icon: root, plain value, enum value, member array,
        /// array element, inspected control, child control and attribute.
        /// </summary>
        private static string _rootChrom = "bullet_ball_glass_red_16";
        private static string _generalChrom = "element_16";
        private static string _enumChrom = "elements2_16";
        private static string _arrayChrom = "elements1_16";
        private static string _elementChrom = "element_view_16";
        private static string _controlChrom = "compass_16";
        private static string _childChrom = "component_16";
        private static string _attrChrom = "scroll_16";

        IContainer components;
        SplitContainer cObjectsAndProperties;
        TabControl cAspectsTabControl;
        TabPage cAspectPage1;
        TabPage cAspectPage2;
        TreeView cMemberTree;
        /// <summary>
        /// The object under inspection. FillMemberTree tags the root node with it, so it is the
        /// grandparent tag from which member values are read, and Do It requests are invoked on it.
        /// </summary>
        object myObject;
        PropertyGrid cPropertyGrid;
        TreeView cDocumentOutline;
        SplitContainer cMembersAndAttributes;
        TreeView cAttributesTree;
        ToolStripLabel bindingNavigatorCountItem;
        ToolStripButton sRefresh;
        ToolStripButton bindingNavigatorMoveFirstItem;
        ToolStripButton bindingNavigatorMovePreviousItem;
        ToolStripSeparator bindingNavigatorSeparator;
        ToolStripTextBox bindingNavigatorPositionItem;
        ToolStripButton bindingNavigatorMoveNextItem;
        ToolStripButton bindingNavigatorMoveLastItem;
        ToolStripTextBox myFindBox;
        BindingSource cBindingSourceFound;
        BindingNavigator cToolStrip;
        ToolStripLabel bindingNavigatorCountItem1;
        ToolStripSeparator ts3;
        ToolStripSeparator ts4;
        ToolStripSeparator ts5;
        ToolStripButton sFind;
        ToolStripSeparator ts1;
        ToolStripSeparator ts2;
        ImageList cSmallImageList;
        RichTextBox cInfo;
        Splitter cSplitter;

        /// <summary>
        /// Clean up any resources beind used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns the ImageList, BindingNavigator and BindingSource created with it,
            // so disposing it releases them.
            if ( disposing && ( components != null) ) components.Dispose();
            // A form disposed without being closed stops receiving Do It as well.
            if ( disposing ) CistalkSystem.DoItRequest -= new EventHandler( CistalkSystem_DoItRequest );
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both main trees share someTreeView_AfterSelect, while the attributes tree has its own
        /// handler. The member and attributes trees are Sorted, so children appear alphabetically
        /// and Find visits them in that order. The binding source starts with typeof(NodeLocation)
        /// as data source, which gives the navigator an empty list of that type until a search
        /// binds real hits.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Inspector ) );
            this.cObjectsAndProperties = new System.Windows.Forms.SplitContainer();
            this.cAspectsTabControl = new System.Windows.Forms.TabControl();
            this.cAspectPage1 = new System.Windows.Forms.TabPage();
            this.cMembersAndAttributes = new System.Windows.Forms.SplitContainer();
            this.cMemberTree = new System.Windows.Forms.TreeView();
            this.cSmallImageList = new System.Windows.Forms.ImageList( this.components );
            this.cAttributesTree = new System.Windows.Forms.TreeView();
            this.cAspectPage2 = new System.Windows.Forms.TabPage();
            this.cDocumentOutline = new System.Windows.Forms.TreeView();
            this.cPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
            this.sRefresh = new System.Windows.Forms.ToolStripButton();
            this.myFindBox = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.cToolStrip = new System.Windows.Forms.BindingNavigator( this.components );
            this.cBindingSourceFound = new System.Windows.Forms.BindingSource( this.components );
            this.bindingNavigatorCountItem1 = new System.Windows.Forms.ToolStripLabel();
            this.ts1 = new System.Windows.Forms.ToolStripSeparator();
            this.sFind = new System.Windows.Forms.ToolStripButton();
            this.ts2 = new System.Windows.Forms.ToolStripSeparator();
            this.ts3 = new System.Windows.Forms.ToolStripSeparator();
            this.ts4 = new System.Windows.Forms.ToolStripSeparator();
            this.ts5 = new System.Windows.Forms.ToolStripSeparator();
            this.cInfo = new System.Windows.Forms.RichTextBox();
            this.cSplitter = new System.Windows.Forms.Splitter();
            this.cObjectsAndProperties.Panel1.SuspendLayout();
            this.cObjectsAndProperties.Panel2.SuspendLayout();
            this.cObjectsAndProperties.SuspendLayout();
            this.cAspectsTabControl.SuspendLayout();
            this.cAspectPage1.SuspendLayout();
            this.cMembersAndAttributes.Panel1.SuspendLayout();
            this.cMembersAndAttributes.Panel2.SuspendLayout();
            this.cMembersAndAttributes.SuspendLayout();
            this.cAspectPage2.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.cToolStrip ) ).BeginInit();
            this.cToolStrip.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.cBindingSourceFound ) ).BeginInit();
            this.SuspendLayout();
            // 
            // cObjectsAndProperties
            // 
            this.cObjectsAndProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cObjectsAndProperties.Location = new System.Drawing.Point( 0, 25 );
            this.cObjectsAndProperties.Name = "cObjectsAndProperties";
            // 
            // cObjectsAndProperties.Panel1
            // 
            this.cObjectsAndProperties.Panel1.Controls.Add( this.cAspectsTabControl );
            // 
            // cObjectsAndProperties.Panel2
            // 
            this.cObjectsAndProperties.Panel2.Controls.Add( this.cPropertyGrid );
            this.cObjectsAndProperties.Size = new System.Drawing.Size( 431, 280 );
            this.cObjectsAndProperties.SplitterDistance = 180;
            this.cObjectsAndProperties.TabIndex = 2;
            this.cObjectsAndProperties.Text = "splitContainer1";
            // 
            // cAspectsTabControl
            // 
            this.cAspectsTabControl.Controls.Add( this.cAspectPage1 );
            this.cAspectsTabControl.Controls.Add( this.cAspectPage2 );
            this.cAspectsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cAspectsTabControl.Location = new System.Drawing.Point( 0, 0 );
            this.cAspectsTabControl.Multiline = true;
            this.cAspectsTabControl.Name = "cAspectsTabControl";
            this.cAspectsTabControl.SelectedIndex = 0;
            this.cAspectsTabControl.Size = new System.Drawing.Size( 180, 280 );
            this.cAspectsTabControl.TabIndex = 1;
            this.cAspectsTabControl.Selected += new System.Windows.Forms.TabControlEventHandler( this.AspectsTabControl_Selected );
            // 
            // cAspectPage1
            // 
            this.cAspectPage1.BackColor = System.Drawing.SystemColors.Control;
            this.cAspectPage1.Controls.Add( this.cMembersAndAttributes );
            this.cAspectPage1.Location = new System.Drawing.Point( 4, 22 );
            this.cAspectPage1.Margin = new System.Windows.Forms.Padding( 0 );
            this.cAspectPage1.Name = "cAspectPage1";
            this.cAspectPage1.Size = new System.Drawing.Size( 172, 254 );
            this.cAspectPage1.TabIndex = 0;
            this.cAspectPage1.Text = "1";
            // 
            // cMembersAndAttributes
            // 
            this.cMembersAndAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cMembersAndAttributes.Location = new System.Drawing.Point( 0, 0 );
            this.cMembersAndAttributes.Name = "cMembersAndAttributes";
            this.cMembersAndAttributes.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // cMembersAndAttributes.Panel1
            // 
            this.cMembersAndAttributes.Panel1.Controls.Add( this.cMemberTree );
            // 
            // cMembersAndAttributes.Panel2
            // 
            this.cMembersAndAttributes.Panel2.Controls.Add( this.cAttributesTree );
            this.cMembersAndAttributes.Size = new System.Drawing.Size( 172, 254 );
            this.cMembersAndAttributes.SplitterDistance = 120;
            this.cMembersAndAttributes.TabIndex = 1;
            this.cMembersAndAttributes.Text = "splitContainer1";
            // 
            // cMemberTree
            // 
            this.cMemberTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cMemberTree.Font = new System.Drawing.Font( "Tahoma", 8.25F );
            this.cMemberTree.HideSelection = false;
            this.cMemberTree.ImageIndex = 0;
            this.cMemberTree.ImageList = this.cSmallImageList;
            this.cMemberTree.LabelEdit = true;
            this.cMemberTree.Location = new System.Drawing.Point( 0, 0 );
            this.cMemberTree.Name = "cMemberTree";
            this.cMemberTree.SelectedImageIndex = 0;
            this.cMemberTree.ShowNodeToolTips = true;
            this.cMemberTree.ShowRootLines = false;
            this.cMemberTree.Size = new System.Drawing.Size( 172, 120 );
            this.cMemberTree.Sorted = true;
            this.cMemberTree.TabIndex = 3;
            this.cMemberTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.someTreeView_AfterSelect );
            // 
            // cSmallImageList
            // 
            this.cSmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.cSmallImageList.ImageSize = new System.Drawing.Size( 16, 16 );
            this.cSmallImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cAttributesTree
            // 
            this.cAttributesTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cAttributesTree.Font = new System.Drawing.Font( "Tahoma", 8.25F );
            this.cAttributesTree.ForeColor = System.Drawing.SystemColors.Desktop;
            this.cAttributesTree.ImageIndex = 0;
            this.cAttributesTree.ImageList = this.cSmallImageList;
            this.cAttributesTree.Location = new System.Drawing.Point( 0, 0 );
            this.cAttributesTree.Name = "cAttributesTree";
            this.cAttributesTree.SelectedImageIndex = 0;
            this.cAttributesTree.ShowNodeToolTips = true;
            this.cAttributesTree.ShowRootLines = false;
            this.cAttributesTree.Size = new System.Drawing.Size( 172, 130 );
            this.cAttributesTree.Sorted = true;
            this.cAttributesTree.TabIndex = 0;
            this.cAttributesTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.myAttributesTree_AfterSelect );
            // 
            // cAspectPage2
            // 
            this.cAspectPage2.Controls.Add( this.cDocumentOutline );
            this.cAspectPage2.Location = new System.Drawing.Point( 4, 22 );
            this.cAspectPage2.Name = "cAspectPage2";
            this.cAspectPage2.Padding = new System.Windows.Forms.Padding( 3 );
            this.cAspectPage2.Size = new System.Drawing.Size( 172, 254 );
            this.cAspectPage2.TabIndex = 1;
            this.cAspectPage2.Text = "2";
            // 
            // cDocumentOutline
            // 
            this.cDocumentOutline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cDocumentOutline.Font = new System.Drawing.Font( "Tahoma", 8.25F );
            this.cDocumentOutline.ForeColor = System.Drawing.Color.SeaGreen;
            this.cDocumentOutline.HideSelection = false;
            this.cDocumentOutline.ImageIndex = 0;
            this.cDocumentOutline.ImageList = this.cSmallImageList;
            this.cDocumentOutline.Location = new System.Drawing.Point( 3, 3 );
            this.cDocumentOutline.Name = "cDocumentOutline";
            this.cDocumentOutline.SelectedImageIndex = 0;
            this.cDocumentOutline.Size = new System.Drawing.Size( 166, 248 );
            this.cDocumentOutline.TabIndex = 0;
            this.cDocumentOutline.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.someTreeView_AfterSelect );
            // 
            // cPropertyGrid
            // 
            this.cPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cPropertyGrid.Font = new System.Drawing.Font( "Tahoma", 8.25F );
            this.cPropertyGrid.Location = new System.Drawing.Point( 0, 0 );
            this.cPropertyGrid.Name = "cPropertyGrid";
            this.cPropertyGrid.Size = new System.Drawing.Size( 247, 280 );
            this.cPropertyGrid.TabIndex = 0;
            this.cPropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler( this.myPropertyGrid_PropertyValueChanged );
            // 
            // bindingNavigatorCountItem
            // 
            this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
            this.bindingNavigatorCountItem.Size = new System.Drawing.Size( 23, 23 );
            this.bindingNavigatorCountItem.Text = "of {0}";
            this.bindingNavigatorCountItem.ToolTipText = "Total number of items";
            // 
            // sRefresh
            // 
            this.sRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sRefresh.Image = ((System.Drawing.Image)( resources.GetObject( "sRefresh.Image" ) ));
            this.sRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sRefresh.Name = "sRefresh";
            this.sRefresh.Size = new System.Drawing.Size( 23, 22 );
            this.sRefresh.Text = "Refresh Content";
            this.sRefresh.Click += new System.EventHandler( this.sRefresh_Click );
            // 
            // myFindBox
            // 
            this.myFindBox.AcceptsReturn = true;
            this.myFindBox.Font = new System.Drawing.Font( "Tahoma", 8F );
            this.myFindBox.Name = "myFindBox";
            this.myFindBox.Size = new System.Drawing.Size( 150, 25 );
            this.myFindBox.ToolTipText = "Text to find in object tree and control tree";
            this.myFindBox.Click += new System.EventHandler( this.myFindBox_Click );
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Image = ((System.Drawing.Image)( resources.GetObject( "bindingNavigatorMoveFirstItem.Image" ) ));
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.Size = new System.Drawing.Size( 23, 22 );
            this.bindingNavigatorMoveFirstItem.Text = "Move first";
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMovePreviousItem.Image = ((System.Drawing.Image)( resources.GetObject( "bindingNavigatorMovePreviousItem.Image" ) ));
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.Size = new System.Drawing.Size( 23, 22 );
            this.bindingNavigatorMovePreviousItem.Text = "Move previous";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size( 6, 6 );
            // 
            // bindingNavigatorPositionItem
            // 
            this.bindingNavigatorPositionItem.Font = new System.Drawing.Font( "Tahoma", 8F );
            this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
            this.bindingNavigatorPositionItem.Size = new System.Drawing.Size( 50, 25 );
            this.bindingNavigatorPositionItem.Text = "0";
            this.bindingNavigatorPositionItem.ToolTipText = "Current position";
            this.bindingNavigatorPositionItem.KeyDown += new System.Windows.Forms.KeyEventHandler( this.bindingNavigatorPositionItem_KeyDown );
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveNextItem.Image = ((System.Drawing.Image)( resources.GetObject( "bindingNavigatorMoveNextItem.Image" ) ));
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.Size = new System.Drawing.Size( 23, 22 );
            this.bindingNavigatorMoveNextItem.Text = "Move next";
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Image = ((System.Drawing.Image)( resources.GetObject( "bindingNavigatorMoveLastItem.Image" ) ));
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.Size = new System.Drawing.Size( 23, 22 );
            this.bindingNavigatorMoveLastItem.Text = "Move last";
            // 
            // cToolStrip
            // 
            this.cToolStrip.AddNewItem = null;
            this.cToolStrip.BindingSource = this.cBindingSourceFound;
            this.cToolStrip.CountItem = this.bindingNavigatorCountItem1;
            this.cToolStrip.DeleteItem = null;
            this.cToolStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.sRefresh,
            this.ts1,
            this.myFindBox,
            this.sFind,
            this.ts2,
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.ts3,
            this.bindingNavigatorPositionItem,
            this.bindingNavigatorCountItem1,
            this.ts4,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.ts5} );
            this.cToolStrip.Location = new System.Drawing.Point( 0, 0 );
            this.cToolStrip.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.cToolStrip.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.cToolStrip.MoveNextItem = this.bindingNavigatorMoveNextItem;
            this.cToolStrip.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
            this.cToolStrip.Name = "cToolStrip";
            this.cToolStrip.PositionItem = this.bindingNavigatorPositionItem;
            this.cToolStrip.Size = new System.Drawing.Size( 431, 25 );
            this.cToolStrip.TabIndex = 6;
            this.cToolStrip.Text = "bindingNavigator1";
            // 
            // cBindingSourceFound
            // 
            this.cBindingSourceFound.DataSource = typeof( NodeLocation );
            this.cBindingSourceFound.CurrentChanged += new System.EventHandler( this.myFoundBinding_CurrentChanged );
            // 
            // bindingNavigatorCountItem1
            // 
            this.bindingNavigatorCountItem1.Name = "bindingNavigatorCountItem1";
            this.bindingNavigatorCountItem1.Size = new System.Drawing.Size( 36, 22 );
            this.bindingNavigatorCountItem1.Text = "of {0}";
            this.bindingNavigatorCountItem1.ToolTipText = "Total number of items";
            // 
            // ts1
            // 
            this.ts1.Name = "ts1";
            this.ts1.Size = new System.Drawing.Size( 6, 25 );
            // 
            // sFind
            // 
            this.sFind.Name = "sFind";
            this.sFind.Size = new System.Drawing.Size( 31, 22 );
            this.sFind.Text = "Find";
            this.sFind.Click += new System.EventHandler( this.sFind_Click );
            // 
            // ts2
            // 
            this.ts2.Name = "ts2";
            this.ts2.Size = new System.Drawing.Size( 6, 25 );
            // 
            // ts3
            // 
            this.ts3.Name = "ts3";
            this.ts3.Size = new System.Drawing.Size( 6, 25 );
            // 
            // ts4
            // 
            this.ts4.Name = "ts4";
            this.ts4.Size = new System.Drawing.Size( 6, 25 );
            // 
            // ts5
            // 
            this.ts5.Name = "ts5";
            this.ts5.Size = new System.Drawing.Size( 6, 25 );
            // 
            // cInfo
            // 
            this.cInfo.BackColor = System.Drawing.Color.LightYellow;
            this.cInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cInfo.Font = new System.Drawing.Font( "Times New Roman", 9F );
            this.cInfo.HideSelection = false;
            this.cInfo.Location = new System.Drawing.Point( 0, 308 );
            this.cInfo.Name = "cInfo";
            this.cInfo.Size = new System.Drawing.Size( 431, 95 );
            this.cInfo.TabIndex = 7;
            this.cInfo.Text = "";
            // 
            // cSplitter
            // 
            this.cSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cSplitter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cSplitter.Location = new System.Drawing.Point( 0, 305 );
            this.cSplitter.Name = "cSplitter";
            this.cSplitter.Size = new System.Drawing.Size( 431, 3 );
            this.cSplitter.TabIndex = 8;
            this.cSplitter.TabStop = false;
            // 
            // Inspector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 431, 403 );
            this.Controls.Add( this.cObjectsAndProperties );
            this.Controls.Add( this.cSplitter );
            this.Controls.Add( this.cInfo );
            this.Controls.Add( this.cToolStrip );
            this.Name = "Inspector";
            this.Text = "Inspector";
            this.cObjectsAndProperties.Panel1.ResumeLayout( false );
            this.cObjectsAndProperties.Panel2.ResumeLayout( false );
            this.cObjectsAndProperties.ResumeLayout( false );
            this.cAspectsTabControl.ResumeLayout( false );
            this.cAspectPage1.ResumeLayout( false );
            this.cMembersAndAttributes.Panel1.ResumeLayout( false );
            this.cMembersAndAttributes.Panel2.ResumeLayout( false );
            this.cMembersAndAttributes.ResumeLayout( false );
            this.cAspectPage2.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.cToolStrip ) ).EndInit();
            this.cToolStrip.ResumeLayout( false );
            this.cToolStrip.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.cBindingSourceFound ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        /// <summary>
        /// Hits of the last Find in search order, member-tree hits first; cleared at the start of
        /// each search so results never pile up across searches.
        /// </summary>
        List<NodeLocation> myFoundNodes = new List<NodeLocation>();

        //==========================================================
        #region -------------------- Constructing --------------------
        //==========================================================

        public Inspector()
        {
            InitializeComponent();

            // Without an initialized system the form stays bare: no Do It subscription, no
            // registered icons and no context menus.
            if ( !CistalkSystem.Initialized ) return;

            // Paired with the removals in OnClosed and Dispose. A new delegate over the same
            // instance method compares equal, so those removals detach this one, and a second
            // removal does nothing.
            CistalkSystem.DoItRequest += new EventHandler( CistalkSystem_DoItRequest );

            // Each image is added under the same key string that nodes are built with, so a node's
            // icon resolves by key.
            cSmallImageList.Images.Add( _rootChrom, Peltaro.Properties.Resources.bullet_ball_glass_red_16 );
            cSmallImageList.Images.Add( _generalChrom, Peltaro.Properties.Resources.element_16 );
            cSmallImageList.Images.Add( _enumChrom, Peltaro.Properties.Resources.elements2_16 );
            cSmallImageList.Images.Add( _arrayChrom, Peltaro.Properties.Resources.elements1_16 );
            cSmallImageList.Images.Add( _elementChrom, Peltaro.Properties.Resources.element_view_16 );
            cSmallImageList.Images.Add( _controlChrom, Peltaro.Properties.Resources.compass_16 );
            cSmallImageList.Images.Add( _childChrom, Peltaro.Properties.Resources.component_16 );
            cSmallImageList.Images.Add( _attrChrom, Peltaro.Properties.Resources.scroll_16 );

            // Context Menus
            new TreeViewContextMenu( cMemberTree );
            new TreeViewContextMenu( cAttributesTree );
            new TreeViewContextMenu( cDocumentOutline );
        }

        /// <summary>
        /// Shows the form before assigning the object, so the Load handler restores the saved
        /// placement before the trees are filled.
        /// </summary>
        public Inspector( object anObject )
            : this()
        {
            Show();
            AnObject = anObject;
        }
        #endregion

        //==========================================================
        #region -------------------- Events --------------------
        //==========================================================
        protected override void OnLoad( EventArgs e )
        {
            // Placement is restored before base.OnLoad, so Load subscribers already see it.
            Properties.Settings.Default.InspectorWindow.Load( this );
            base.OnLoad( e );
        }

        protected override void OnClosed( EventArgs e )
        {
            // Saves placement on close and stops handling Do It, so a closed window no longer
            // invokes methods on its object.
            Properties.Settings.Default.InspectorWindow.Save( this );
            CistalkSystem.DoItRequest -= new EventHandler( CistalkSystem_DoItRequest );
            base.OnClosed( e );
        }
        #endregion

        //==========================================================
        #region -------------------- Inspection --------------------
        //==========================================================

        public object AnObject
        {
            get { return myObject; }
            // Assigning does not just store the value: InspectIt rebuilds both trees, so assigning
            // the same object again acts as a refresh.
            set { InspectIt( value ); }
        }


        public static void showDialog( object anObject )
        {
            // The object is set before ShowDialog because that call blocks until the dialog
            // closes; using then disposes the form.
            using ( Inspector myInspector = new Inspector() )
            {
                myInspector.AnObject = anObject;
                myInspector.ShowDialog();
            }
        }

        public static Inspector show( object anObject )
        {
            // Returns the modeless window to the caller. Like the constructor taking an object, it
            // shows first and fills afterwards.
            Inspector myInspector = new Inspector();
            myInspector.Show();
            myInspector.AnObject = anObject;
            return myInspector;
        }

        void CistalkSystem_DoItRequest( object sender, EventArgs e )
        {
            Log.Trace( sender );
            // Any sender that is not a MethodInfo is logged and ignored.
            if ( !( sender is MethodInfo ) )
            {
                Log.Todo( "Does not understand {0}", sender );
                return;
            }
            MethodInfo myMethod = (MethodInfo)sender;

            try
            {
                // Invoked on the current object with no arguments, so only parameterless methods
                // can succeed. A method needing parameters, or an instance method while nothing is
                // inspected, throws inside Invoke and is only logged. Every open inspector handles
                // the same request on its own object.
                myMethod.Invoke( myObject, null );
            }
            catch ( Exception ex )
            {
              Log.Exception( ex );
            }
        }

        void InspectIt( object value )
        {
            // Update paints any pending invalidated regions before the rebuild starts.
            Update();
            myObject = value;

            // A null value is stored, but the title and trees keep showing the previous object.
            if ( myObject == null ) return;
            Text = CistalkSystem.GetFriendlyName( myObject );
            FillMemberTree();
            FillDocumentTree();
        }

        void FillMemberTree()
        {
            // The root is tagged with the object itself, not its type, so element nodes two levels
            // below it have the instance as grandparent for value reads.
            TaggedTreeNode myRootNode = new TaggedTreeNode( "self", _rootChrom, myObject );
            Type myType = myObject.GetType();

            try
            {
                // Scalar facts about the runtime type, each one node tagged with the value itself,
                // so selecting it shows that value in the grid.
                myRootNode.Nodes.Add( new TaggedTreeNode( "Assembly", _generalChrom, myType.Assembly ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "AssemblyQualifiedName", _generalChrom, myType.AssemblyQualifiedName ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "BaseType", _generalChrom, myType.BaseType ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "DeclaringType", _generalChrom, myType.DeclaringType ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "FullName", _generalChrom, myType.FullName ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "Module", _generalChrom, myType.Module ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "Namespace", _generalChrom, myType.Namespace ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "ReflectedType", _generalChrom, myType.ReflectedType ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "StructLayoutAttribute", _generalChrom, myType.StructLayoutAttribute ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "TypeHandle", _generalChrom, myType.TypeHandle ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "TypeInitializer", _generalChrom, myType.TypeInitializer ) );

                myRootNode.Nodes.Add( new TaggedTreeNode( "Attributes", _enumChrom, myType.Attributes ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "MemberType", _enumChrom, myType.MemberType ) );
                myRootNode.Nodes.Add( new TaggedTreeNode( "GetElementType", _generalChrom, myType.GetElementType() ) );

                // ArrayNode adds a group only when the array is non-empty.
                ArrayNode( myRootNode, "DefaultMembers", myType.GetDefaultMembers() );
                ArrayNode( myRootNode, "Events", myType.GetEvents() );
                ArrayNode( myRootNode, "GenericArguments", myType.GetGenericArguments() );
                ArrayNode( myRootNode, "Interfaces", myType.GetInterfaces() );
                ArrayNode( myRootNode, "NestedTypes", myType.GetNestedTypes() );

                if ( myType.IsGenericParameter )
                {
                    ArrayNode( myRootNode, "GenericParameterConstraints", myType.GetGenericParameterConstraints() );
                    myRootNode.Nodes.Add( new TaggedTreeNode( "GenericParameterAttributes", _enumChrom, myType.GenericParameterAttributes ) );
                    myRootNode.Nodes.Add( new TaggedTreeNode( "GenericTypeDefinition", _generalChrom, myType.GetGenericTypeDefinition() ) ); 
                    myRootNode.Nodes.Add( new TaggedTreeNode( "DeclaringMethod", _generalChrom, myType.DeclaringMethod) );
                }

                // The returned group nodes are kept so their children can be taken out of Members
                // below. For an empty list ArrayNode returns a detached empty node, so the
                // matching loop does nothing.
                TreeNode myMembersNode = ArrayNode( myRootNode, "Members", myType.GetMembers() );
                TreeNode myCtorsNode = ArrayNode( myRootNode, "Constructors", myType.GetConstructors() );
                TreeNode myFieldsNode = ArrayNode( myRootNode, "Fields", myType.GetFields() );
                TreeNode myMethodsNode = ArrayNode( myRootNode, "Methods", myType.GetMethods() );
                TreeNode myPropertiesNode = ArrayNode( myRootNode, "Properties", myType.GetProperties() );

                // Remove sub-types from all types of members
                foreach ( TreeNode node in myCtorsNode.Nodes ) myMembersNode.Nodes.RemoveByKey( node.Text );
                // Removal goes by key, which ArrayNode sets to the member name, and each entry
                // removes one node. Three ToString overloads under Methods therefore remove all
                // three under Members. What remains under Members is what the other groups do not
                // cover, such as events and nested types.
                foreach ( TreeNode node in myFieldsNode.Nodes ) myMembersNode.Nodes.RemoveByKey( node.Text );
                foreach ( TreeNode node in myMethodsNode.Nodes ) myMembersNode.Nodes.RemoveByKey( node.Text );
                foreach ( TreeNode node in myPropertiesNode.Nodes ) myMembersNode.Nodes.RemoveByKey( node.Text );
            }
            catch ( Exception ex )
            {
                // A reflection failure only cuts the tree short: nodes added before it stay, and
                // the root is still handed on below.
                Log.Exception( ex );
            }
            TreeViewSupport.FillExpandSelect( cMemberTree, myRootNode );
        }

        void FillDocumentTree()
        {
            // Cleared first, so an object that is not a Control leaves the outline empty instead
            // of showing the previous control.
            cDocumentOutline.Nodes.Clear();

            if ( myObject is Control )
            {
                Control myControl = (Control)myObject;
                // The root holds one node for the inspected control itself, built by
                // AddChildControlNodes, under which its fields, properties and child controls
                // nest.
                TaggedTreeNode myRootNode = new TaggedTreeNode( "control", _controlChrom, myControl );
                AddChildControlNodes( myControl, myRootNode );
                TreeViewSupport.FillExpandSelect( cDocumentOutline, myRootNode );
            }
        }

        TreeNode ArrayNode( TreeNode rootNode, string name, MemberInfo[] arr )
        {
            // An empty array yields a fresh node that is never attached, so callers can still read
            // its Nodes without a null check.
            if ( arr.Length == 0 ) return new TreeNode();

            // The group is tagged with the whole array, which UpdateViewerBySelectedNodeFrom lists
            // element by element. Each child is tagged with one MemberInfo and gets its name as
            // key for RemoveByKey.
            TreeNode myNode = new TaggedTreeNode( name, _arrayChrom, arr );
            for ( int anIndex = 0; anIndex < arr.Length; anIndex++ )
            {
                MemberInfo memberInfo = arr[anIndex];
                string memberText = string.Format( memberInfo.Name );
                TaggedTreeNode subNode = new TaggedTreeNode( memberText, _elementChrom, memberInfo );
                subNode.Name = memberText;
                myNode.Nodes.Add( subNode );
            }
            rootNode.Nodes.Add( myNode );
            return myNode;
        }
        #endregion

        //==========================================================
        #region -------------------- Viewing --------------------
        //==========================================================

        void AspectsTabControl_Selected( object sender, TabControlEventArgs e )
        {
            // Both trees share one grid and info pane, so switching tabs redisplays the selection
            // of the tree that became visible.
            if ( cAspectPage1 == e.TabPage )
                UpdateViewerBySelectedNodeFrom( cMemberTree );
            else
                UpdateViewerBySelectedNodeFrom( cDocumentOutline );
        }


        void AddChildControlNodes( Control control, TaggedTreeNode rootNode )
        {
            // Labels read like "Button <okButton>": the type name, then the control's Name.
            string text = string.Format( "{0} <{1}>", control.GetType().Name, control.Name );
            TaggedTreeNode myNode = new TaggedTreeNode( text, _childChrom, control );

            Type myType = control.GetType();
            // Only fields and properties are listed per control. Their element nodes have this
            // control node as grandparent, so selecting one reads that control's value.
            ArrayNode( myNode, "Fields", myType.GetFields() );
            ArrayNode( myNode, "Properties", myType.GetProperties() );

            rootNode.Nodes.Add( myNode );

            // Recursion walks the whole control hierarchy depth-first and nests each child under
            // its parent's node.
            foreach ( Control child in control.Controls )
            {
                AddChildControlNodes( child, myNode );
            }
        }

        void someTreeView_AfterSelect( object sender, TreeViewEventArgs e )
        {
            UpdateViewerBySelectedNodeFrom( sender as TreeView );
        }

        void myAttributesTree_AfterSelect( object sender, TreeViewEventArgs e )
        {
            // Shows the attribute in the grid but leaves the info pane and the attributes list as
            // they are.
            cPropertyGrid.SelectedObject = e.Node.Tag;
        }

        void UpdateViewerBySelectedNodeFrom( TreeView treeView )
        {
            // With nothing usable selected, the grid is emptied and the info pane and attributes
            // tree keep their old content.
            if ( treeView == null || treeView.SelectedNode == null || treeView.SelectedNode.Tag == null )
            {
                cPropertyGrid.SelectedObject = null;
                return;
            }
            object anObject = treeView.SelectedNode.Tag;
            cPropertyGrid.SelectedObject = anObject;

            StringBuilder anInfoString = new StringBuilder();
            // First line: friendly type name and ToString of the selected value.
            anInfoString.AppendFormat( "{0} \"{1}\"", CistalkSystem.GetFriendlyName( anObject ), anObject );
            anInfoString.Append( Environment.NewLine );

            // Only nodes at least two levels deep get a value line. For a member node the
            // grandparent is the root tagged with the inspected object. In the outline, a node
            // under Properties has the control node as grandparent, so selecting Text under a
            // button's Properties reads that button's Text.
            if ( treeView.SelectedNode.Parent != null && treeView.SelectedNode.Parent.Parent != null )
            {
                object aParentsObject = treeView.SelectedNode.Parent.Parent.Tag;
                anInfoString.AppendFormat( "Node: {0}", treeView.SelectedNode.FullPath );
                anInfoString.Append( Environment.NewLine );

                if ( anObject is FieldInfo )
                {
                    FieldInfo fieldObj = (FieldInfo)anObject;
                    object fieldVal = fieldObj.GetValue( aParentsObject );
                    anInfoString.AppendFormat( "F: \"{0}\"", fieldVal == null ? "null" : fieldVal );
                    anInfoString.Append( Environment.NewLine );
                }

                if ( anObject is PropertyInfo )
                {
                    PropertyInfo propObj = (PropertyInfo)anObject;
                    object propVal = null;
                    try
                    {
                        // Getter failures, including indexers that need arguments, are shown as
                        // the exception message instead of a value.
                        propVal = propObj.GetValue( aParentsObject, null );
                    }
                    catch ( Exception ex )
                    {
                        propVal = ex.Message;
                    }
                    anInfoString.AppendFormat( "P: \"{0}\"", propVal == null ? "null" : propVal );
                    anInfoString.Append( Environment.NewLine );
                }
            }

            // Rebuilt on every selection, so it shows only the attributes of the current node.
            cAttributesTree.Nodes.Clear();

            if ( anObject is ICustomAttributeProvider )
            {
                ICustomAttributeProvider provider = (ICustomAttributeProvider)anObject;
                // true includes attributes inherited from base members.
                object[] attributes = provider.GetCustomAttributes( true );
                anInfoString.Append( Environment.NewLine );
                anInfoString.AppendFormat( "{0} CustomAttributes", attributes.Length );
                anInfoString.Append( Environment.NewLine );
                foreach ( Attribute attribute in attributes )
                {
                    string text = attribute.ToString();
                    anInfoString.AppendFormat( "[{0}]", text );
                    anInfoString.Append( Environment.NewLine );
                    TaggedTreeNode subNode = new TaggedTreeNode( text, _attrChrom, attribute );
                    cAttributesTree.Nodes.Add( subNode );
                }
            }

            // Group nodes are tagged with member arrays, so selecting one lists every element
            // here.
            if ( anObject is Array )
            {
                Array myArray = (Array)anObject;
                anInfoString.Append( Environment.NewLine );
                anInfoString.AppendFormat( "{0} Elements", myArray.Length );
                anInfoString.Append( Environment.NewLine );

                foreach ( object element in myArray )
                {
                    anInfoString.Append( CistalkSystem.GetFriendlyName( element ) );
                    anInfoString.Append( " \"" );
                    anInfoString.Append( element );
                    anInfoString.Append( "\"" );
                    anInfoString.Append( Environment.NewLine );
                }
            }

            // Replaces any property-change lines appended since the last selection.
            cInfo.Text = anInfoString.ToString();
        }
        #endregion

        //==========================================================
        #region -------------------- Finding --------------------
        //==========================================================

        void sRefresh_Click( object sender, EventArgs e )
        {
            // The old hits point at nodes of the trees that are rebuilt, so they are dropped.
            myFoundNodes.Clear();
            cBindingSourceFound.DataSource = null;
            InspectIt( myObject );
        }

        public List<NodeLocation> FoundNodes
        {
            get { return myFoundNodes; }
            set { myFoundNodes = value; }
        }

        void sFind_Click( object sender, EventArgs e )
        {
            myFoundNodes.Clear();
            // Unbinding first leaves the navigator empty if the pattern is invalid or finds
            // nothing.
            cBindingSourceFound.DataSource = null;

            // The find text is used as a case-insensitive regular expression, so "^get_" matches
            // every property getter in both trees. A text that is no valid pattern is reported and
            // nothing is searched.
            Regex regex;
            try
            {
                regex = new Regex( myFindBox.Text, RegexOptions.IgnoreCase );
            }
            catch ( ArgumentException ex )
            {
                Log.Exception( ex );
                return;
            }
            // The tab index passed with each tree is the page that holds it, so a hit can bring
            // its page to front. Member-tree hits are collected before outline hits.
            PerformSearch( 0, cMemberTree, regex );
            PerformSearch( 1, cDocumentOutline, regex );

            if ( myFoundNodes.Count == 0 ) return;

            // Binding makes the navigator count the hits. Focus goes to the position box, where
            // PageUp and PageDown step through them.
            cBindingSourceFound.DataSource = myFoundNodes;
            bindingNavigatorPositionItem.Focus();
        }

        void PerformSearch( int aTab, TreeView myMemberTree, Regex regex )
        {
            // Breadth-first: roots first, then each level in display order, so shallow hits come
            // earlier. Matching uses the node's current text, which label editing in the member
            // tree can change.
            Queue<TreeNode> backlog = new Queue<TreeNode>();
            foreach ( TreeNode myNode in myMemberTree.Nodes )
            {
                backlog.Enqueue( myNode );
            }

            while ( backlog.Count != 0 )
            {
                TreeNode aNode = backlog.Dequeue();
                if ( regex.IsMatch( aNode.Text ) )
                    myFoundNodes.Add( new NodeLocation( aTab, aNode ) );
                foreach ( TreeNode myNode in aNode.Nodes )
                {
                    backlog.Enqueue( myNode );
                }
            }
        }

        void myFoundBinding_CurrentChanged( object sender, EventArgs e )
        {
            // Setting the data source to null also changes Current; with no items there is nothing
            // to select.
            if ( cBindingSourceFound.Count == 0 ) return;

            NodeLocation nodeLocation = (NodeLocation)cBindingSourceFound.Current;
            // The tab is switched before selecting, so the hit's tree is visible. Selecting the
            // node then raises AfterSelect, which refreshes the grid and info pane.
            cAspectsTabControl.SelectedIndex = nodeLocation.aTabPage;
            nodeLocation.aTreeNode.TreeView.SelectedNode = nodeLocation.aTreeNode;
        }

        void bindingNavigatorPositionItem_KeyDown( object sender, KeyEventArgs e )
        {
            Log.Trace( e );
            // Only PageUp and PageDown are handled here. The binding source keeps its position
            // within the list, so stepping stops at the first and last hit.
            switch ( e.KeyCode )
            {
                case Keys.PageUp:
                    cBindingSourceFound.MovePrevious();
                    break;
                case Keys.PageDown:
                    cBindingSourceFound.MoveNext();
                    break;
            }
        }

        void myFindBox_Click( object sender, EventArgs e )
        {
            Log.Trace( e, myFindBox.Focused );
            // A mouse click only places the caret. Any other Click, which arrives with plain
            // EventArgs, runs Find as if the button were pressed.
            if ( e is MouseEventArgs ) return;
            sFind.PerformClick();
        }

        void myPropertyGrid_PropertyValueChanged( object s, PropertyValueChangedEventArgs e )
        {
            Log.Trace( e.ChangedItem.Label, e.ChangedItem.Value, e.OldValue );
            // Each grid edit is appended as Label=Value, for example "Text=OK", and stays in the
            // pane until the next selection rewrites it.
            cInfo.AppendText( string.Format( "{0}={1}\r\n", e.ChangedItem.Label, e.ChangedItem.Value ) );
        }
        #endregion

        #region IPersistComponentSettings Members

        public void LoadComponentSettings()
        {
            Log.Todo();
        }

        public void ResetComponentSettings()
        {
            Log.Todo();
        }

        public void SaveComponentSettings()
        {
          Log.Todo();
        }

        public bool SaveSettings
        {
            get
            {
              Log.Todo();
              return true;
            }
            set
            {
              Log.Todo();
            }
        }

        public string SettingsKey
        {
            get
            {
              Log.Todo();
              return "Inspector";
            }
            set
            {
              Log.Todo(value);
            }
        }

        #endregion
    }
}
