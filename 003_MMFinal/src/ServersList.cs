/*
 * Reads link addresses from an XML file named servers.lst, kept in the application's startup
 * folder, into static fields that other dialogs read through read-only properties. The license
 * dialog opens the about and shop links, and the user info dialog sends requests to the
 * add-request link. Populate must run before those properties are used, and any link whose element
 * is absent stays null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using MindMapDesigner;
using System.Xml.Serialization;
using Licensing;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Media.Effects;
using System.Drawing.Imaging;
using System.Windows.Controls.Primitives;

namespace MMFinal
{
    internal class ServersList
    {
        private static string aboutLink;
        public static string AboutLink { get { return aboutLink; } }
        private static string shopLink;
        public static string ShopLink { get { return shopLink; } }
        private static string addRequestLink;
        public static string AddRequestLink { get { return addRequestLink; } }
        private static string helpLink;
        public static string HelpLink { get { return helpLink; } }

        /// <summary>
        /// get the servers from text doc
        /// </summary>
        public static bool Populate()
        {
            XmlReader reader = null;
            try
            {
                // The path is built by joining the startup folder and a backslash, so the file has
                // to sit beside the executable.
                reader = XmlReader.Create(System.Windows.Forms.Application.StartupPath + @"\servers.lst", new XmlReaderSettings());
                while (reader.Read())
                {
                    // Element names match without regard to case, and elements with other names
                    // are skipped; ReadString returns the element's text content.
                    switch (reader.LocalName.ToLower())
                    {
                        case "helplink":
                            helpLink = reader.ReadString(); break;
                        case "aboutlink":
                            aboutLink = reader.ReadString(); break;
                        case "addrequestlink":
                            addRequestLink = reader.ReadString(); break;
                        case "shoplink":
                            shopLink = reader.ReadString(); break;
                    }
                }
                // Not reached on an exception, so after a parse error the links read before it keep
                // their values; finally closes the reader.
                reader.Close();
                return true;
            }
            catch (Exception ex)
            {
                // On any failure, such as a missing file or bad XML, the message is shown to the
                // user and false is returned so the caller can decide whether to go on.
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }
    }
}
