/*
 * Locates the XML configuration file beside the application and reads four settings from it:
 * server address, server port, user name and password. SetPath must run first, because it builds
 * fileName, which Exists and each getter read. Each getter loads the whole file again and returns
 * the inner text of the first element with its tag anywhere in the document. If loading or the
 * lookup fails, the getter logs the error through Logger and returns an empty string.
 */
using System;
using System.IO;
using System.Xml;



namespace Rollback_Changelist
{
    public class CMConfig
    {

        /// <summary>
        /// Folder the configuration file is looked for in; empty until SetPath runs.
        /// </summary>
        public string appPath = "";

        /// <summary>
        /// Full path of the configuration file. While it is still empty, the FileInfo constructor
        /// in Exists throws an exception instead of returning false.
        /// </summary>
        public string fileName = "";

        public void SetPath(string path)
        {
            appPath = path;
            // Joins the two with a backslash, so a folder path ending in Tools gives
            // Tools\CMConfig.xml.
            fileName = appPath+"\\CMConfig.xml";
        }

        public bool Exists()
        {

            FileInfo existingFile = new FileInfo(fileName);
            if (existingFile.Exists)  
            {
                return true;
            }
            return false;
        }


        #region Retrieving values from the configuration file
        public string getSSCMServerFromFile()
        {
            string result = "";

            try
            {
                //read the file at the specified node
                XmlDocument xd = new XmlDocument();
                // With no resolver, Load does not fetch external resources the XML refers to, such
                // as a DTD.
                xd.XmlResolver = null;
                xd.Load(fileName);
                XmlNode n = xd.DocumentElement;
                // The // path matches the first SCMServerAddress element at any depth. If there is
                // none, n is null and the next line throws, and the catch turns that into an empty
                // result.
                n = n.SelectSingleNode("//SCMServerAddress");
                result = n.InnerText;


            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error retrieving the Surround SCM server address form the configuration file:\n" + ex.Message);

            }

            // Empty on any failure; Engine's constructor receives this value unchanged.
            return result;
        }

        public string getSSCMPortFromFile()
        {
            string result = "";

            try
            {
                //read the file at the specified node
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load(fileName);
                XmlNode n = xd.DocumentElement;
                // Same lookup as the address getter, so a missing port element also yields an
                // empty string, which Engine cannot convert to a number.
                n = n.SelectSingleNode("//SCMServerPort");
                result = n.InnerText;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error retrieving the Surround SCM server address form the configuration file:\n" + ex.Message);
            }
            return result;
        }

        public string getUserNameFromFile()
        {
            string result = "";

            try
            {
                //read the file at the specified node
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load(fileName);
                XmlNode n = xd.DocumentElement;
                // Missing element gives an empty user name, which is then passed to Connect as is.
                n = n.SelectSingleNode("//UserName");
                result = n.InnerText;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error retrieving the TestTrack user name form the configuration file:\n" + ex.Message);
            }
            return result;
        }

        public string getPasswordFromFile()
        {
            string result = "";

            try
            {
                //read the file at the specified node
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load(fileName);
                XmlNode n = xd.DocumentElement;
                n = n.SelectSingleNode("//Password");
                result = n.InnerText;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error retrieving the TestTrack password form the configuration file:\n" + ex.Message);
            }
            return result;
        }
        #endregion
    }

}
