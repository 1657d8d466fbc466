/*
 * Holds one mind map's root node together with an undo/redo history and a baseline copy used for
 * reverting. Every snapshot, history step, file save or load and clipboard transfer goes through
 * the same round trip. The node tree is wrapped in SaveableItem, written with BinaryFormatter and
 * read back through GetNode, which yields an independent copy. RootNode is always such a copy and
 * never the node passed in, so edits go through RootNode and are recorded with SaveState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Media;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace MindMapDesigner
{
    public class MindMap
    {
        /// <summary>
        /// Baseline that Revert restores; it is replaced by SaveRever and after a successful
        /// SaveToFile.
        /// </summary>
        DesignerItem Original;
        /// <summary>
        /// Undo history of copies; CurrentState indexes the current entry and is -1 while the
        /// history is empty.
        /// </summary>
        List<DesignerItem> States;
        int CurrentState = -1;
        public bool IsPackage { get; set; }
        public int Index { get; set; }

        Color backGround = Colors.White;
        public Color BackGround { get { return backGround; } set { backGround = value; } }

        public DesignerItem RootNode { get; private set; }
        public bool Saved { get; set; }
        public string FileName { get; set; }
        public string MapName { get; set; }

        public MindMap(DesignerItem Node, string Name)
        {
            Node.MindMap = this;
            Original = GetCopy(Node);
            RootNode = GetCopy(Original);
            States = new List<DesignerItem>();
            Saved = false;
            CurrentState = -1;
            FileName = "";
            MapName = Name;
        }

        public MindMap(string Name)
        {
            MapName = Name;
            Original = new DesignerItem("New MindMap");
            Original.MindMap = this;
            RootNode = GetCopy(Original);
            States = new List<DesignerItem>();
            Saved = false;
            CurrentState = -1;
            FileName = "";
        }

        public MindMap(string FileName, string Name)
        {
            MindMap OriginalMap = LoadFromFile(FileName);
            // LoadFromFile has already shown its error message and returned null; the constructor
            // then throws with the file name.
            if (OriginalMap == null)
                throw new InvalidDataException(FileName);
            Original = OriginalMap.RootNode;
            BackGround = OriginalMap.BackGround;
            Original.MindMap = this;
            RootNode = GetCopy(Original);
            States = new List<DesignerItem>();
            SaveState();
            Saved = true;
            CurrentState = -1;
            this.FileName = FileName;
            MapName = Name;
        }

        public void Revert()
        {
            RootNode = GetCopy(Original);
        }

        public void SaveRever()
        {
            Original = GetCopy(RootNode);
        }

        /// <summary>
        /// Drops any redo entries after CurrentState, appends a copy of RootNode and caps the
        /// history at 20 by dropping the oldest. Example: with 5 entries and CurrentState 2,
        /// entries 4 and 3 are removed, the new copy becomes index 3 and CurrentState becomes 3.
        /// With 20 entries at index 19, a new save drops index 0 and CurrentState stays 19.
        /// </summary>
        public void SaveState()
        {
            for (int i = States.Count - 1; i > CurrentState; i--)
            {
                States.RemoveAt(i);
            }
            States.Add(GetCopy(RootNode));
            if (States.Count > 20)
                States.RemoveAt(0);
            CurrentState = States.Count - 1;
            Saved = false;
            
        }

        /// <summary>
        /// The copy gets fresh creation and modification times rather than the source's.
        /// </summary>
        public static DesignerItem GetCopy(DesignerItem Node)
        {
            DesignerItem ret = NodeFromBuffer(NodeToBuffer(Node));
            ret.CreationTime = DateTime.Now;
            ret.ModifTime = DateTime.Now;
            return ret;
        }

        public static DesignerItem LoadNodeFromFile(string FileName)
        {
            SaveableItem si;
            using (Stream stream = File.OpenRead(FileName))
            {
                BinaryFormatter bformatter = new BinaryFormatter() { Binder = new SaveableBinder() };
                si = (SaveableItem)bformatter.Deserialize(stream);
                stream.Close();
            }
            // The file's directory is passed to GetNode, whereas NodeFromBuffer passes an empty
            // string.
            return si.GetNode(Path.GetDirectoryName(FileName));
        }

        public static MindMap LoadFromFile(string FileName)
        {
            try
            {

                DesignerItem Root = LoadNodeFromFile(FileName);
                MindMap Map = new MindMap(Root, Path.GetFileNameWithoutExtension(FileName));
                // The background colour travels in the root's Tag, as written by SaveToFile.
                if (Root.Tag != null && Root.Tag.GetType() == typeof(Color))
                    Map.BackGround = (Color)(Root.Tag);
                Map.FileName = FileName;
                return Map;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Systemizer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }


        public static void SaveNodeToFile(string FileName, DesignerItem Node)
        {
            using (Stream stream = File.Open(FileName, FileMode.Create))
            {
                BinaryFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, new SaveableItem(Node));
            }
        }

        public static MindMap GetCopy(MindMap value)
        {
            return new MindMap(GetCopy(value.RootNode), value.MapName) { BackGround = value.BackGround };
        }

        public void SaveToFile(string FileName)
        {
            try
            {
                // The background is stored in the root's Tag before serialising so that
                // LoadFromFile can restore it. On any error the message is shown, and FileName and
                // Saved stay as they were.
                RootNode.Tag = this.BackGround;
                SaveNodeToFile(FileName, RootNode);
                Original = GetCopy(RootNode);
                this.FileName = FileName;
                Saved = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Systemizer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void LoadPreviousState()
        {
            // Index 0 is the oldest reachable state. The snapshot is copied again so that later
            // edits to RootNode leave the history entry intact.
            if (CurrentState > 0)
            {
                CurrentState--;
                RootNode = GetCopy(States[CurrentState]);
                Saved = false;
            }
        }

        public void LoadNextState()
        {
            if (CurrentState < States.Count - 1)
            {

                CurrentState++;
                RootNode = GetCopy(States[CurrentState]);
                Saved = false;
            }
        }

        public static MemoryStream NodeToBuffer(DesignerItem n)
        {
            // The returned stream is left positioned at its end; NodeFromBuffer seeks back to the
            // start before reading.
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Serialize(ms, new SaveableItem(n));
            return ms;
        }

        public static DesignerItem NodeFromBuffer(MemoryStream ms)
        {
            ms.Seek(0, SeekOrigin.Begin);
            BinaryFormatter bformatter = new BinaryFormatter() { Binder = new SaveableBinder() };
            SaveableItem si = (SaveableItem)bformatter.Deserialize(ms);
            return (si.GetNode(""));
        }

        public static DesignerItem NodeFromClipBoard()
        {
            string Text;
            DesignerItem ret;
            try
            {
                // Clipboard text is expected as decimal byte values separated by dots. Any text
                // that does not parse that way, or fails to deserialise, yields null.
                Text = System.Windows.Forms.Clipboard.GetText();
                MemoryStream ms = new MemoryStream();
                foreach (string x in Text.Split('.'))
                    ms.WriteByte(Byte.Parse(x));
                ret = NodeFromBuffer(ms);
                ms.Close();
                return ret;
            }
            catch
            {
                return null;
            }
        }

        public static void NodeToClipBoard(DesignerItem Node)
        {
            if (Node == null)
                return;

            // Writes each byte as a decimal number and joins them with dots, so bytes 0, 1 and 255
            // become "0.1.255", the form NodeFromClipBoard parses back.
            string Text = "";
            byte[] ms = NodeToBuffer(Node).ToArray();
            for (int i = 0; i < ms.Count(); i++)
            {
                Text += ms[i];
                if (i != ms.Count() - 1)
                    Text += ".";
            }
            System.Windows.Forms.Clipboard.Clear();
            System.Windows.Forms.Clipboard.SetText(Text);
        }
    }
}
