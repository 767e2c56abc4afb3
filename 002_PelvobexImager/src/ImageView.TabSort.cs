using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.WinForms;
using Leadtools.ImageProcessing;
using Pelvobex.Imager;

using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO.Pipes;
using Leadtools.ImageProcessing.Effects;

using System.Runtime.InteropServices.ComTypes;

namespace Pelvobex.Imager
{
    [ClassInterface(ClassInterfaceType.None)]
    [System.Security.Permissions.EnvironmentPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Unrestricted = true)]
    public partial class ImageView : Form
    {
        ImageViewRegistry reg;
        private int StartOfRemoteFileGroup;
        private bool firstInstanceOfGroup;
        private bool stopRequest;
        private bool exitAfterInit;
        private bool firstOfGroup;
        private Log log;
        private Cursor zoomIn, zoomOut;
        private bool windowsPrintRequest;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        internal TabControl tabControl;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel StatusText;
        private ToolStripMenuItem autoSortTabsToolStripMenuItem;
        private Timer firstOfAGroupTimer;
        private bool autoTabsort;

        // Sorts the tabs of the current file group by file name, recognising leading month names.
        private void tabSort()
        {
            
            try
            {
                if (!autoTabsort)
                {
                    // With automatic sorting off, the whole tab set is treated as one group and
                    // sorted from the first tab.
                    StartOfRemoteFileGroup = 0;
                }

                int numTabs = this.tabControl.TabCount;
                // Only tabs at or after StartOfRemoteFileGroup take part; earlier tabs belong to
                // previous groups and are left in place.
                int numberToSort = numTabs - StartOfRemoteFileGroup;

                // Zero or one tab needs no ordering, so layout is resumed and the method returns
                // before the cursor or status text change.
                if (numberToSort < 2)
                {
                    tabControl.ResumeLayout();
                    return;
                }

                #region sort
                this.Cursor = Cursors.WaitCursor;

                string origStatus = StatusText.Text;

                StatusText.Text = "Group Sort in progress";
                // Refreshing forces the status text to paint before the sort blocks the UI thread.
                statusStrip.Refresh();
                this.Refresh();

               // Setting up the tab arrays
                TabPage[] takenTabPages = new TabPage[numberToSort];
                string[] myFileNames = new string[numberToSort];
                string[] origSorted = new string[numberToSort];

                int tabCtr0 = StartOfRemoteFileGroup;
                int tabCtr = 0;
                while (tabCtr0 < numTabs)
                {
                    takenTabPages[tabCtr] = this.tabControl.TabPages[tabCtr0];   
                    // The tooltip holds the file path; the name without extension is the sort key,
                    // and origSorted keeps the current order for comparison.
                    origSorted[tabCtr] = myFileNames[tabCtr] = Path.GetFileNameWithoutExtension(takenTabPages[tabCtr].ToolTipText);
                    tabCtr0++; tabCtr++;
                }

                // Sort the array with the month name recognition
                myFileNames = SheetSort.SortString(Sort.SortString(myFileNames));
                // Tabs are only rebuilt when the sorted order differs from the current one, so an
                // already ordered group skips the remove and insert work.
                bool needToSort = false;


                // Loop thru the original filenames and compare with sorted filenames;
                // if the two don't match, a sort is needed.

                for (int i = 0; i < myFileNames.Length; i++)
                {
                    if (!origSorted[i].EqualsString(myFileNames[i], true))
                    {
                        needToSort = true;
                        break;
                    }
                }

                // If a sort is needed, loop through the count of items starting at 
                // StartofRemoteGroup, remove each index.  Then insert the tabs in the
                // order of the sorted filenames. Did this using the index to save time.
                try
                {
                    if (needToSort)
                    {
                        tabControl.SuspendLayout();

                        // Removes from the end down to StartOfRemoteFileGroup so each RemoteAt
                        // index stays valid; removing upward would shift later pages into already
                        // visited slots. With 7 tabs and a group starting at 4, indexes 6, 5 and 4
                        // are removed.
                        for (int i = numTabs; i > StartOfRemoteFileGroup; i--)
                        {
                            tabControl.TabPages.RemoveAt(i - 1);
                        }

                        for (int i = 0; i < numberToSort; i++)
                        {
                            for (int j = 0; j < numberToSort; j++)
                            {
                                // Tabs are matched back by file name without extension, compared
                                // case-insensitively; the first match not yet reinserted wins, so
                                // two tabs whose names differ only in extension or case each come
                                // back once.
                                if (!tabControl.TabPages.Contains(takenTabPages[j]) && myFileNames[i].EqualsString(Path.GetFileNameWithoutExtension(takenTabPages[j].ToolTipText), true))
                                {
                                    // Inserting at StartOfRemoteFileGroup + i places pages in
                                    // sorted order after the untouched earlier tabs, which keep
                                    // their positions.
                                    this.tabControl.TabPages.Insert(StartOfRemoteFileGroup + i, takenTabPages[j]);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while moving tabs is reported but the method still goes on to
                    // restore selection, layout and status.
                    MessageBox.Show("Error in tab sort do sort. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // release resources
                takenTabPages = null;
                myFileNames = null;
                #endregion

                // Set the visible tab to the last tab in the group so the RemoteFile can get the first tab
                this.tabControl.SelectedIndex = this.tabControl.TabCount - 1;

                tabControl.ResumeLayout();

                this.Cursor = Cursors.Default;
                StatusText.Text = origStatus;
            }
            catch(Exception ex)
            {
                MessageBox.Show("Error in tab sort. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on every exit, including the early return and errors, so the wait cursor is
                // never left showing.
                this.Cursor = Cursors.Default;
            }
        }


        #region local methods

        private void firstInstanceTimer_Tick(object sender, EventArgs e)
        {
            firstInstanceOfGroup = false;
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TabPage tp = tabControl.SelectedTab;
            RichTextBox rtb = getTextBox(tp);
            if (rtb.SelectedText.Length > 0)
                Clipboard.SetText(rtb.SelectedText);
        }

        private void toolStripDropDownCancelButton_Click(object sender, EventArgs e)
        {
            // Only raises the flag; long-running work is expected to poll stopRequest and stop
            // itself.
            stopRequest = true;
        }

        /// <summary>
        /// Toggles the flag and keeps the menu check mark in step with it.
        /// </summary>
        void autoSortTabsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(autoTabsort)
            {
                autoTabsort = false;
                autoSortTabsToolStripMenuItem.Checked = false;
            }
            else
            {
                autoTabsort = true;
                autoSortTabsToolStripMenuItem.Checked = true;
            }
        }

        private void firstOfAGroupTimer_Tick(object sender, EventArgs e)
        {
            firstOfGroup = false;
            // One-shot timer: stopping it after clearing firstOfGroup keeps later ticks from
            // firing.
            firstOfAGroupTimer.Stop();
        }

        #endregion

        [System.Security.Permissions.EnvironmentPermission(System.Security.Permissions.SecurityAction.Demand, Unrestricted = true)]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();

                    // If the ImageView is loaded from Print from Windows then it should have its own copy of the cursors.
                    // otherwise, it will use the shared copy. Don't dispose it or it will be disposed on the form that has
                    // been loaded.
                    if (!windowsPrintRequest && !exitAfterInit)
                    {
                        if (zoomOut != null)
                            zoomOut.Dispose();
                        if (zoomIn != null)
                            zoomIn.Dispose();
                    }
                    // reg and log are disposed only when components is non-null.
                    reg.Dispose();
                    log.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
