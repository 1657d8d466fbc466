/*
 * Hosts a tabbed set of mind maps and turns menu, toolbar, keyboard and mouse commands into edits
 * on them. LoadedMaps holds every open map in tab order, and currentMap is the one whose root node
 * the canvas shows; each map's Index is kept equal to its position in LoadedMaps and to its tab.
 * Most edit handlers act on the canvas selection through GetLastSelected or SelectedNodes, then
 * call currentMap.SaveState to record an undo step, and UpdateCanvas to bind the canvas to the
 * current map's root node and background. Creating, opening and closing maps go through AddMap and
 * UpdateMapsList, which rebuild the tabs from the list. Inline text editing shares oldText and
 * EditedItem between EnterEditNode and the TextBox handlers, and presses on node adorners are
 * caught in the window's preview mouse handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Diagnostics;
using System.Windows.Input;

using MindMapDesigner;
using Licensing;
using MindMapDesigner.Adorners;

using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using PrintDialog = System.Windows.Controls.PrintDialog;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace MMFinal
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : System.Windows.Window
    {
        /// <summary>
        /// The map shown on the canvas. It is null before Window_Loaded and after the last map is
        /// closed, and most handlers call currentMap.SaveState without a null check, so they depend
        /// on a map being open.
        /// </summary>
        private MindMap currentMap;
        /// <summary>
        /// Every open map in tab order: LoadedMaps[i] has Index i and is named by tcTabs item i.
        /// </summary>
        private List<MindMap> LoadedMaps;
        /// <summary>
        /// The node's text when inline editing began. t_KeyDown puts it back into the TextBox when
        /// Escape is pressed.
        /// </summary>
        private string oldText;
        /// <summary>
        /// The node being edited inline. EnterEditNode sets it and t_LostFocus clears it, and
        /// t_LostFocus returns early when it is null so one edit is committed once.
        /// </summary>
        private DesignerItem EditedItem;

        /// <summary>
        /// Exceptions from InitializeComponent are caught and written to the log instead of leaving
        /// the constructor.
        /// </summary>
        public Window1()
        {
            App.Log.WriteLine("Windows1");
            try
            {
                InitializeComponent();
                LoadedMaps = new List<MindMap>();
            }
            catch (Exception ex)
            {
                App.Log.WriteError(ex);
            }
        }

        /// <summary>
        /// Adds a child titled "New Node" under the last selected node, lays out the canvas again
        /// and records the result as an undo step.
        /// </summary>
        private void NewChild_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("NewChild_Click");
            MindMapCanvas.AddItem("New Node", MindMapCanvas.GetLastSelected());
            MindMapCanvas.Arrange();
            currentMap.SaveState();
        }

        /// <summary>
        /// The selection is cleared after the removal, and the state without the removed nodes is
        /// recorded.
        /// </summary>
        private void bRemoveNode_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bRemoveNode_Click");
            MindMapCanvas.RemoveSelectedNodes();
            MindMapCanvas.DeselectAll();
            currentMap.SaveState();
        }

        /// <summary>
        /// LoadPreviousState changes the map's contents, and UpdateCanvas(false) rebinds the canvas
        /// to currentMap.RootNode so the restored tree is shown without a new layout.
        /// </summary>
        private void bUndo_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bUndo_Click");
            currentMap.LoadPreviousState();
            UpdateCanvas(false);
        }

        /// <summary>
        /// Same steps as undo, moving forward through the recorded states.
        /// </summary>
        private void bRedo_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bRedo_Click");
            currentMap.LoadNextState();            
            UpdateCanvas(false);
        }

        /// <summary>
        /// Picks the lowest unused number for "New MindMap N" by comparing lower-cased map names.
        /// With "New MindMap 1" and "New MindMap 2" open, counter 1 and 2 match, counter 3 does
        /// not, the loop leaves counter at 4, and the new map is named with 4 - 1 = 3.
        /// </summary>
        private void bNew_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNew_Click");
            int counter = 1;
            bool dupe=false;
            do
            {
                dupe = false;
                foreach (MindMap m in LoadedMaps)
                {
                    if (m.MapName.ToLower() == "new mindmap " + counter)
                    {
                        dupe = true;
                        break;
                    }
                }
                // counter is incremented even on the pass that finds no match, so the free number
                // is counter - 1.
                counter++;
            }while(dupe);
            AddMap(new MindMap("New MindMap " + (counter-1)));            
            MindMapCanvas.Arrange();   
            // These calls come after AddMap, which made the new map current, so they act on the
            // new map and its first recorded state is the empty map.
            currentMap.SaveState();
            currentMap.SaveRever();            
        }

        /// <summary>
        /// Makes m current and appends it. Index is set from Count before Add, so it equals the new
        /// position: with two maps open the new one gets Index 2. A null map is ignored.
        /// </summary>
        private void AddMap(MindMap m)
        {
            App.Log.WriteLine("AddMap");
            if (m == null)
            {
                return;
            }
            currentMap = m;
            currentMap.Index = LoadedMaps.Count;
            LoadedMaps.Add(currentMap);
            UpdateMapsList();
            UpdateCanvas(false);
            // Adorners of the whole tree are refreshed once the root is on the canvas.
            m.RootNode.UpdateAdorners(true);
        }

        /// <summary>
        /// Rebuilds every tab from LoadedMaps, so tab i always names LoadedMaps[i], then selects
        /// the current map's tab, or tab 0 when no map is current. Setting SelectedIndex can raise
        /// tcTabs_SelectionChanged, which reads currentMap back from the same index.
        /// </summary>
        private void UpdateMapsList()
        {
            App.Log.WriteLine("UpdateMapsList");
            // Clearing the items can raise tcTabs_SelectionChanged with index -1, which that
            // handler ignores.
            this.tcTabs.Items.Clear();
            int currentindex;
            if (currentMap == null)
            {
                currentindex = 0;
            }
            else
            {
                currentindex = currentMap.Index;
            }
            for (int i = 0; i < LoadedMaps.Count; i++)
            {
                TabItem t = new TabItem();
                // A missing resource or one that isn't a Style gives null through "as", and the
                // tab then has no style set.
                Style sty = Application.Current.Resources["SimpleTabItem1"] as Style;
                t.Style = sty;            
                t.Header = LoadedMaps[i].MapName;
                this.tcTabs.Items.Add(t);
            }
            tcTabs.SelectedIndex = currentindex;
        }

        /// <summary>
        /// An empty name, as from a cancelled dialog, does nothing. A path already open, compared
        /// case-insensitively, is made current instead of being loaded a second time.
        /// </summary>
        private void OpenFile(string FileName)
        {
            App.Log.WriteLine("OpenFile");
            if (FileName == "")
            {
                return;
            }
            foreach (MindMap m in LoadedMaps)
            {
                if (m.FileName.ToLower() == FileName.ToLower())
                {
                    currentMap = m;
                    UpdateMapsList();
                    UpdateCanvas(false);
                    m.RootNode.UpdateAdorners(true);
                    return;
                }
            }
            MindMap Opened;
            try
            {
                // The map name is the file name without folder or extension, so "C:\maps\Plan.mmf"
                // gives "Plan".
                Opened = new MindMap(FileName,System.IO.Path.GetFileName( System.IO.Path.GetFileNameWithoutExtension(FileName)));
            }
            catch (InvalidDataException)
            {
                // The file could not be read, and LoadFromFile has already said why.
                return;
            }
            // AddMap makes the opened map current, so the calls below act on it.
            AddMap(Opened);
            currentMap.SaveState();
            // Recording the first state clears Saved, but the map is as it was read.
            currentMap.Saved = true;
        }

        /// <summary>
        /// The dialog result is not checked; after a cancel FileName stays empty and OpenFile
        /// returns at once.
        /// </summary>
        private void bOpen_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bOpen_Click");
            OpenFileDialog Dlg = new OpenFileDialog();
            Dlg.Filter = "MindMap files (*.mmf)|*.mmf";
            Dlg.ShowDialog();
            this.OpenFile(Dlg.FileName);
        }

        /// <summary>
        /// Revert changes the current map's contents, and UpdateCanvas rebinds the canvas so they
        /// are shown.
        /// </summary>
        private void bRevert_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bRevert_Click");
            currentMap.Revert();
            UpdateCanvas(false);
        }

        /// <summary>
        /// Binds the canvas to the current map's root and background and, when Arrange is true,
        /// lays it out again; with no current map the canvas is emptied. The invalidations then
        /// force a new layout pass and redraw.
        /// </summary>
        private void UpdateCanvas(bool Arrange)
        {
            App.Log.WriteLine("UpdateCanvas");
            if (currentMap != null)
            {
                this.MindMapCanvas.RootNode = currentMap.RootNode;
                MindMapCanvas.Background = new SolidColorBrush(currentMap.BackGround);
                
                if (Arrange)
                {
                    MindMapCanvas.Arrange();
                }
            }
            else
            {
                MindMapCanvas.RootNode = null;
            }
            this.MindMapCanvas.InvalidateArrange();
            this.MindMapCanvas.InvalidateVisual();
            if (MindMapCanvas.RootNode != null)
            {
                this.MindMapCanvas.RootNode.UpdateAdorners(true);
            }
        }

        /// <summary>
        /// The save question is asked only for an unsaved map; answering No closes it without
        /// saving.
        /// </summary>
        private void bClose_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bClose_Click");
            if (currentMap == null)
            {
                return;
            }
            if ((!currentMap.Saved) && (MessageBox.Show("Save changes to current map before closing ?","Closing",MessageBoxButton.YesNo,MessageBoxImage.Question) == MessageBoxResult.Yes))
            {
                // Sender and arguments are null here; bSave_Click passes them on to Save As and
                // neither reads them.
                bSave_Click(null, null);
                // A cancelled or failed save leaves the map unsaved, and it stays open.
                if (!currentMap.Saved)
                {
                    return;
                }
            }
            LoadedMaps.Remove(currentMap);
            // Indexes are renumbered so Index still matches position: closing index 0 of three
            // maps leaves the others with 0 and 1.
            for (int i = 0; i < LoadedMaps.Count; i++)
            {
                LoadedMaps[i].Index = i;
            }
            if (LoadedMaps.Count > 0)
            {
                // The last map in the list becomes current, whichever map was closed.
                currentMap = LoadedMaps[LoadedMaps.Count - 1];
            }
            else
            {
                currentMap = null;
            }
            // The canvas is updated before the tabs, so tcTabs_SelectionChanged raised by
            // UpdateMapsList finds currentMap already set.
            UpdateCanvas(false);
            UpdateMapsList();
        }

        /// <summary>
        /// A map that has a file is written back to it; a map with an empty FileName, such as a new
        /// one, goes through Save As.
        /// </summary>
        private void bSave_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bSave_Click");
            if (currentMap.FileName != "")
            {
                currentMap.SaveToFile(currentMap.FileName);
                return;
            }
            bSaveAs_Click(sender, e);
        }

        /// <summary>
        /// FilterIndex is 1-based: 1 is a plain .mmf written after the switch, 2 saves the live map
        /// with its resources through ProgressDlg, and 3 builds a zip archive. A cancelled dialog
        /// leaves FileName empty and nothing is saved.
        /// </summary>
        private void bSaveAs_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bSaveAs_Click");
            SaveFileDialog Dlg = new SaveFileDialog();
                Dlg.Filter = "MindMap files (*.mmf)|*.mmf|MindMap files with ressources (*.mmf)|*.mmf|MindMap Archive (*.zip)|*.zip";
                Dlg.ShowDialog();
                if (Dlg.FileName != "")
                {
                    switch (Dlg.FilterIndex)
                    {
                        case 2:
                            ProgressDlg Dlg1 = new ProgressDlg();
                                Dlg1.Title = "Saving " + Dlg.FileName;
                                Dlg1.MindMap = currentMap;
                                // ProgressDlg runs the Packager operation on the map and path set
                                // here while it is shown.
                                Dlg1.Operation = Packager.SaveMindMapWithRessources;
                                Dlg1.DestPath = Dlg.FileName;
                            Dlg1.ShowDialog();
                            // After a save with resources, the map takes the chosen file's name,
                            // as after a plain save, if the save took.
                            if (currentMap.FileName == Dlg.FileName)
                                currentMap.MapName = System.IO.Path.GetFileName(System.IO.Path.GetFileNameWithoutExtension(Dlg.FileName));                            
                            UpdateMapsList();
                            return;                            
                        case 3:
                            ProgressDlg Dlg2 = new ProgressDlg();
                                Dlg2.Title = "Saving " + Dlg.FileName;
                                // The archive is made from a copy of the map, and this branch
                                // leaves the map's name and the tabs unchanged.
                                Dlg2.MindMap = MindMap.GetCopy(currentMap);
                                Dlg2.Operation = Packager.ZipMindMap;
                                Dlg2.DestPath = Dlg.FileName;
                            Dlg2.ShowDialog();
                            return;
                    }
                    // The map's name changes only when its FileName now equals the chosen path.
                    currentMap.SaveToFile(Dlg.FileName);                    
                    if (currentMap.FileName == Dlg.FileName)
                        currentMap.MapName = System.IO.Path.GetFileName(System.IO.Path.GetFileNameWithoutExtension(Dlg.FileName));                      
                    // Tabs are rebuilt so a changed MapName shows in the header.
                    UpdateMapsList();
                }
        }

        private void bQuit_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bQuit_Click");
            this.Close();
        }

        /// <summary>
        /// Moves each selected node off the canvas into a new holder DesignerItem and puts the
        /// holder on the clipboard. The nodes themselves, not copies, become the holder's children.
        /// </summary>
        private void bCut_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bCut_Click");
            DesignerItem di = new DesignerItem();
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                MindMapCanvas.RemoveItem(d);
                di.Children.Add(d);
            }
            MindMapCanvas.DeselectAll();
            MindMap.NodeToClipBoard(di);
            currentMap.SaveState();
        }

        /// <summary>
        /// Each selected node is copied with GetCopy, subtree included, so the clipboard does not
        /// share nodes with the canvas.
        /// </summary>
        private void bCopy_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bCopy_Click");
            DesignerItem di = new DesignerItem();
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                di.Children.Add(MindMap.GetCopy(d));
            }
            MindMap.NodeToClipBoard(di);
        }

        /// <summary>
        /// Like bCopy_Click, but each copy's children are cleared, so only the selected nodes
        /// themselves are copied.
        /// </summary>
        private void bCopySingle_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bCopySingle_Click");
            DesignerItem di = new DesignerItem();
            DesignerItem tmp;
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                tmp = MindMap.GetCopy(d);
                tmp.Children.Clear();
                di.Children.Add(tmp);
            }
            MindMap.NodeToClipBoard(di);
        }

        /// <summary>
        /// The clipboard holds a holder node whose children are the nodes to paste; null means
        /// nothing usable and the paste does nothing.
        /// </summary>
        private void bPaste_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bPaste_Click");
            DesignerItem di = MindMap.NodeFromClipBoard();
            if (di == null)
            {
                return;
            }
            // Each pasted node is added under the last selected node, laid out and recorded on its
            // own, so pasting three nodes records three undo steps.
            foreach (DesignerItem d in di.Children)
            {
                MindMapCanvas.AddItem(d, MindMapCanvas.GetLastSelected());
                MindMapCanvas.Arrange();
                currentMap.SaveState();
            }
        }

        /// <summary>
        /// Shows the node's note in NoteDlg and, on OK, writes it back, records a state and
        /// refreshes the canvas so the note adorner is updated. A null node does nothing.
        /// </summary>
        private void EditNote(DesignerItem n)
        {
            App.Log.WriteLine("EditNote");
            if (n == null)
            {
                return;
            }
            NoteDlg dlg = new NoteDlg();
            dlg.Owner=this;
            dlg.textBox1.Text = n.Note;
            dlg.ShowDialog();
            // DialogResult == true already implies HasValue, so OK is the only case that applies
            // the change.
            if ((dlg.DialogResult == true) && (dlg.DialogResult.HasValue))
            {
                n.Note = dlg.textBox1.Text;
                currentMap.SaveState();
                UpdateCanvas(false);
            }
        }

        /// <summary>
        /// Edits the last selected node's text in the same NoteDlg used for notes, with the same OK
        /// rule.
        /// </summary>
        private void bEditNode(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bEditNode");
            NoteDlg dlg = new NoteDlg();
            dlg.Owner=this;
            dlg.textBox1.Text = MindMapCanvas.GetLastSelected().Text;
            dlg.ShowDialog();
            if ((dlg.DialogResult == true) && (dlg.DialogResult.HasValue))
            {
                MindMapCanvas.GetLastSelected().Text = dlg.textBox1.Text;
                currentMap.SaveState();
                UpdateCanvas(false);
            }
        }

        private void bZoomIn_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bZoomIn_Click");
            this.MindMapZoomBox.ZoomIn();
        }

        private void bZoomOut_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bZoomOut_Click");
            MindMapZoomBox.ZoomOut();
        }

        /// <summary>
        /// Scales so the bounding rectangle of the map fits the viewport, using the smaller of the
        /// two viewport-to-map ratios as a percentage. Viewport 800x600 and map 1600x400 give 0.5
        /// and 1.5, so ScaleValue is 50.
        /// </summary>
        private void bFit_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bFit_Click");
            Rect rect = this.MindMapCanvas.GetRectangle();
            // Returns early when GetRectangle gives Rect.Empty, whose Size is Size.Empty.
            if (rect.Size.IsEmpty)
            {
                return;
            }
            double a = this.DesignerScrollViewer.ViewportWidth / rect.Width;
            double b = this.DesignerScrollViewer.ViewportHeight / rect.Height;
            this.MindMapZoomBox.ScaleValue = Math.Min(a, b) * 100;
            this.MindMapCanvas.BringIntoView(rect);
        }

        /// <summary>
        /// Adds "New Node" under the selected node's parent. The first SaveState runs before the
        /// root check, so a state is recorded even when the root is selected and no node is added.
        /// </summary>
        private void bNewSibling_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNewSibling_Click");
            currentMap.SaveState();
            DesignerItem di = MindMapCanvas.GetLastSelected();
            if (di.ParentNode != null)
            {
                MindMapCanvas.AddItem("New Node", di.ParentNode);
                MindMapCanvas.Arrange();
                currentMap.SaveState();
                return;
            }
            MessageBox.Show("New node as sibling is impossible for the root.", "Tortetix", MessageBoxButton.OK, MessageBoxImage.Stop);
        }
       
        /// <summary>
        /// Inserts a new node between the selected node and its parent: the selected node is taken
        /// off the canvas, a new node is added under the parent, and the selected node is added
        /// back under the new node. The root has no parent and gets a stop message instead.
        /// </summary>
        private void bNewParent_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNewParent_Click");
            DesignerItem di = MindMapCanvas.GetLastSelected();
            if (di.ParentNode != null)
            {
                MindMapCanvas.RemoveItem(di);
                DesignerItem parent = MindMapCanvas.AddItem("New Node", di.ParentNode);
                MindMapCanvas.AddItem(di, parent);
                //Arrange to show       
                MindMapCanvas.Arrange();
                currentMap.SaveState();
                return;
            }
            MessageBox.Show("New node as sibling is impossible for the root.", "Tortetix", MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        /// <summary>
        /// Edits the last selected node's note. Unlike EditNote, the canvas is not refreshed after
        /// the change.
        /// </summary>
        private void bNote_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNote_Click");
            NoteDlg dlg = new NoteDlg();
            dlg.Owner = this;
            dlg.textBox1.Text = MindMapCanvas.GetLastSelected().Note;
            dlg.ShowDialog();
            if ((dlg.DialogResult == true) && (dlg.DialogResult.HasValue))
            {
                MindMapCanvas.GetLastSelected().Note = dlg.textBox1.Text;
                currentMap.SaveState();
            }
        }

        /// <summary>
        /// Sets the last selected node's picture path and switches it to image content. A cancelled
        /// dialog leaves FileName empty and nothing changes.
        /// </summary>
        private void bImage_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bImage_Click");
            OpenFileDialog Dlg = new OpenFileDialog();
            Dlg.Filter = "Image Files (*.bmp;*.jpeg;*.jpg;*.png)|*.bmp;*.jpeg;*.jpg;*.png|All Files (*.*)|*.*";
            Dlg.ShowDialog();
            if (Dlg.FileName != "")
            {
                this.MindMapCanvas.GetLastSelected().Picture = Dlg.FileName;
                this.MindMapCanvas.GetLastSelected().ContentType = ContentType.Image;
                currentMap.SaveState();
            }
        }

        /// <summary>
        /// Same OK rule as EditNote; a null node does nothing, and only the link text is written
        /// back.
        /// </summary>
        private void EditLink(DesignerItem n)
        {
            App.Log.WriteLine("EditLink");
            if (n == null)
            {
                return;
            }
            LinkDlg dlg = new LinkDlg();
            dlg.Owner = this;
            dlg.textBox1.Text = n.Link;
            dlg.ShowDialog();
            if ((dlg.DialogResult == true) && (dlg.DialogResult.HasValue))
            {
                n.Link = dlg.textBox1.Text;
                currentMap.SaveState();
            }
        }

        private void bLink_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bLink_Click");
            EditLink(this.MindMapCanvas.GetLastSelected());
        }

        /// <summary>
        /// Refuses the whole join if any selected node has children, before anything is changed.
        /// </summary>
        private void bJoin_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bJoin_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                //Can't join if children
                if (d.Children.Count != 0)
                {
                    MessageBox.Show("Can't Join Nodes with children", "Tortetix", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
            }
            // Each pass appends the text of SelectedNodes[i] to the node returned by
            // GetLastSelected, with no separator, then removes node i from the canvas.
            for (int i = 0; i < (MindMapCanvas.SelectedNodes.Count - 1); i++)
            {
                MindMapCanvas.GetLastSelected().Text += MindMapCanvas.SelectedNodes[i].Text;
                this.MindMapCanvas.RemoveItem(MindMapCanvas.SelectedNodes[i]);
            }
            // Only the merged node stays selected, and UpdateCanvas(true) lays the canvas out
            // again.
            DesignerItem lastselected = MindMapCanvas.GetLastSelected();
            MindMapCanvas.DeselectAll();
            MindMapCanvas.SelectNode(lastselected);
            currentMap.SaveState();
            this.UpdateCanvas(true);
        }

        /// <summary>
        /// DateTime.MinValue means no reminder, and the dialog then starts at the current time. On
        /// OK, dlg.Reminder decides whether the date becomes the node's reminder or is appended to
        /// its text after a space.
        /// </summary>
        private void EditCalendar(DesignerItem n)
        {
            App.Log.WriteLine("EditCalendar");
            CalendarDlg dlg = new CalendarDlg();
            if (n.Reminder == DateTime.MinValue)
            {
                dlg.Date = DateTime.Now;
            }
            else
            {
                dlg.Date = n.Reminder;
            }
            if ((bool)dlg.ShowDialog())
            {
                if (dlg.Reminder)
                {
                    n.Reminder = dlg.Date;
                }
                else
                {
                    n.Text += " " + dlg.Date.ToString();
                    UpdateCanvas(false);
                }
                currentMap.SaveState();
            }
        }

        private void bCalendar_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bCalendar_Click");
            EditCalendar(MindMapCanvas.GetLastSelected());
        }

        /// <summary>
        /// Indexes outside LoadedMaps, such as -1 while the tabs are cleared, are ignored.
        /// </summary>
        private void tcTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            App.Log.WriteLine("tcTabs_SelectionChanged");
            if ((tcTabs.SelectedIndex >= 0) &&
                (tcTabs.SelectedIndex < LoadedMaps.Count))
            {
                currentMap = LoadedMaps[tcTabs.SelectedIndex];
                UpdateCanvas(false);
            }
        }

        /// <summary>
        /// Same as bImage_Click for a video path and video content.
        /// </summary>
        private void bVideo_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bVideo_Click");
            OpenFileDialog Dlg = new OpenFileDialog();
            Dlg.Filter = "Image Files (*.wmv;*.mpeg;*.avi)|*.wmv;*.mpeg;*.avi|All Files (*.*)|*.*";
            Dlg.ShowDialog();
            if (Dlg.FileName != "")
            {
                this.MindMapCanvas.GetLastSelected().Video = Dlg.FileName;
                this.MindMapCanvas.GetLastSelected().ContentType = ContentType.Video;
                currentMap.SaveState();
            }
        }

        /// <summary>
        /// Each selected node flips on its own, so one collapsed and one expanded node swap states.
        /// No undo state is recorded.
        /// </summary>
        private void bToggle_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bToggle_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                d.Collapsed = !d.Collapsed;
            }
            UpdateCanvas(false);
        }

        /// <summary>
        /// F2 edits inline, Space toggles folding, Delete removes, Ctrl+X, Ctrl+C and Ctrl+V cut,
        /// copy and paste, and Enter adds a child or, with Shift, a sibling. Handlers get null
        /// arguments and don't read them.
        /// </summary>
        private void MindMapCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            App.Log.WriteLine("MindMapCanvas_KeyDown");
            switch(e.Key)
            {
                case Key.F2:                    
                    EnterEditNode();
                    break;
                case Key.Space:
                    bToggle_Click(null, null);
                    break;
                case Key.Delete:
                    bRemoveNode_Click(null, null);
                    break;
                case Key.X:
                    // The mask test only checks for Control, so other held modifiers don't block
                    // the shortcut.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        bCut_Click(null,null);
                    }
                    break;
                case Key.C:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        bCopy_Click(null,null);
                    }
                    break;
                case Key.V:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        bPaste_Click(null,null);
                    }
                    break;
                case Key.Enter:
                    //sibling
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        bNewSibling_Click(null, null);
                    }
                    else
                    {
                        NewChild_Click(null, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Overlays a TextBox on the last selected node at the same position and size, with its
        /// font and colours, and selects all its text. The edit is committed in t_LostFocus when
        /// focus leaves or Enter is pressed; Escape first restores oldText.
        /// </summary>
        private void EnterEditNode()
        {
            App.Log.WriteLine("EnterEditNode");
            DesignerItem n = MindMapCanvas.GetLastSelected();

            oldText = n.Text;
            // The node is switched to text content so the overlay edits the text it shows.
            n.ContentType = ContentType.Text;
            n.InvalidateVisual();
            TextBox t = new TextBox();
            t.Text = n.Text;
            t.FontFamily = n.FontFamily;
            t.FontSize = n.FontSize;
            t.FontStretch = n.FontStretch;
            t.FontStyle = n.FontStyle;
            t.FontWeight = n.FontWeight;
            t.Background = n.Background;
            t.Foreground = n.Foreground;
            Canvas.SetLeft(t, Canvas.GetLeft(n));
            Canvas.SetTop(t, Canvas.GetTop(n));
            t.Width = n.ActualWidth;
            t.Height = n.ActualHeight;
            t.TextAlignment = TextAlignment.Center;
            t.KeyDown += new KeyEventHandler(t_KeyDown);
            t.LostFocus += new RoutedEventHandler(t_LostFocus);
            
            MindMapCanvas.Children.Add(t);
            t.SelectAll();
            t.Focus();
            // EditedItem is set last; t_LostFocus returns early while it is null.
            EditedItem = n;          
        }

        /// <summary>
        /// Writes the TextBox text into the edited node, removes the box and records a state.
        /// EditedItem is cleared first, so a LostFocus arriving after Enter or Escape has already
        /// committed the edit does nothing.
        /// </summary>
        private void t_LostFocus(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("t_LostFocus");
            if (EditedItem == null)
            {
                return;
            }
            TextBox t = sender as TextBox;
            EditedItem.Text = t.Text;
            EditedItem.ContentType = ContentType.Text;
            EditedItem = null;            
            this.MindMapCanvas.Children.Remove(t); 
            currentMap.SaveState();
        }

        /// <summary>
        /// Escape puts oldText back before committing, so the node keeps its old text, though a
        /// state is still recorded. Handled keeps these keys from reaching MindMapCanvas_KeyDown,
        /// where Enter would add a child.
        /// </summary>
        private void t_KeyDown(object sender, KeyEventArgs e)
        {
            App.Log.WriteLine("t_KeyDown");
            switch(e.Key)
            {
                case Key.Enter:                    
                    this.t_LostFocus(sender,null);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    TextBox t = sender as TextBox;
                    t.Text = oldText;
                    this.t_LostFocus(sender,null);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void bPrint_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bPrint_Click");
            // The selection is saved and cleared so that selection marks are not printed, and it is
            // restored once printing is done.
            MindMapCanvas.SaveSelected();
            MindMapCanvas.DeselectAll();
            PrintDialog printDialog = new PrintDialog();
            // The zoom transform is removed so the canvas prints at scale 1, measured and arranged
            // at its actual size, and it is put back whether or not printing was cancelled.
            Transform t = MindMapCanvas.LayoutTransform;
            MindMapCanvas.LayoutTransform = null;

            System.Windows.Size pageSize = new System.Windows.Size(MindMapCanvas.ActualWidth, MindMapCanvas.ActualHeight);
            MindMapCanvas.Measure(pageSize);
            MindMapCanvas.Arrange(new Rect(pageSize));
            if ((bool)printDialog.ShowDialog())
            {
                printDialog.PrintVisual(MindMapCanvas, "Tortetix : " + currentMap.MapName);
            }
            MindMapCanvas.LayoutTransform = t;
            MindMapCanvas.RestoreSelected();
        }

        /// <summary>
        /// Centres the view on the root's top-left corner with a rectangle 10 smaller than the
        /// viewport: a root at (1000, 500) with an 810x610 viewport gives the rectangle (600, 200,
        /// 800, 600). The root is then selected alone.
        /// </summary>
        private void MoveToRoot_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("MoveToRoot_Click");
            DesignerItem di = MindMapCanvas.RootNode;
            double left = Canvas.GetLeft(di);
            double top = Canvas.GetTop(di);
            //Adjust to width and height
            double width = DesignerScrollViewer.ViewportWidth - 10;
            double height = DesignerScrollViewer.ViewportHeight - 10;
            MindMapCanvas.BringIntoView(new Rect(left - width / 2,
            top - height / 2,width , height));
            MindMapCanvas.DeselectAll();
            MindMapCanvas.SelectNode(MindMapCanvas.RootNode);
        }

        /// <summary>
        /// On OK with a node, the imported node is added under the last selected node. The layout
        /// and the recorded state happen even when the dialog is cancelled.
        /// </summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("Import_Click");
            ImportDlg dlg = new ImportDlg();
            bool? res = dlg.ShowDialog();
            if (((bool)res) && (dlg.Node != null))
            {
                MindMapCanvas.AddItem(dlg.Node, MindMapCanvas.GetLastSelected());
            }
            UpdateCanvas(true);
            currentMap.SaveState();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("Window_Loaded");
            // A file named at start-up is opened. Otherwise, or when it can't be read, the window
            // starts with a new empty map.
            if (App.ToOpen != "")
            {
                OpenFile(App.ToOpen);
            }
            if (currentMap == null)
                bNew_Click(null, null);            
        }

        /// <summary>
        /// Calls SetChildrenCollapsed(false, true) on each selected node. The fold handlers below
        /// differ only in these two arguments, none of them records an undo state, and each ends
        /// with a canvas refresh.
        /// </summary>
        private void UnFoldChildren_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("UnFoldChildren_Click");
            foreach (DesignerItem d in this.MindMapCanvas.SelectedNodes)
            {
                d.SetChildrenCollapsed(false, true);
            }
            UpdateCanvas(false);
        }

        private void FoldChildren_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("FoldChildren_Click");
            foreach (DesignerItem d in this.MindMapCanvas.SelectedNodes)
            {
                d.SetChildrenCollapsed(true, true);
            }
            UpdateCanvas(false);
        }

        /// <summary>
        /// The root itself is also expanded, besides its children.
        /// </summary>
        private void UnFoldAll_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("UnFoldAll_Click");
            this.currentMap.RootNode.SetChildrenCollapsed(false, true);
            this.currentMap.RootNode.Collapsed = false;
            UpdateCanvas(false);
        }

        /// <summary>
        /// The root itself is also collapsed, besides its children.
        /// </summary>
        private void FoldAll_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("FoldAll_Click");
            this.currentMap.RootNode.SetChildrenCollapsed(true, true);
            this.currentMap.RootNode.Collapsed = true;
            UpdateCanvas(false);
        }

        private void UnFoldOne_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("UnFoldOne_Click");
            foreach (DesignerItem d in this.MindMapCanvas.SelectedNodes)
            {
                d.SetChildrenCollapsed(false, false);
            }
            UpdateCanvas(false);
        }
        
        private void FoldOne_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("FoldOne_Click");
            foreach (DesignerItem d in this.MindMapCanvas.SelectedNodes)
            {
                d.SetChildrenCollapsed(true, false);
            }
            UpdateCanvas(false);            
        }

        /// <summary>
        /// Opens the attachment dialog on node n; addNew is true from bFile_Click and false from
        /// brFiles_Click and the attachment adorner. A null node does nothing.
        /// </summary>
        private void EditAttachement(DesignerItem n , bool addNew)
        {
            if (n == null)
            {
                return;
            }
            AttachementDlg dlg = new AttachementDlg();
            dlg.Item = n;
            dlg.AddNew = addNew;
            // The dialog edits the node's files directly, so a state is recorded when they changed.
            List<string> before = new List<string>(n.Files);
            dlg.ShowDialog();
            // SequenceEqual compares order as well, so a reordered list also records a state.
            if (!before.SequenceEqual(n.Files))
            {
                currentMap.SaveState();
            }
        }

        /// <summary>
        /// Runs at the window before the canvas sees the press, and compares exact adorner types.
        /// Right-click on a link adorner edits the link; left-click on attachment, note or reminder
        /// adorners opens their editor; right-click clears the note or reminder. Handled keeps the
        /// press from reaching the canvas.
        /// </summary>
        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            App.Log.WriteLine("Window_PreviewMouseDown");
            //don't sort !!!
            if ((e.OriginalSource.GetType() == typeof(LinkAdorner)) &&
                (e.RightButton == MouseButtonState.Pressed))
            {
                this.EditLink(((LinkAdorner)e.OriginalSource).designerItem);
                e.Handled = true;
            }

            if ((e.OriginalSource.GetType() == typeof(AttachementAdorner)) &&
                (e.LeftButton == MouseButtonState.Pressed))
            {
                this.EditAttachement(((AttachementAdorner)e.OriginalSource).designerItem,false);
                e.Handled = true;
            }

            if ((e.OriginalSource.GetType() == typeof(NoteAdorner)) &&
                (e.LeftButton == MouseButtonState.Pressed))
            {
                this.EditNote(((NoteAdorner)e.OriginalSource).designerItem);
                e.Handled = true;
            }
            if ((e.OriginalSource.GetType() == typeof(NoteAdorner)) &&
                 (e.RightButton == MouseButtonState.Pressed))
            {
                ((NoteAdorner)e.OriginalSource).designerItem.Note = "";
                this.currentMap.SaveState();
                e.Handled = true;
            }

            if ((e.OriginalSource.GetType() == typeof(ReminderAdorner)) &&
                (e.LeftButton == MouseButtonState.Pressed))
            {
                this.EditCalendar(((ReminderAdorner)e.OriginalSource).designerItem);
                e.Handled = true;
            }

            if ((e.OriginalSource.GetType() == typeof(ReminderAdorner)) &&
                (e.RightButton == MouseButtonState.Pressed))
            {
                ((ReminderAdorner)e.OriginalSource).designerItem.Reminder = DateTime.MinValue;
                this.currentMap.SaveState();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds a System.Drawing font from the last selected node's family, size and style so the
        /// dialog opens on its current settings, then on OK applies the chosen font to every
        /// selected node. A state is recorded even when the dialog is cancelled.
        /// </summary>
        private void bNodeFormat_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNodeFormat_Click");
            System.Windows.Forms.FontDialog Fdlg = new System.Windows.Forms.FontDialog();
            Fdlg.ShowEffects = false;
            Fdlg.ShowColor = false;
            DesignerItem NewColored = MindMapCanvas.GetLastSelected();
            System.Drawing.FontStyle FS = System.Drawing.FontStyle.Regular;
            if (NewColored.FontStyle == FontStyles.Italic)
            {
                FS = System.Drawing.FontStyle.Italic;
            }
            if (NewColored.FontWeight == FontWeights.Bold)
            {
                // Style flags combine, so an italic bold node gives Italic | Bold.
                FS = FS | System.Drawing.FontStyle.Bold;
            }
            System.Drawing.Font F = new System.Drawing.Font(NewColored.FontFamily.ToString(), (float)NewColored.FontSize, FS);
            Fdlg.Font = F;
            if (Fdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (DesignerItem drawedObject in this.MindMapCanvas.SelectedNodes)
                {
                    drawedObject.FontFamily = new System.Windows.Media.FontFamily(Fdlg.Font.FontFamily.Name);
                    drawedObject.FontSize = Fdlg.Font.Size;
                    if (Fdlg.Font.Italic == true)
                    {
                        drawedObject.FontStyle = FontStyles.Italic;
                    }
                    else
                    {
                        drawedObject.FontStyle = FontStyles.Normal;
                    }
                    if (Fdlg.Font.Bold == true)
                    {
                        drawedObject.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        drawedObject.FontWeight = FontWeights.Normal;
                    }
                }
            }
            this.currentMap.SaveState();
        }

        /// <summary>
        /// The dialog is filled from the last selected node, and on OK its border, corner,
        /// background and text settings go to every selected node.
        /// </summary>
        private void bNodeBackGround_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNodeBackGround_Click");
            NodeStyleDlg dlg = new NodeStyleDlg();
            DesignerItem di = MindMapCanvas.GetLastSelected();
            dlg.Thickness = di.BorderThickness;
            dlg.CornerRadius = di.CornerRadius;
            dlg.BorderClr = di.BorderColor;
            dlg.TextClr = di.TextColor;
            dlg.BackgroundClr = di.BackColor; 
            if ((bool)dlg.ShowDialog())
            {
                foreach (DesignerItem d in this.MindMapCanvas.SelectedNodes)
                {
                    d.BorderThickness = dlg.Thickness;
                    d.CornerRadius = dlg.CornerRadius;
                    d.BorderColor = dlg.BorderClr;
                    d.BackColor = dlg.BackgroundClr;
                    d.TextColor = dlg.TextClr;
                }
            }
            currentMap.SaveState();
        }

        /// <summary>
        /// Same pattern for edge width, style and colour; the canvas is refreshed only on OK so the
        /// edges are drawn again.
        /// </summary>
        private void bNodeEdgeStyle_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bNodeEdgeStyle_Click");
            EdgeStyleDlg dlg = new EdgeStyleDlg();
            DesignerItem di = MindMapCanvas.GetLastSelected();
            dlg.LinkHeight = di.EdgeWidth;
            dlg.EdgeStyle = di.EdgeStyle;
            dlg.Color = di.EdgeColor;           
            if ((bool)dlg.ShowDialog())
            {
                foreach (DesignerItem d in this.MindMapCanvas.SelectedNodes)
                {
                    d.EdgeWidth = dlg.LinkHeight;
                    d.EdgeStyle = dlg.EdgeStyle;
                    d.EdgeColor = dlg.Color;
                }
                UpdateCanvas(false);
            }
            currentMap.SaveState();
        }

        /// <summary>
        /// Converts the map background to a Windows Forms colour for the dialog and back, component
        /// by component including alpha. The canvas brush is set here directly because UpdateCanvas
        /// isn't called.
        /// </summary>
        private void bBackGround_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bBackGround_Click");
            ColorDialog dlg = new ColorDialog();
            dlg.Color = System.Drawing.Color.FromArgb(currentMap.BackGround.A, currentMap.BackGround.R, currentMap.BackGround.G, currentMap.BackGround.B);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Media.Color c = new System.Windows.Media.Color();
                c.A = dlg.Color.A;
                c.B = dlg.Color.B;
                c.R = dlg.Color.R;
                c.G = dlg.Color.G;
                currentMap.BackGround = c;
                this.MindMapCanvas.Background = new SolidColorBrush(c);
            }
            currentMap.SaveState();
        }

        private void bResetZoom_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bResetZoom_Click");
            // 100 is the same percentage scale that bFit_Click sets, so this is unzoomed.
            MindMapZoomBox.ScaleValue = 100;
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("Help_Click");
            // Process.Start hands the link string to the shell, which opens it with its associated
            // program.
            Process.Start(ServersList.HelpLink);
        }

        private void License_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("License_Click");
            LicenseDlg dlg = new LicenseDlg();
            dlg.ShowDialog();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("About_Click");
            AboutBox dlg = new AboutBox();
            dlg.ShowDialog();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The lower-cased extension chooses the exporter, so ".PDF" also goes to PDF. Any other
        /// extension goes to image export, whose errors are shown in a message box.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("Export_Click");
            SaveFileDialog Dlg = new SaveFileDialog();
            Dlg.Filter = "Pdf Document (*.pdf)|*.pdf|Bitmap Image (*.bmp)|*.bmp|Jpeg Image (*.jpg)|*.jpg|Png Image(*.Png)|*.Png";
            if (Dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string ext = Path.GetExtension(Dlg.FileName).ToLower();
                if (ext != ".pdf")
                {
                    try
                    {
                        ImportExport.ExportToImage(new Uri(Dlg.FileName), MindMapCanvas);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Export", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    ImportExport.ExportToPDF(new Uri(Dlg.FileName), MindMapCanvas);
                }
            }
        }
        
        /// <summary>
        /// Clears the link of every selected node and records one state.
        /// </summary>
        private void brLink_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("brLink_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                d.Link = "";
            }
            currentMap.SaveState();
        }

        /// <summary>
        /// Clears the note of every selected node and records one state.
        /// </summary>
        private void brNote_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("brNote_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                d.Note = "";
            }
            currentMap.SaveState();
        }

        /// <summary>
        /// Clears the picture path; the node falls back to text only if it was showing the image.
        /// </summary>
        private void brImage_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("brImage_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                d.Picture = "";
                if (d.ContentType == ContentType.Image)
                    d.ContentType = ContentType.Text;
            }
            currentMap.SaveState();
        }

        /// <summary>
        /// Clears the video path; the node falls back to text only if it was showing the video.
        /// </summary>
        private void brVideo_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("brVideo_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                d.Video = "";
                if (d.ContentType == ContentType.Video)
                    d.ContentType = ContentType.Text;
            }
            currentMap.SaveState();
        }

        private void brCalendar_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("brCalendar_Click");
            foreach (DesignerItem d in MindMapCanvas.SelectedNodes)
            {
                // DateTime.MinValue is the no-reminder value that EditCalendar checks for.
                d.Reminder = DateTime.MinValue;
            }
            currentMap.SaveState();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void miEditNode_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("miEditNode_Click");
            this.EnterEditNode();
        }

        /// <summary>
        /// Records a state for changes the canvas makes itself and reports through this event.
        /// </summary>
        private void MindMapCanvas_StateChanged(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("NewChild_Click");
            this.currentMap.SaveState();
        }

        /// <summary>
        /// A license file that LicenseValidator reports as Registered is copied next to the
        /// executable as License.slf, a restart is requested and the current map is closed; any
        /// other result shows an error.
        /// </summary>
        private void Register_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("Register_Click");
            OpenFileDialog Dlg = new OpenFileDialog();
            Dlg.Filter = "Tortetix License File ( *.slf )|*.slf";
            if (Dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LicenseValidator tmp = new LicenseValidator();
                if (tmp.CheckLicense(Dlg.FileName) == LicenseType.Registered)
                {
                    System.IO.File.Copy(Dlg.FileName, System.Windows.Forms.Application.StartupPath + "\\License.slf");
                    System.Windows.Forms.Application.Restart();
                    bClose_Click(null, null);
                    
                }
                else
                {
                    MessageBox.Show("License file is invalid.", "License file is invalid.", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }

        /// <summary>
        /// Opens the attachment dialog on the last selected node with addNew true.
        /// </summary>
        private void bFile_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("bFile_Click");
            EditAttachement(MindMapCanvas.GetLastSelected(),true);            
        }

        /// <summary>
        /// Opens the attachment dialog on the last selected node with addNew false.
        /// </summary>
        private void brFiles_Click(object sender, RoutedEventArgs e)
        {
            App.Log.WriteLine("brFiles_Click");
            EditAttachement(MindMapCanvas.GetLastSelected(), false);
        }
    }
}
