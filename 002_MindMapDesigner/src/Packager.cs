/*
 * Gathers the files a mind map's nodes refer to. It either writes them with the map into one zip
 * archive or copies them into folders beside a saved map file. Both routes walk every node from
 * GetAllChilds(true) and rewrite each node's picture and video to the stored name, so the map
 * saved afterwards points at the packaged copies. CopyFile does the byte copying and reports
 * progress through the caller's UpdateInfo delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace MindMapDesigner
{
    public class Packager
    {
        public struct sProgressInfo
        {
            public enum eOps { Compressing, Extracting, Copying };
            public eOps Op;
            public string FileName;
            public int Percent;
        }

        /// <summary>
        /// The first argument is overall progress, the node index scaled to 0 to 100; pi.Percent is
        /// progress within the current file.
        /// </summary>
        public delegate void UpdateInfo(int Percent, Packager.sProgressInfo pi);

        /// <summary>
        /// Copies F into s in 4096-byte chunks and reports after each read, including the final
        /// empty one, so a 10000-byte file reports 40, 81, 100 and 100.
        /// </summary>
        private static void CopyFile(string F, Stream s, int percent, sProgressInfo.eOps Op, UpdateInfo Update)
        {
            sProgressInfo pi = new sProgressInfo();
            pi.FileName = F;
            pi.Op = Op;

            byte[] buffer = new byte[4096];
            using (FileStream fs = File.OpenRead(F))
            {
                int sourceBytes;
                do
                {
                    sourceBytes = fs.Read(buffer, 0, buffer.Length);
                    s.Write(buffer, 0, sourceBytes);
                    // An empty file counts as wholly copied.
                    pi.Percent = fs.Length == 0 ? 100 : (int)((float)fs.Position * 100 / (float)fs.Length);
                    Update(percent, pi);
                } while (sourceBytes > 0);
                fs.Close();
            }
        }

        /// <summary>
        /// Adds F to the zip under ZipSubPath, named after F or after Name when given. Returns the
        /// entry path with a leading .\ prefix, such as .\Pictures\a.png. A missing file adds
        /// nothing and returns an empty string.
        /// </summary>
        private static string addFileToZip(string F, string Name, string ZipSubPath, ZipOutputStream s, int percent, UpdateInfo Update)
        {
            string ZEF = "";
            if (File.Exists(F))
            {
                if (Name == "")
                    ZEF = ZipSubPath + "\\" + Path.GetFileName(F);
                else
                    ZEF = ZipSubPath + "\\" + Name;
                // Entry names in a zip take '/' and no leading separator.
                ZipEntry entry = new ZipEntry(ZipEntry.CleanName(ZEF));
                entry.DateTime = DateTime.Now;
                s.PutNextEntry(entry);
                CopyFile(F, s, percent, sProgressInfo.eOps.Compressing, Update);
                ZEF = ".\\" + ZEF;
            }
            return ZEF;
        }

        public static void ZipMindMap(MindMap mm, string dest, UpdateInfo Update)
        {
            using (ZipOutputStream s = new ZipOutputStream(File.Create(dest)))
            {
                // Level 9 is the strongest compression SharpZipLib offers.
                s.SetLevel(9);
                List<DesignerItem> items=mm.RootNode.GetAllChilds(true);
                // With 4 nodes, overall progress reads 0, 25, 50 and 75, then 100 for the map
                // file.
                for(int p=0; p<items.Count; p++)
                {
                    // The node's picture and video become the returned archive path, or an empty
                    // string when the file is missing. Attached files are stored too, but the
                    // node's Files list keeps its original paths.
                    items[p].SetPicture(addFileToZip(items[p].Picture, "", "Pictures", s, p * 100 / items.Count, Update));
                    items[p].SetVideo(addFileToZip(items[p].Video, "", "Videos", s, p * 100 / items.Count, Update));
                    foreach (string file in items[p].Files)
                    {
                        addFileToZip(file, "", "Files", s, p * 100 / items.Count, Update);
                    }
                }
                // Saved after the loop so the map records the rewritten paths. It goes through
                // tmp.mm in the current working directory, is stored at the archive root under the
                // destination's name with .mmf, and is deleted afterwards.
                mm.SaveToFile("tmp.mm");
                addFileToZip("tmp.mm", Path.GetFileNameWithoutExtension(dest) + ".mmf", "", s, 100, Update);
                File.Delete("tmp.mm");
            }
        }
        /// <summary>
        /// Copies first so the nodes point at the copied names before the map is written.
        /// </summary>
        public static void SaveMindMapWithRessources(MindMap mm, string dest, UpdateInfo Update)
        {
            CopyAllRessources(mm, Path.GetDirectoryName(dest), Update); 
            mm.SaveToFile(dest);
        }
        /// <summary>
        /// True when both paths name the same file, such as a resource already copied beside the
        /// map, which is then not copied onto itself.
        /// </summary>
        private static bool SameFile(string A, string B)
        {
            return string.Equals(Path.GetFullPath(A), Path.GetFullPath(B), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies each existing resource into the Pictures, Videos or Files subfolder of dir,
        /// overwriting files with the same name unless the resource already is that file, and
        /// points the nodes at the copied names relative to WorkingDir.
        /// </summary>
        public static void CopyAllRessources(MindMap mm, string dir, UpdateInfo Update)
        {
            List<DesignerItem> ChildNodes = mm.RootNode.GetAllChilds(true);
            string dest;
            for(int p=0; p<ChildNodes.Count; p++)
            {
                DesignerItem node=ChildNodes[p];

                // Every node gets dir as WorkingDir, whether or not it has resources.
                node.WorkingDir = dir;

                dest = dir + "\\Pictures\\" + Path.GetFileName(node.Picture);
                if (File.Exists(node.Picture))
                {
                    Directory.CreateDirectory(dir + "\\Pictures");
                    // File.Create would empty the target before CopyFile reads it, so copying a
                    // file onto itself would lose its content.
                    if (!SameFile(node.Picture, dest))
                        using (FileStream s2 = File.Create(dest))
                            CopyFile(node.Picture, s2, p*100/ChildNodes.Count, sProgressInfo.eOps.Copying, Update);
                    // Only the file name is kept: a picture at D:\pics\a.png becomes a.png.
                    node.SetPicture(Path.GetFileName(node.Picture));
                }

                dest = dir + "\\Videos\\" + Path.GetFileName(node.Video);
                if (File.Exists(node.Video))
                {
                    Directory.CreateDirectory(dir + "\\Videos");
                    if (!SameFile(node.Video, dest))
                        using (FileStream s2 = File.Create(dest))
                            CopyFile(node.Video, s2, p * 100 / ChildNodes.Count, sProgressInfo.eOps.Copying, Update);
                    node.SetVideo(Path.GetFileName(node.Video));
                }
                // Attached files are copied into Files, but the node's Files list is not
                // rewritten.
                foreach(string file in node.Files)
                {
                    dest = dir + "\\Files\\" + Path.GetFileName(file);
                    if (File.Exists(file))
                    {
                        Directory.CreateDirectory(dir + "\\Files");
                        if (!SameFile(file, dest))
                            using (FileStream s2 = File.Create(dest))
                                CopyFile(file, s2, p * 100 / ChildNodes.Count, sProgressInfo.eOps.Copying, Update);
                    }
                }
            }
        }
    }
}
