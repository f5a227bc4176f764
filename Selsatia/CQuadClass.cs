/*
 * Describes one plugin class read from a "class" element: its type, folder path, optional master
 * type, and the assembly, design, icon and language files found as child elements. For each child,
 * its path attribute is joined to the parent path and the class path, and the file is loaded from
 * the container's storage before the child's name is checked. Errors are logged, which leaves the
 * object partly filled.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;


namespace Selsatia
{
	class CQuadClass
	{
        public string _path;
        public string _type;
        public string _masterType;
        public Assembly _assembly;

        /// <summary>
        /// These stay null when the element has no such child. initPlugins wraps _iconsData and
        /// _languageData in a MemoryStream, which throws on null and skips that instance.
        /// </summary>
        internal byte[] _designData = null;
        internal byte[] _iconsData = null;
        internal byte[] _languageData = null;

        public CQuadClass(string parentPath, XmlReader reader)
        {
            try
            {
                _type = reader.GetAttribute("type");
                _path = reader.GetAttribute("path");

                string nodeName = reader.Name;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        String fname = reader.GetAttribute("path");

                        String path = parentPath + "/" + _path + "/" + fname;

                        byte[] data = GPContainer.Instance.LoadFile(GPContainer._StorageId, path);

                        switch (reader.Name)
                        {
                            case "assembly":
                                 String sysPath = "C:\\Workspace\\Workspace_CTx\\Trunk_CTx\\Workspace\\Gen\\bin\\debug\\" + fname;
                                 if(File.Exists(sysPath))
                                 {
                                     _assembly = Assembly.LoadFile(sysPath);
                                     continue;
                                 }
                                // The assembly is loaded from the bytes read from storage.
                                _assembly = Assembly.Load(data);
                                break;

                            case "master":
                                _masterType = reader.GetAttribute("type");
                                break;

                            case "language":
                                _languageData = data;
                                break;

                            case "design":
                                _designData = data;
                                break;

                            case "icons":
                                _iconsData = data;
                                break;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == nodeName)
                    {
                        // Reading stops at the end of this class element, so the caller's reader
                        // continues after it.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                GPContainer.Instance.logDebug(ex.ToString());
            }
        }
     }
}
