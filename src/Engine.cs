/*
 * Talks to the SCM server through SSCMAPI to list the current user's committed changelists and to
 * roll back the files of one of them. Connection settings come from CMConfig, and the branch,
 * mainline and user come from environment variables read at construction. GetChangeslists must run
 * before GetFiles and RollBack, because it fills FileList, the per-file cache both of them read,
 * keyed by changelist name. Each server call goes through the shared context field, which Connect
 * replaces and SetContext then loads with the branch settings. GetChangeslists and RollBack each
 * open and close their own connection.
 */
using System;
using System.Collections;
using Seapine.SurroundSCM.API;
using System.Data;

namespace Rollback_Changelist
{
    class Engine
    {
        //Since context is used in most calls to the API, I keep reinitializing it with the branch settings.
        SSCMContext context;


        /// <summary>
        /// Changelists from the last GetChangeslists call; starts as an empty array so its Length
        /// is 0.
        /// </summary>
        Changelist[] list = new Changelist[0];

        /// <summary>
        /// One string[7] per checked-in file: changelist name, repository, file name, action,
        /// version in the changelist, current version, and "true" or "false" for a version
        /// mismatch. GetFiles and RollBack read entries by these indexes.
        /// </summary>
        ArrayList FileList = new ArrayList();

        string scmBranch = "";
        string scmMainline = "";
        string scmCurUser = "";
        
        /// <summary>
        /// Credentials and server for Connect, filled from the configuration file in the
        /// constructor.
        /// </summary>
        string scmUser = "";
        string scmPassword = "";
        string scmServer = "";
        uint scmPort = 0;

        public Engine(CMConfig config)
        {

            scmUser = config.getUserNameFromFile();
            scmPassword = config.getPasswordFromFile();
            scmServer = config.getSSCMServerFromFile();
            // An empty or non-numeric port string makes Convert.ToUInt16 throw, and so does a port
            // above 65535. frmMain_Load catches the exception and shows its message.
            scmPort = Convert.ToUInt16(config.getSSCMPortFromFile());

            // Null if the variable is not set; SetContext passes it to the context as is.
            scmBranch = Environment.GetEnvironmentVariable("SSCM_BRANCH");
            
            scmMainline = Environment.GetEnvironmentVariable("SSCM_MAINLINE");
            scmCurUser = Environment.GetEnvironmentVariable("SSCM_USER");
        }


        /// <summary>
        /// Builds one row per changelist that has at least one "Check In" file. Its columns hold
        /// name, user, commit time, a "true"/"false" mismatch flag and a rolled-back marker. Every
        /// such file is appended to FileList along the way.
        /// </summary>
        public DataTable GetChangeslists() {

            DataTable dt = new DataTable();

            SSCMResult result = SSCMAPI.Connect(scmServer, scmPort, scmUser, scmPassword, out context);
            // Must follow Connect, since its out parameter hands back a new context.
            SetContext();
            if (result.IsOk())
            {

                result = SSCMAPI.GetCommittedChangelistsForUser(context, scmCurUser, 0, out list);

                // With no changelists, the table gets neither columns nor rows, and frmMain_Load
                // reports that nothing was returned.
                if (list.Length > 0)
                {
                    DataColumn[] columns = new DataColumn[5];
                    columns[0] = new DataColumn();
                    columns[0].ColumnName = "Changelist Name";

                    columns[1] = new DataColumn();
                    columns[1].ColumnName = "Username";

                    columns[2] = new DataColumn();
                    columns[2].ColumnName = "Date Committed";

                    columns[3] = new DataColumn();
                    columns[3].ColumnName = "Version Mismatch";

                    columns[4] = new DataColumn();
                    columns[4].ColumnName = "Rolled Back";

                    for (int i = 0; i < columns.Length; i++)
                    { 
                        dt.Columns.Add(columns[i]);
                    }

                    for (int i = 0; i < list.Length; i++)
                    {

                        
                        //Add the next row

                        int checkedInCount = 0;

                        DataRow dr = dt.NewRow();
                        dr[0] = list[i].GetName();
                        dr[1] = list[i].GetUsername();
                        dr[2] = list[i].GetTimestamp();

                        bool versionMismatch = false;

                        ChangelistFile[] Files = list[i].GetFiles();

                        for (int j = 0; j < Files.Length; j++)
                        {
                            // Only check-in actions are cached and counted. Other actions in the
                            // changelist are skipped here, so RollBack never touches them.
                            if (Files[j].GetAction().Equals("Check In"))
                            {
                                string[] FileItem = new string[7];
                                FileItem[0] = list[i].GetName();
                                FileItem[1] = Files[j].GetRepository();
                                FileItem[2] = Files[j].GetName();
                                FileItem[3] = Files[j].GetAction();
                                FileItem[4] = Files[j].GetVersion().ToString();

                                //Current Version
                                SSCMFile currentFile;
                                result = SSCMAPI.FileProperties(context, Files[j].GetRepository(), Files[j].GetName(),
                                out currentFile);

                                if (result.IsOk())
                                {
                                    FileItem[5] = currentFile.GetVersion().ToString();
                                }



                                //Check the file lineage for rollbacks.
                                FileHistoryItem[] historyItems;

                                result = SSCMAPI.FileHistory(context, Files[j].GetRepository(), Files[j].GetName(), false, false, FileAction.CheckedIn, out historyItems);

                                if (result.IsOk())
                                {
                                    for (int k = 0; k < historyItems.Length; k++)
                                    {
                                        // RollBack writes its comment as "API Rollback for
                                        // Changelist <name>.", so that comment here marks the
                                        // changelist as already rolled back.
                                        if (historyItems[k].GetComment().Equals("API Rollback for Changelist " + list[i].GetName() + "."))
                                        {
                                            // Set once any history entry matches, and later
                                            // entries cannot clear it. With no match, the cell
                                            // stays unset.
                                            dr[4] = "Yes";
                                        }


                                    }
                                }

                                uint chgVersion = Files[j].GetVersion();
                                uint currentVersion = currentFile.GetVersion();

                                // Example: a file checked in at version 5 that is now at version 7
                                // gives true here. One mismatched file is enough to mark the whole
                                // changelist row.
                                if (chgVersion != currentVersion)
                                {
                                    versionMismatch = true;
                                    FileItem[6] = "true";


                                }
                                else
                                {
                                    FileItem[6] = "false";

                                }

                                FileList.Add(FileItem);
                                checkedInCount++;
                            
                            }

                        
                        }

                        if (!versionMismatch)
                        {
                            
                            dr[3] = "false";
                        }
                        else 
                        {
                            dr[3] = "true";
                        }
                        // Changelists without checked-in files are left out of the table.
                        if(checkedInCount > 0){
                            dt.Rows.Add(dr);
                        }

                    }

                    

                }

                // Only the successful-login branch disconnects here, because the else branch ends
                // the process.
                SSCMAPI.Disconnect(context);
            }
            else {

                System.Windows.Forms.MessageBox.Show("Unable to Log in", "Rollback Changelist");
                // Ends the process here: after Application.Exit, frmMain_Load's next message box took
                // the quit under Mono and left the program running with no window.
                Environment.Exit(0);
            
            }


            return dt;
        }


        /// <summary>
        /// Every SSCMAPI call after Connect depends on the branch and mainline being set on the
        /// context object that Connect created.
        /// </summary>
        private void SetContext() {
            context.SetBranch(scmBranch);
            context.SetMainline(scmMainline);
        }

        /// <summary>
        /// Filters the cached FileList by changelist name into a six-column table without calling
        /// the server. An unknown name gives a table with columns but no rows.
        /// </summary>
        public DataTable GetFiles(string changelistName)
        {
            DataTable dt = new DataTable();

            DataColumn[] columns = new DataColumn[6];
            columns[0] = new DataColumn();
            columns[0].ColumnName = "Repository";

            columns[1] = new DataColumn();
            columns[1].ColumnName = "File Name";

            columns[2] = new DataColumn();
            columns[2].ColumnName = "Action";

            columns[3] = new DataColumn();
            columns[3].ColumnName = "Version";

            columns[4] = new DataColumn();
            columns[4].ColumnName = "Current Version";

            columns[5] = new DataColumn();
            columns[5].ColumnName = "Version Mismatch";

            for (int i = 0; i < columns.Length; i++)
            {
                dt.Columns.Add(columns[i]);
            }

            for(int i = 0; i < FileList.Count; i++) {
                string[] fileItem = (string[]) FileList[i];
                // Exact string match against the name cached by GetChangeslists.
                if (fileItem[0] == changelistName)
                {
                    DataRow dr = dt.NewRow();
                    dr[0] = fileItem[1];
                    dr[1] = fileItem[2];
                    dr[2] = fileItem[3];
                    dr[3] = fileItem[4];
                    dr[4] = fileItem[5];
                    dr[5] = fileItem[6];
                    dt.Rows.Add(dr);
                }
            }


            return dt;
        }

        /// <summary>
        /// Rolls back each cached file of the named changelist to the version before its check-in,
        /// with one RollbackFile call per file. Returns an empty string on success, otherwise the
        /// error text. A failing file does not stop the loop, so the other files are still rolled
        /// back.
        /// </summary>
        public string RollBack(string changelistName)
        {
            string results = "";

            SSCMResult returnResult = SSCMAPI.Connect(scmServer, scmPort, scmUser, scmPassword, out context);

            if (returnResult.IsOk())
            {


                for (int i = 0; i < FileList.Count; i++)
                {
                    string[] fileItem = (string[])FileList[i];

                    if (fileItem[0] == changelistName)
                    {
                        // Called for each file after Connect, so every RollbackFile call uses the
                        // configured branch and mainline.
                        SetContext();
                        // A version above 65535 makes Convert.ToUInt16 throw, and
                        // btnRollback_Click catches that exception.
                        uint versionNumber = Convert.ToUInt16(fileItem[4]);
                        // Example: a file checked in as version 5 goes back to version 4. The
                        // comment passed below is the text GetChangeslists looks for to mark a
                        // changelist as rolled back.
                        uint rollbackVersion = versionNumber - 1;

                        SSCMResult result = SSCMAPI.RollbackFile(context, fileItem[1], fileItem[2], "API Rollback for Changelist " + fileItem[0] + ".", rollbackVersion);

                        if (!result.IsOk())
                        {
                            results = "Error while attempting rollback";
                        }

                        
                    }

                }

               

            }
            else {
                results = "There was a problem logging in.";
            }
            // Runs whether or not the login succeeded.
            SSCMAPI.Disconnect(context);

            return results;
        }

        
    }
}
