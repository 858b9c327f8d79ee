// Stand-in for the SCM API and the SCM server it talks to, which can't be had here. It holds only
// the members that Engine.cs calls, and keeps the server's state (address, port, users, branches,
// files with their versions, committed changelists) in one XML data file: the file named by the
// SCM_SERVER_DATA environment variable, else SCMServer.xml beside this assembly.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Seapine.SurroundSCM.API
{
    public enum FileAction
    {
        CheckedIn
    }

    public class SSCMResult
    {
        bool ok;

        internal SSCMResult(bool ok)
        {
            this.ok = ok;
        }

        public bool IsOk()
        {
            return ok;
        }
    }

    public class SSCMContext
    {
        internal XmlDocument server;
        internal string dataFile;
        string branch;
        string mainline;

        public void SetBranch(string branch)
        {
            this.branch = branch;
        }

        public void SetMainline(string mainline)
        {
            this.mainline = mainline;
        }

        /// <summary>
        /// The branch this context works in, or null when it is not connected or the server has no
        /// such branch.
        /// </summary>
        internal XmlNode GetBranch()
        {
            if (server == null)
            {
                return null;
            }
            foreach (XmlNode n in server.DocumentElement.SelectNodes("Branch"))
            {
                if (Attr(n, "name") == branch && Attr(n, "mainline") == mainline)
                {
                    return n;
                }
            }
            return null;
        }

        /// <summary>
        /// The file element of the context's branch, or null.
        /// </summary>
        internal XmlNode GetFile(string repository, string fileName)
        {
            XmlNode b = GetBranch();
            if (b == null)
            {
                return null;
            }
            foreach (XmlNode n in b.SelectNodes("File"))
            {
                if (Attr(n, "repository") == repository && Attr(n, "name") == fileName)
                {
                    return n;
                }
            }
            return null;
        }

        internal static string Attr(XmlNode n, string name)
        {
            XmlAttribute a = n.Attributes[name];
            return a == null ? "" : a.Value;
        }
    }

    public class SSCMFile
    {
        uint version;

        internal SSCMFile(uint version)
        {
            this.version = version;
        }

        public uint GetVersion()
        {
            return version;
        }
    }

    public class ChangelistFile
    {
        string repository;
        string name;
        string action;
        uint version;

        internal ChangelistFile(string repository, string name, string action, uint version)
        {
            this.repository = repository;
            this.name = name;
            this.action = action;
            this.version = version;
        }

        public string GetRepository()
        {
            return repository;
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// The action text the version was recorded with, such as "Add" or "Check In".
        /// </summary>
        public string GetAction()
        {
            return action;
        }

        public uint GetVersion()
        {
            return version;
        }
    }

    public class Changelist
    {
        string name;
        string username;
        DateTime timestamp;
        ChangelistFile[] files;

        internal Changelist(string name, string username, DateTime timestamp, ChangelistFile[] files)
        {
            this.name = name;
            this.username = username;
            this.timestamp = timestamp;
            this.files = files;
        }

        public string GetName()
        {
            return name;
        }

        public string GetUsername()
        {
            return username;
        }

        public DateTime GetTimestamp()
        {
            return timestamp;
        }

        public ChangelistFile[] GetFiles()
        {
            return files;
        }
    }

    public class FileHistoryItem
    {
        string comment;

        internal FileHistoryItem(string comment)
        {
            this.comment = comment;
        }

        public string GetComment()
        {
            return comment;
        }
    }

    public class SSCMAPI
    {
        const string CheckInText = "Check In";

        /// <summary>
        /// Always hands back a new context; the result is OK only when the address and port are the
        /// server's and the user name and password are one of its users'.
        /// </summary>
        public static SSCMResult Connect(string server, uint port, string user, string password, out SSCMContext context)
        {
            context = new SSCMContext();
            string dataFile = Environment.GetEnvironmentVariable("SCM_SERVER_DATA");
            if (String.IsNullOrEmpty(dataFile))
            {
                dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SCMServer.xml");
            }

            XmlDocument xd = new XmlDocument();
            try
            {
                xd.XmlResolver = null;
                xd.Load(dataFile);
            }
            catch (Exception)
            {
                return new SSCMResult(false);
            }

            XmlNode root = xd.DocumentElement;
            if (SSCMContext.Attr(root, "address") != server || SSCMContext.Attr(root, "port") != port.ToString())
            {
                return new SSCMResult(false);
            }
            foreach (XmlNode u in root.SelectNodes("User"))
            {
                if (SSCMContext.Attr(u, "name") == user && SSCMContext.Attr(u, "password") == password)
                {
                    context.server = xd;
                    context.dataFile = dataFile;
                    return new SSCMResult(true);
                }
            }
            return new SSCMResult(false);
        }

        public static void Disconnect(SSCMContext context)
        {
            context.server = null;
        }

        /// <summary>
        /// The changelists the user committed in the context's branch. The caller's maxCount is
        /// always 0, for all of them, so it is taken and left unused.
        /// </summary>
        public static SSCMResult GetCommittedChangelistsForUser(SSCMContext context, string user, uint maxCount, out Changelist[] changelists)
        {
            changelists = new Changelist[0];
            XmlNode b = context.GetBranch();
            if (b == null)
            {
                return new SSCMResult(false);
            }

            ArrayList found = new ArrayList();
            foreach (XmlNode c in b.SelectNodes("Changelist"))
            {
                if (SSCMContext.Attr(c, "user") != user)
                {
                    continue;
                }
                ArrayList files = new ArrayList();
                foreach (XmlNode f in c.SelectNodes("File"))
                {
                    string repository = SSCMContext.Attr(f, "repository");
                    string name = SSCMContext.Attr(f, "name");
                    string version = SSCMContext.Attr(f, "version");
                    XmlNode v = context.GetFile(repository, name).SelectSingleNode("Version[@number='" + version + "']");
                    files.Add(new ChangelistFile(repository, name, SSCMContext.Attr(v, "action"), Convert.ToUInt32(version)));
                }
                found.Add(new Changelist(SSCMContext.Attr(c, "name"), user,
                    DateTime.Parse(SSCMContext.Attr(c, "committed"), CultureInfo.InvariantCulture),
                    (ChangelistFile[])files.ToArray(typeof(ChangelistFile))));
            }
            changelists = (Changelist[])found.ToArray(typeof(Changelist));
            return new SSCMResult(true);
        }

        /// <summary>
        /// Gives the file's current (latest) version.
        /// </summary>
        public static SSCMResult FileProperties(SSCMContext context, string repository, string fileName, out SSCMFile file)
        {
            file = new SSCMFile(0);
            XmlNode f = context.GetFile(repository, fileName);
            if (f == null)
            {
                return new SSCMResult(false);
            }
            file = new SSCMFile(LatestVersion(f));
            return new SSCMResult(true);
        }

        /// <summary>
        /// Gives the file's history entries recorded with the given action. Nothing in the caller
        /// shows what the two flags mean, so they are taken and left unused.
        /// </summary>
        public static SSCMResult FileHistory(SSCMContext context, string repository, string fileName, bool flag1, bool flag2, FileAction action, out FileHistoryItem[] items)
        {
            items = new FileHistoryItem[0];
            XmlNode f = context.GetFile(repository, fileName);
            if (f == null)
            {
                return new SSCMResult(false);
            }

            string actionText = action == FileAction.CheckedIn ? CheckInText : action.ToString();
            ArrayList found = new ArrayList();
            foreach (XmlNode v in f.SelectNodes("Version"))
            {
                if (SSCMContext.Attr(v, "action") == actionText)
                {
                    found.Add(new FileHistoryItem(SSCMContext.Attr(v, "comment")));
                }
            }
            items = (FileHistoryItem[])found.ToArray(typeof(FileHistoryItem));
            return new SSCMResult(true);
        }

        /// <summary>
        /// Checks in the given earlier version as the file's new latest version, with the comment,
        /// and writes the server's state back to its data file.
        /// </summary>
        public static SSCMResult RollbackFile(SSCMContext context, string repository, string fileName, string comment, uint version)
        {
            XmlNode f = context.GetFile(repository, fileName);
            if (f == null || f.SelectSingleNode("Version[@number='" + version + "']") == null)
            {
                return new SSCMResult(false);
            }

            XmlElement v = context.server.CreateElement("Version");
            v.SetAttribute("number", (LatestVersion(f) + 1).ToString());
            v.SetAttribute("action", CheckInText);
            v.SetAttribute("comment", comment);
            f.AppendChild(v);
            context.server.Save(context.dataFile);
            return new SSCMResult(true);
        }

        static uint LatestVersion(XmlNode file)
        {
            uint latest = 0;
            foreach (XmlNode v in file.SelectNodes("Version"))
            {
                latest = Math.Max(latest, Convert.ToUInt32(SSCMContext.Attr(v, "number")));
            }
            return latest;
        }
    }
}
