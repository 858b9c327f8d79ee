/*
 * Main window of the program. On load it reads the configuration, builds an Engine and shows the
 * user's committed changelists, and entering a row shows that changelist's cached files. The
 * Rollback button walks the user through confirmation prompts before calling Engine.RollBack.
 * scmEngine is created only in frmMain_Load, so the row and button handlers depend on the load
 * having found the configuration file. Exceptions in load and rollback are caught and shown in a
 * message box instead of closing the program.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Rollback_Changelist
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Set once in frmMain_Load. It holds the file cache that GetFiles and RollBack read.
        /// </summary>
        private Engine scmEngine;
        
        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                CMConfig config = new CMConfig();
                // The configuration file is looked for in the folder of the executable.
                config.SetPath(Application.StartupPath);
                
                DataTable changelists;

                if(config.Exists()) 
                {
                    scmEngine = new Engine(config);
                    // A failed login ends the process inside this call instead of returning.
                    changelists = scmEngine.GetChangeslists();

                    if(changelists.Rows.Count > 0)
                    {
                        dgvCList.DataSource = changelists;

                        // Columns are addressed by position, in the order Engine creates them:
                        // name, user, date, mismatch, rolled back.
                        dgvCList.Columns[0].Width = 400; //Name
                        dgvCList.Columns[2].Width = 210; //DateCommitted

                        // The hidden mismatch column stays in the data, because btnRollback_Click
                        // reads it as Cells[3].
                        dgvCList.Columns[3].Visible = false;//Is this version current?
                        
                    }
                    else {
                        MessageBox.Show("No committed changelists were returned.\n The user must not have committed changelists in the selected branch." 
                            + Environment.GetEnvironmentVariable("SSCM_USER"));
                        Application.Exit();
                    }
                
                }
                else
                {
                    MessageBox.Show("Configuration file not found!", "Rollback Changelist");
                    Application.Exit();
                }
            }
            catch (Exception ex) {
                // Catches errors such as a non-numeric port thrown by Engine's constructor. The
                // window then stays open with empty grids.
                MessageBox.Show("General Exception reported.\nError reported:\n"+ex.Message, "Rollback Changelist");
            }
        }

        /// <summary>
        /// Fires whenever a row becomes current, so the file grid follows the changelist the user
        /// moves to.
        /// </summary>
        private void dgvCList_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if(dgvCList.Rows.Count > 0)
            {
                if (dgvCList.Columns.Count > 0)
                {
                    if (dgvCList.SelectedRows.Count > 0)
                    {
                        // Cell 0 is the changelist name, read from the row entered, since the
                        // selection may not have moved to it yet. The file list comes from Engine's
                        // cache, with no server call.
                        DataTable files = scmEngine.GetFiles(dgvCList.Rows[e.RowIndex].Cells[0].Value.ToString()); 
 
                        dgvFiles.DataSource = files;

                        dgvFiles.Columns[0].Width = 250;
                        dgvFiles.Columns[1].Width = 250;

                        // Hides the per-file mismatch flag, leaving repository, name, action and
                        // both versions visible.
                        dgvFiles.Columns[5].Visible = false;


                        // Clears the automatic selection of the first file row, since this grid is
                        // for display only.
                        dgvFiles.SelectedRows[0].Selected = false;
                    }
                   
                
                }
            
            }
        
        }

        /// <summary>
        /// Prompts in order: a warning if any file changed after the changelist, then a notice if
        /// it looks already rolled back, then a final confirmation. A No at any step cancels.
        /// Without a mismatch, only the final confirmation is shown.
        /// </summary>
        private void btnRollback_Click(object sender, EventArgs e)
        {
            try
            {
                String rollbackError = "";
                DialogResult result;

                // Compares against the exact "true" text Engine writes. Example: a changelist
                // whose file went from version 5 to 7 takes this branch.
                if (dgvCList.SelectedRows[0].Cells[3].Value.ToString().Equals("true"))
                {

                    result = MessageBox.Show("You are about to rollback a changelist whose changes are not the most current.\nAny changes made by the changelist and after it will be lost.\nAre you sure?",
                        "Rollback Changelist", MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {

                        // "Yes" is set only when a file's history comment is this changelist's
                        // rollback comment; otherwise the cell is empty and the test fails. This
                        // prompt is reached only after the mismatch warning is accepted.
                        if(dgvCList.SelectedRows[0].Cells[4].Value.Equals("Yes")){

                            result = MessageBox.Show("It appears that this changelist has already been rolled back.\nContinue?",
                        "Rollback Changelist", MessageBoxButtons.YesNo);

                            if (result == DialogResult.Yes)
                            {

                                result = MessageBox.Show("You are about to rollback changes. This rollback is not atomic and there is no undo available.\nDo you want to continue?",
                                    "Rollabck Changelist", MessageBoxButtons.YesNo);

                                if (result == DialogResult.Yes)
                                {
                                    // An empty result means every file rolled back; any other text
                                    // is Engine's error.
                                    rollbackError = scmEngine.RollBack(dgvCList.SelectedRows[0].Cells[0].Value.ToString());

                                    if (rollbackError.Equals(""))
                                    {
                                        MessageBox.Show("File Rolled Back", "Rollback Changelist");
                                    }
                                    else
                                    {
                                        MessageBox.Show("File was not Rolled Back." + rollbackError);
                                    }
                                }
                            }

                        }
                        else{

                            result = MessageBox.Show("You are about to rollback changes. This rollback is not atomic and there is no undo available.\nDo you want to continue?", 
                            "Rollabck Changelist", MessageBoxButtons.YesNo);

                            if (result == DialogResult.Yes)
                            {
                                rollbackError = scmEngine.RollBack(dgvCList.SelectedRows[0].Cells[0].Value.ToString());

                                if (rollbackError.Equals(""))
                                {
                                    MessageBox.Show("File Rolled Back", "Rollback Changelist");
                                }
                                else
                                {
                                    MessageBox.Show("File was not Rolled Back." + rollbackError);
                                }
                            }

                        }
                    }
                }
                else
                {
                    // Without a mismatch, the rolled-back check is skipped and the code goes
                    // straight to the final confirmation.
                    result = MessageBox.Show("You are about to rollback changes. This rollback is not atomic and there is no undo available.\nDo you want to continue?", 
                        "Rollabck Changelist", MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {
                        rollbackError = scmEngine.RollBack(dgvCList.SelectedRows[0].Cells[0].Value.ToString());

                        if (rollbackError.Equals(""))
                        {
                            MessageBox.Show("File Rolled Back", "Rollback Changelist");
                        }
                        else
                        {
                            MessageBox.Show("File was not Rolled Back." + rollbackError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors such as no row being selected, where SelectedRows[0] throws.
                MessageBox.Show("General Exception reported.\nError reported:\n" + ex.Message, "Rollback Changelist");
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
