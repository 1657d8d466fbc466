/*
 * A mind-map node shown as a WPF content control that holds text, an optional picture or video, a
 * note, a link, attached files and a reminder. It keeps a set of adorners in step with which of
 * these are present: each content setter resolves its data, then attaches or detaches the matching
 * adorner through AdornerService, and UpdateAdorners replays every setter to resync them. Nodes
 * form a tree through ParentNode and Children, which Move, collapsing and the resize handler walk
 * recursively, and the owning MindMap is looked up at the root. The mouse and key handlers pass
 * selection and deletion on to the parent MindMapContainer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using MindMapDesigner.Adorners;
using System.Windows.Documents;
using System.IO;

namespace MindMapDesigner
{
    public partial class DesignerItem : ContentControl
    {

        #region Properties and data fields
        ContentType contentType = ContentType.Text;
        DateTime reminder = DateTime.MinValue;

        //Reminder service
        ReminderService rs;
        /// <summary>
        /// The adorner instances are built once in Init. The setters below that show indicators add
        /// or remove these same objects rather than creating new ones, so Init must have run before
        /// any of those setters.
        /// </summary>
        LinkAdorner la; CollapseAdorner ca; VideoAdorner va; StopAdorner sa; TextAdorner ta; PlayAdorner pa; NoteAdorner na; MuteAdorner ma; ImageAdorner ia; PauseAdorner ua; ReminderAdorner ra; SelectionAdorner aa; AttachementAdorner fa;

        /// <summary>
        /// Built by the Video and Picture setters; ContentType swaps them into Content when that
        /// type is chosen.
        /// </summary>
        MediaElement mediaElement; Image image;
        private MindMap mindMap;
        /// <summary>
        /// Folder searched by FindFile when the Video or Picture setters resolve a path.
        /// </summary>
        public string WorkingDir { get; set; }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(DesignerItem));

        public DesignerItem()
        {
            InitializeComponent();

            this.Children = new List<DesignerItem>();
            LinkedTo = new List<DesignerItem>();
            Init();
        }

        public DesignerItem(string Text)
        {
            InitializeComponent();
            this.Text = Text;
            // The Text setter alone does not change Content, so the text is also assigned as the
            // displayed content here.
            this.Content = this.Text;
            this.Children = new List<DesignerItem>();
            LinkedTo = new List<DesignerItem>();
            Init();
        }

        public List<DesignerItem> Children { get; private set; }
        public List<DesignerItem> LinkedTo { get; private set; }

        public DesignerItem ParentNode { get; set; }

        private string text;

        private string video;

        private List<string> files = null;
        private string picture;

        private string link;
        public DateTime CreationTime { get; set; }
        public DateTime ModifTime { get; set; }
        public bool Collapsed { get; set; }
        private bool haveChildren;


        public MindMap MindMap
        {
            // Nodes other than the root fall back to the root's field. When this node is the root
            // and its field is null, GetRootNode returns this node and null comes back.
            get
            {
                if (this.mindMap == null)
                    return this.GetRootNode().mindMap;
                else
                    return mindMap;
            }
            set { this.mindMap = value; }
        }

       

        public DateTime Reminder
        {
            get
            {
                return reminder;
            }
            // DateTime.MinValue means no reminder. For any other value the previous
            // ReminderService is stopped before a new one is created for the new time, so setting
            // the same value again restarts the service; UpdateAdorners relies on that when it
            // reassigns Reminder.
            set
            {
                reminder = value;
                if (reminder != DateTime.MinValue)
                {
                    AdornerService.AddAdorner(this, ra);
                    if (rs != null) rs.Stop();
                    rs = new ReminderService(ra);
                    rs.Set(reminder);
                }
                else
                {
                    if (rs != null) rs.Stop();
                    AdornerService.RemoveAdorner(this, ra);
                }
            }
        }

        public ContentType ContentType
        {
            get
            {
                return contentType;
            }
            set
            {
                contentType = value;
                // Content switches to the prebuilt image or media element only if one exists;
                // otherwise the previous Content stays. Text always puts the raw text string back.
                switch (contentType)
                {
                    case ContentType.Image:
                        if (image != null)
                            this.Content = image;
                        break;
                    case ContentType.Text:
                        this.Content = this.text;
                        break;
                    case ContentType.Video:
                        if (mediaElement != null)
                            this.Content = mediaElement;
                        break;
                    default:
                        break;
                }
                // The four playback adorners are shown only for Video content and are removed for
                // any other type.
                if (contentType != ContentType.Video)
                {
                    AdornerService.RemoveAdorner(this, pa);
                    AdornerService.RemoveAdorner(this, sa);
                    AdornerService.RemoveAdorner(this, ma);
                    AdornerService.RemoveAdorner(this, ua);
                }
                else
                {
                    AdornerService.AddAdorner(this, pa);
                    AdornerService.AddAdorner(this, sa);
                    AdornerService.AddAdorner(this, ma);
                    AdornerService.AddAdorner(this, ua);
                }
            }
        }

        /// <summary>
        /// Looks for a file in three steps: first the path as given, with relative paths resolving
        /// against the current directory. Next it tries the bare file name directly in Folder, then
        /// that name in each immediate subfolder of Folder, going no deeper. For "C:\old\a.png"
        /// with Folder "D:\map" it tries C:\old\a.png, then D:\map\a.png, then
        /// D:\map\&lt;sub&gt;\a.png. Returns "" when nothing matches or Folder does not exist,
        /// which also covers a null Folder.
        /// </summary>
        private string FindFile(string FileName, string Folder)
        {
            if (File.Exists(FileName))
                return Path.GetFullPath(FileName);
            if (!Directory.Exists(Folder))
                return "";
            FileName = Path.GetFileName(FileName);
            string file = Folder + "\\" + FileName;
            if (File.Exists(file))
                return Path.GetFullPath(file);

            foreach (string dir in Directory.GetDirectories(Folder))
            {
                file = dir + "\\" + FileName;
                if (File.Exists(file))
                    return Path.GetFullPath(file);
            }
            return "";
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // A null value is ignored and the old text stays; ModifTime moves only on a real
                // change. The displayed Content is not touched here.
                if (value == null)
                    return;
                if (text != value)
                    ModifTime = DateTime.Now;
                text = value;
            }
        }

        public bool IsMoved{set; get;}

        /// <summary>
        /// Stores the path as is, skipping the file lookup and adorner updates that the Video
        /// setter performs.
        /// </summary>
        public void SetVideo(string s)
        {
            video = s;
        }

        public List<string> Files
        {
            // Never returns null: a null list, including one assigned through the setter, is
            // replaced with a fresh empty list on read.
            get
            {
                if (files == null)
                    files = new List<string>();
                return files;
            }
            set { files = value; }
        }

        public string Video
        {
            get
            {
                return video;
            }
            set
            {
                // The stored path is the resolved full path, or "" when FindFile finds nothing.
                video = FindFile(value, WorkingDir);
                if (video != "")
                {
                    try
                    {
                        mediaElement = new MediaElement();
                        mediaElement.Source = new Uri(video);
                        // With manual loaded behaviour, playback runs only through explicit calls,
                        // such as the Play below and calls from the adorners that receive this
                        // element.
                        mediaElement.LoadedBehavior = MediaState.Manual;
                        mediaElement.Play();
                        sa.MediaElement = mediaElement;
                        pa.MediaElement = mediaElement;
                        ua.MediaElement = mediaElement;
                        ma.MediaElement = mediaElement;
                        AdornerService.AddAdorner(this, ma);
                        AdornerService.AddAdorner(this, ta);
                        AdornerService.AddAdorner(this, va);
                        AdornerService.AddAdorner(this, sa);
                        AdornerService.AddAdorner(this, pa);
                        AdornerService.AddAdorner(this, ua);
                    }
                    catch
                    {
                        // Any failure while building the player clears the video by re-entering
                        // this setter with "". That value resolves to "" and takes the removal
                        // branch below.
                        this.Video = "";
                    }
                }
                else
                {
                    AdornerService.RemoveAdorner(this, ma);
                    // This adorner is shared with Picture, so it stays while a picture is still
                    // set.
                    if (string.IsNullOrEmpty(Picture))
                        AdornerService.RemoveAdorner(this, ta);
                    AdornerService.RemoveAdorner(this, va);
                    AdornerService.RemoveAdorner(this, sa);
                    AdornerService.RemoveAdorner(this, pa);
                    AdornerService.RemoveAdorner(this, ua);
                }
            }
        }

        public void SetPicture(string s)
        {
            picture = s;
        }

        public string Picture
        {
            get
            {
                return picture;
            }
            set
            {
                // Resolved the same way as Video, through FindFile against WorkingDir.
                picture = FindFile(value, WorkingDir);
                if (picture != "")
                {
                    try
                    {
                        image = new Image();
                        image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(picture));
                        image.Stretch = Stretch.None;
                        AdornerService.AddAdorner(this, ta);
                        AdornerService.AddAdorner(this, ia);
                    }
                    catch
                    {
                        // If the picture cannot be loaded, an icon from the Icons folder under the
                        // application base directory is shown instead, and the picture path stays
                        // set.
                        image = new Image();
                        image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\editdelete.png", UriKind.Absolute));
                        image.Stretch = Stretch.None;
                        AdornerService.AddAdorner(this, ta);
                        AdornerService.AddAdorner(this, ia);
                    }
                }
                else
                {
                    // The shared adorner is kept while a video is still set.
                    AdornerService.RemoveAdorner(this, ia);
                    if (string.IsNullOrEmpty(Video))
                        AdornerService.RemoveAdorner(this, ta);
                }
            }
        }

        public string Link
        {
            get
            {
                return link;
            }
            set
            {
                // ModifTime changes only when the value differs, so assigning the same link again,
                // as UpdateAdorners does, just resyncs the adorner. Only an exact empty string
                // detaches it.
                if (link != value)
                    ModifTime = DateTime.Now;
                link = value;
                if (link != "")
                    AdornerService.AddAdorner(this, la);
                else
                    AdornerService.RemoveAdorner(this, la);
            }
        }

        private string note;

        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                // Same pattern as Link: an unchanged value leaves ModifTime alone, and an empty
                // string detaches the note adorner.
                if (note != value)
                    ModifTime = DateTime.Now;
                note = value;
                if (value != "")
                    AdornerService.AddAdorner(this, na);
                else
                    AdornerService.RemoveAdorner(this, na);
            }
        }

        public GrowingDirection GrowingDirection
        {
            get;
            set;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Walks up ParentNode starting at this node, so it returns true when n is this node itself
        /// or any ancestor of it; a null n returns false. Example: for G under C under root R,
        /// G.IsChildOf(R) and G.IsChildOf(G) are true, while R.IsChildOf(G) is false.
        /// </summary>
        public bool IsChildOf(DesignerItem n)
        {
            if (n == null) return false;
            DesignerItem test = this;
            do
            {
                if (test == n) return true;
                test = test.ParentNode;
            } while (test != null);

            return false;
        }

        public bool HaveChildren
        {
            get
            {
                return haveChildren;
            }
            // Shows or hides the adorner created in Init for this flag; UpdateAdorners sets the
            // flag from whether Children is empty.
            set
            {
                haveChildren = value;
                if (haveChildren)
                    AdornerService.AddAdorner(this, ca);
                else
                    AdornerService.RemoveAdorner(this, ca);
            }
        }

        public int EdgeWidth
        {
            get;
            set;
        }

        public EdgeStyle EdgeStyle
        {
            get;
            set;
        }


        private Color backColor;
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            // Each set replaces the control's brush with a new solid brush of this colour;
            // BorderColor and TextColor below work the same way.
            set
            {
                backColor = value;
                this.Background = new SolidColorBrush(backColor);
            }
        }

        private Color borderColor;

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                this.BorderBrush = new SolidColorBrush(borderColor);
            }
        }

        private Color textColor;
        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
                this.Foreground = new SolidColorBrush(textColor);
            }
        }

        public Color EdgeColor { get; set; }

        public AdornerLayer AdornerLayer
        {
            get;
            set;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            // The adorner is toggled only in this wrapper. Values set straight through SetValue or
            // a binding change IsSelectedProperty without adding or removing the selection
            // adorner.
            set
            {
                SetValue(IsSelectedProperty, value);
                if (value)
                    AdornerService.AddAdorner(this, aa);
                else
                    AdornerService.RemoveAdorner(this, aa);
            }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        /// <summary>
        /// Copies edge, colour, font, border and corner settings only; text, media, note, links,
        /// position and children are left alone.
        /// </summary>
        public void CopyStyleTo(DesignerItem Item)
        {
            Item.EdgeStyle = this.EdgeStyle;
            Item.EdgeWidth = this.EdgeWidth;
            Item.EdgeColor = this.EdgeColor;
            Item.BackColor = this.BackColor;
            Item.TextColor = this.TextColor;
            Item.FontStyle = this.FontStyle;
            Item.FontSize = this.FontSize;
            Item.FontFamily = this.FontFamily;
            Item.FontWeight = this.FontWeight;
            Item.BorderColor = this.BorderColor;
            Item.BorderThickness = this.BorderThickness;
            Item.CornerRadius = this.CornerRadius;
        }

        /// <summary>
        /// Gives every node its defaults: linear black edges of width 1, a white background, black
        /// text and border, 5-unit corners, a 1-unit border, and creation and modification times
        /// set to now. It also builds all the adorner instances that the setters depend on.
        /// </summary>
        void Init()
        {
            Files = new List<string>();
            this.EdgeStyle = MindMapDesigner.EdgeStyle.Linear;
            this.EdgeWidth = 1;
            EdgeColor = Colors.Black;
            CreationTime = DateTime.Now;
            ModifTime = DateTime.Now;
            AdornerLayer = AdornerLayer.GetAdornerLayer(this);
            la = new LinkAdorner(this);
            ca = new CollapseAdorner(this);
            va = new VideoAdorner(this);
            sa = new StopAdorner(this);
            ta = new TextAdorner(this); pa = new PlayAdorner(this); na = new NoteAdorner(this); ma = new MuteAdorner(this); ia = new ImageAdorner(this); ua = new PauseAdorner(this); ra = new ReminderAdorner(this); aa = new SelectionAdorner(this); fa = new AttachementAdorner(this);
            BackColor = Colors.White;
            TextColor = Colors.Black;
            BorderColor = Colors.Black;
            CornerRadius = new CornerRadius(5, 5, 5, 5);
            this.BorderThickness = new Thickness(1, 1, 1, 1);
        }

        public bool IsMoveable
        {
            get;
            set;
        }

        /// <summary>
        /// Reassigns the container's RootNode to its current value, which runs that property's
        /// setter again, then invalidates the container's drawing. The cast expects the parent to
        /// be a MindMapContainer.
        /// </summary>
        public void UpdateCanvas()
        {
            if (this.Parent != null)
            {
                ((MindMapContainer)this.Parent).RootNode = ((MindMapContainer)((MindMapContainer)this.Parent)).RootNode;
                ((MindMapContainer)this.Parent).InvalidateVisual();
            }
        }


        /// <summary>
        /// Shifts this node and, recursively, its whole subtree by the same offset, keeping X and Y
        /// equal to the Canvas coordinates. Left and Top must already be set: an unset coordinate
        /// reads as NaN and stays NaN after the offset is added.
        /// </summary>
        public void Move(double DeltaX, double DeltaY)
        {
            Canvas.SetLeft(this, Canvas.GetLeft(this) + DeltaX);
            this.X = Canvas.GetLeft(this);
            Canvas.SetTop(this, Canvas.GetTop(this) + DeltaY);
            this.Y = Canvas.GetTop(this);
            foreach (DesignerItem child in this.Children)
            {
                child.Move(DeltaX, DeltaY);
            }
        }

        /// <summary>
        /// Follows ParentNode links until one is null; the parent chain must not form a cycle, or
        /// this loop never ends.
        /// </summary>
        public DesignerItem GetRootNode()
        {
            DesignerItem Root = this;
            while (Root.ParentNode != null)
                Root = Root.ParentNode;
            return Root;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            MindMapContainer panel = VisualTreeHelper.GetParent(this) as MindMapContainer;
            if (panel != null)
            {
                // With Ctrl or Shift held, a click toggles this node within the current selection.
                // A plain click on an unselected node replaces the selection with it, while a
                // plain click on a selected node leaves a multi-selection intact.
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
                {
                    if (!this.IsSelected)
                    {
                        panel.SelectNode(this);
                    }
                    else
                    {
                        panel.DeSelectNode(this);
                    }
                }
                else
                {
                    if (!this.IsSelected)
                    {
                        panel.DeselectAll();
                        panel.SelectNode(this);
                    }
                }
            }
            // Left unhandled so the mouse-down continues on to other handlers.
            e.Handled = false;

        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            switch (e.Key)
            {
                // Delete asks the parent container to remove this node; the cast expects a
                // MindMapContainer parent.
                case Key.Delete:
                    {
                        ((MindMapContainer)this.Parent).RemoveItem(this);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets Collapsed on the direct children and, when SetChilds is true, first recurses so all
        /// deeper descendants get it too. This node's own flag is not changed.
        /// </summary>
        public void SetChildrenCollapsed(bool Collapsed, bool SetChilds)
        {

            foreach (DesignerItem child in this.Children)
            {
                if (SetChilds)
                    child.SetChildrenCollapsed(Collapsed, SetChilds);
                child.Collapsed = Collapsed;
            }
        }

        /// <summary>
        /// Resyncs adorners by reassigning each property to its current value, so every setter
        /// re-evaluates, and the Video and Picture setters rebuild their media objects when the
        /// file resolves. Content is captured first and restored afterwards. The closing
        /// ContentType reassignment then points Content at the newly built image or media element
        /// when that type is active. With UpdateChildren set, the whole subtree is refreshed
        /// depth-first.
        /// </summary>
        public void UpdateAdorners(bool UpdateChildren)
        {
            object content = this.Content;
            if (text != null)
                Text = Text;
            if (picture != null)
                Picture = Picture;
            if (video != null)
                Video = Video;
            if (note != null)
                Note = Note;
            if (link != null)
                Link = Link;
            Reminder = reminder;
            // Files is never null here, so the adorner simply follows whether any file is
            // attached.
            if (Files != null && Files.Count > 0)
                AdornerService.AddAdorner(this, fa);
            else
                AdornerService.RemoveAdorner(this, fa);
            IsSelected = IsSelected;
            HaveChildren = this.Children.Count != 0;
            this.Content = content;
            if (UpdateChildren)
            {
                foreach (DesignerItem child in Children)
                    child.UpdateAdorners(UpdateChildren);
            }
            ContentType = ContentType;
            this.ToolTip = ContentType.ToString();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The first layout, coming from an empty 0×0 size, is skipped so initial sizing does
            // not shift the children.
            if (sizeInfo.PreviousSize.Width != 0 || sizeInfo.PreviousSize.Height != 0)
            {
                double DeltaWidth, DeltaHeight, left, newleft, move;

                DeltaWidth = sizeInfo.NewSize.Width - sizeInfo.PreviousSize.Width;
                DeltaHeight = sizeInfo.NewSize.Height - sizeInfo.PreviousSize.Height;
                left = Canvas.GetLeft(this);
                
                //Center childs
                foreach (DesignerItem child in Children)
                {
                    newleft = Canvas.GetLeft(child);
                    move = 0;
                    if (newleft > left)
                        move = DeltaWidth;
                    child.Move(move, DeltaHeight / 2);
                }

                
                // Re-applies the current content and tooltip, then asks the parent canvas to
                // remeasure and redraw; the cast expects a Canvas parent.
                ContentType = ContentType;
                this.ToolTip = ContentType.ToString();
                ((Canvas)this.Parent).InvalidateMeasure();
                ((Canvas)this.Parent).InvalidateVisual();
            }
        }

        /// <summary>
        /// Builds a pre-order depth-first list: this node first when includeMe is true, then each
        /// child followed by its own descendants, which are always included.
        /// </summary>
        public List<DesignerItem> GetAllChilds(bool includeMe)
        {
            List<DesignerItem> retval = new List<DesignerItem>();
            if (includeMe)
                retval.Add(this);
            foreach (DesignerItem child in Children)
                retval.AddRange(child.GetAllChilds(true));
            return retval;
        }

        /// <summary>
        /// Files that do not exist are ignored. Names are stored and compared in lower case, so the
        /// same path in different letter case is added once; RemoveFile also lower-cases its
        /// argument to match.
        /// </summary>
        public void AddFile(string FileName)
        {
            if (!File.Exists(FileName)) return;

            if (Files == null)
                Files = new List<string>();

            if (Files.Contains(FileName.ToLower()))
                return;
            Files.Add(FileName.ToLower());
            AdornerService.AddAdorner(this, fa);
        }

        public void RemoveFile(string FileName)
        {
            if (Files == null)
                return;
            Files.Remove(FileName.ToLower());
            // The attachment adorner goes away once the last file is removed.
            if (Files.Count == 0)
                AdornerService.RemoveAdorner(this, fa);
        }
        #endregion
    }


}
