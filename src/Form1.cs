/*
 * Keeps a list of up to 32 video conference devices, logs into each through the vcUtiClr wrapper,
 * and runs firmware upgrades, phonebook import and export, and log export against the checked
 * rows. The list view is the shared state: a row's index is also the device slot passed to
 * vcUApiOBJs and the index into Passwords and FWUpgradeAbortWaiting. Its status and Processing
 * texts act as the locks that decide which rows may be checked, deleted or given new work. Button
 * handlers on the UI thread start worker threads, which talk to the devices and marshal list
 * changes back through Invoke; each worker registers in Threads and ThreadRunning under ThreadLock
 * and removes its own entry when done. Upgrade progress arrives separately over one Socket.IO
 * connection per device, and a background loop re-logs devices that reboot, while the device list
 * persists in VC.bin with passwords protected for the current Windows user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using vcUtiClr;
using SocketIOClient;
using SocketIOClient.Messages;


namespace VCUtility
{
    public partial class Form1 : Form
    {
        private Button buttonAdd;
        private TabPage tabPageMaintenance;
        private TabPage tabPagePhonebook;

        private TextBox textBoxPassword;
        private Label labelPassword;

        private Label labelIP;
        private TextBox textBoxIP;

        /// <summary>
        /// Created here rather than in InitializeComponent and attached to groupBoxListVC in the
        /// constructor. The nine columns added in LoginAll fix the SubItems indices used
        /// everywhere: 1 name, 2 status, 3 model, 4 device name, 5 firmware version, 6 IP, 7 MAC, 8
        /// processing text.
        /// </summary>
        private CustomListView listViewVCList = new CustomListView();
        private GroupBox groupBoxListVC;
        private Button buttonSelectAll;

        private GroupBox groupBoxLogin;
        

        private GroupBox groupBoxFirmwareUpgrade;
        private Button buttonSelectFirmwareFile;
        private TextBox textBoxFirmwarePath;
        private Button buttonUpgradeAbort;
        private Button buttonFirmwareUpgrade;
        private Button buttonDeleteVC;

        /// <summary>
        /// Parallel to the list rows: Passwords[i] belongs to row i, so every row added appends
        /// here and every row removed removes the same index.
        /// </summary>
        private List<String> Passwords = new List<string>();

        /// <summary>
        /// Row whose Specific Name is being edited in textBoxEdit, or -1 before any edit has been
        /// opened; set by a double click and read by every commit handler.
        /// </summary>
        private int SelectedRowNumber;

        /// <summary>
        /// Count of per-device firmware upgrade and log export jobs in flight. The dispatch loops
        /// wait while it is 3 or more, and workers change it only through Interlocked.
        /// </summary>
        private int DeviceProcessingCounter;
        private TextBox textBoxSpecificName;
        private Label labelSpecificName;

        /// <summary>
        /// Worker threads started by this form, kept index-aligned with ThreadRunning. Both lists
        /// change only under ThreadLock, and a worker removes its own entry by matching
        /// ManagedThreadId before it returns.
        /// </summary>
        private List<Thread> Threads = new List<Thread>();
        /// <summary>
        /// Run flag per entry in Threads. LogExportApplyOneDevice sets its progress thread's flag
        /// to false, which is the signal for ShowApplyProgress to stop polling.
        /// </summary>
        private List<bool> ThreadRunning = new System.Collections.Generic.List<bool>();
        private TabControl tabControl;
        private TabPage tabPageLog;
        private GroupBox groupBoxImportExportPB;
        private Button buttonApplyPB;
        private TextBox textBoxPBPath;
        private Button buttonPBExport;
        private Button buttonPBImport;
        private GroupBox groupBoxExportLog;
        private Button buttonSelectLogPath;
        private TextBox textBoxExportLogPath;
        private Button buttonExportLog;
        private TextBox textBoxEdit;
        /// <summary>
        /// Folder under the common application data folder holding VC.bin, the per-IP log files and
        /// the library's debug output.
        /// </summary>
        private String ProgramDataPath;


        /// <summary>
        /// Confirmation dialog shown when closing while a device is uploading firmware; a new one
        /// is created on every close attempt.
        /// </summary>
        private FormMessageBox ConfirmMessageBox;
        /// <summary>
        /// Set only by CheckCloseFormYes, so the close it triggers is not intercepted again by
        /// Form1_FormClosing.
        /// </summary>
        private Boolean ApplicationExit;


        /// <summary>
        /// One Socket.IO client per logged-in device, found by IP rather than by row index. Entries
        /// are appended on first login and replaced in place when ReLogin passes the slot already
        /// holding that IP.
        /// </summary>
        private List<CustomSocketIO> Sockets = new List<CustomSocketIO>();
        /// <summary>
        /// Single wrapper instance for all devices. Its calls take the row index as the device
        /// slot, so row indices and library slots must stay aligned.
        /// </summary>
        private vcUtiClrApi vcUApiOBJs = new vcUtiClrApi();
        /// <summary>
        /// Progress bars currently placed over column 8, each named by its device IP so that
        /// RemoveByKey and the update loops can find it.
        /// </summary>
        private List<CustomProgressBar> ProgressBars = new List<CustomProgressBar>();
        /// <summary>
        /// Per-row request to drop a device still queued for firmware upgrade: set by the Abort
        /// button while the row shows Waiting and consumed by the throttle loop in FirmwareUpgrade.
        /// The size of 32 matches the device limit.
        /// </summary>
        private bool[] FWUpgradeAbortWaiting = new Boolean[32];
        /// <summary>
        /// Makes abort requests run one at a time against the library.
        /// </summary>
        private readonly object FWUpgradeAbortLock = new object();

        /// <summary>
        /// Serializes appends to the log files coming from several worker threads.
        /// </summary>
        private readonly object WriteLogLock = new object();
        /// <summary>
        /// Guards Threads and ThreadRunning together so that their indices stay aligned.
        /// </summary>
        private readonly object ThreadLock = new object();

        /// <summary>
        /// nBar 1 asks for the vertical scroll bar. The click mapping in listViewVCList_MouseDown
        /// treats the result as a count of rows scrolled, each 16 pixels high.
        /// </summary>
        [DllImport("user32.dll")] //捲動條位置
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);

        /// <summary>
        /// Finishes the layout the designer does not cover, wires events, loads the saved devices
        /// and starts the relogin loop.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            //設定 Child 位置及屬性
            listViewVCList.Parent = groupBoxListVC;
            listViewVCList.CheckBoxes = true;
            listViewVCList.GridLines = true;
            listViewVCList.Location = new System.Drawing.Point(16, 50);
            listViewVCList.Name = "listViewVCList";
            listViewVCList.Size = new System.Drawing.Size(840, 151);
            listViewVCList.TabIndex = 0;
            listViewVCList.UseCompatibleStateImageBehavior = false;
            listViewVCList.View = System.Windows.Forms.View.Details;
            // Overrides the designer's position for the group box; listViewVCList_MouseDown reads
            // this location when placing textBoxEdit.
            this.groupBoxListVC.Location = new System.Drawing.Point(50, 150);

            // Closing is routed through Form1_FormClosing, which may cancel it.
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            // A click on the form, a tab page or a group box commits an open name edit. Each
            // surface needs its own subscription, because clicks on a child control are raised on
            // that control and not on the form.
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);

            tabPageMaintenance.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);
            tabPageLog.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);
            tabPagePhonebook.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);

            groupBoxLogin.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);

            groupBoxFirmwareUpgrade.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);
            groupBoxImportExportPB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);
            groupBoxExportLog.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);
            groupBoxListVC.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Form_MouseClick);

            // Double clicks here open the in-place editor for the Specific Name column.
            listViewVCList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewVCList_MouseDown);
            // Keeps progress bars aligned with column 8 while columns are resized.
            listViewVCList.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.lvt_ColumnWidthChanging);
            // Vetoes checkbox changes on rows that are busy.
            listViewVCList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewVCList_ItemCheck);

            // Enter and loss of focus both commit the edited name.
            textBoxEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Edit_KeyboardEnter);
            textBoxEdit.LostFocus += new System.EventHandler(this.Edit_LostFocus);
            //註冊事件

            ApplicationExit = false;
            // Must be set before LoginAll, which reads VC.bin from this folder.
            ProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Contoso VCUtility";

            // LoginAll also adds the list columns and calls vcUti_init, so it runs before any
            // other library call.
            LoginAll();


            vcUApiOBJs.vcUti_setDbgLocat(ProgramDataPath + "\\");

            // -1 means no edit is open yet, so the click and focus handlers do nothing.
            SelectedRowNumber = -1;
            // No row starts with an abort request.
            for (Int32 i = 0; i < 32; i++)
            {
                FWUpgradeAbortWaiting[i] = false;
            }


            // Runs for the life of the program; it is stopped only by the thread abort in
            // LogoutAll.
            Thread ThreadReLogin = new Thread(() =>
            {
                ThreadRelogin();
            });
            lock (ThreadLock)
            {
                ThreadRunning.Add(true);
                Threads.Add(ThreadReLogin);
            }
            ThreadReLogin.Start();

        }



        /// <summary>
        /// Lets the window close after logging out every device, unless some row is uploading
        /// firmware.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {

            ConfirmMessageBox = new FormMessageBox(this);

            // A close started from CheckCloseFormYes has already logged out, so it passes straight
            // through.
            if (ApplicationExit == true)
            {
                e.Cancel = false;
                return;
            }

            Boolean IsUploading = false;

            // Only the exact status UPLOADING holds the window open; rows showing UPDATING or
            // Waiting... do not.
            for(Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                if(listViewVCList.Items[i].SubItems[2].Text == "UPLOADING")
                {
                    IsUploading = true;
                    break;
                }
            }

            if (IsUploading == true)
            {
                // The close is cancelled after the dialog is shown, so the window stays open with
                // every session still live.
                ConfirmMessageBox.Show();
                e.Cancel = true; //將事件狀態改為show cancel
                return;
            }

            // Logs out every session and aborts the worker threads before the window goes away.
            LogoutAll();

        }

        /// <summary>
        /// Double click opens textBoxEdit over the clicked row's Specific Name cell; any other
        /// press commits an edit that is open.
        /// </summary>
        void listViewVCList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ListView MyLV = sender as ListView;

            // With no rows there is nothing to edit or commit.
            if (MyLV.Items.Count == 0)
                return;

            // e.Clicks is 2 only on the second press of a double click; single presses take the
            // commit branch below.
            if (e.Clicks == 2)
            {
                Int32 ScrollPosition = GetScrollPos(MyLV.Handle, 1); //捲動條位置

                // Assumes a 24-pixel header and 16-pixel rows. Example: e.Y of 60 with no
                // scrolling gives (60 - 24) / 16 = 2, the third row; e.Y of 40 with 5 rows
                // scrolled gives (40 - 24 + 80) / 16 = 6.
                SelectedRowNumber = (e.Y - 24 + ScrollPosition * 16) / 16;
                // A click below the last row computes an index past the end and opens no editor,
                // though SelectedRowNumber keeps that value.
                if(SelectedRowNumber < MyLV.Items.Count)
                {
                    // X is 52 pixels in, just past the 50-pixel No. column. Y puts the box on the
                    // row's line: row 6 with 5 rows scrolled gives 24 + 16 * 1 = 40, plus the list
                    // and group box offsets.
                    Int32 XUpperLeft = 52 + MyLV.Location.X + groupBoxListVC.Location.X,
                          YLowerLeft = 24 + 16 * (SelectedRowNumber - ScrollPosition) + MyLV.Location.Y + groupBoxListVC.Location.Y;

                    textBoxEdit.Visible = true;
                    textBoxEdit.Location = new System.Drawing.Point(XUpperLeft, YLowerLeft);
                    // The editor starts with the current name, fully selected so typing replaces
                    // it.
                    textBoxEdit.Text = MyLV.Items[SelectedRowNumber].SubItems[1].Text;
                    textBoxEdit.Select(0, textBoxEdit.Text.Length); //反白
                    textBoxEdit.Select();
                }

            }
            else if (SelectedRowNumber > -1)
            {
                // An empty edit keeps the old name, though VC.bin is still rewritten.
                if (textBoxEdit.Text.Length > 0 && SelectedRowNumber < listViewVCList.Items.Count)
                {
                    listViewVCList.Items[SelectedRowNumber].SubItems[1].Text = textBoxEdit.Text;
                }
                // Hiding the box does not reset SelectedRowNumber.
                textBoxEdit.Visible = false;

                UpdateVCListFile();
            }  
          

        }

        /// <summary>
        /// Enter commits the edit the same way the click handlers do; other keys are left to the
        /// text box.
        /// </summary>
        void Edit_KeyboardEnter(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // 檢查按下的鍵是否為 Enter，如果是則取出 TextBox 的內容
            if (e.KeyCode == Keys.Return && SelectedRowNumber > -1)
            {
                // The row index is checked again because rows may have been deleted since the
                // editor opened.
                if (textBoxEdit.Text.Length > 0 && SelectedRowNumber < listViewVCList.Items.Count)
                {
                    listViewVCList.Items[SelectedRowNumber].SubItems[1].Text = textBoxEdit.Text;
                }
                textBoxEdit.Visible = false;

                UpdateVCListFile();
            }
        }

        /// <summary>
        /// Shared by the form, the tab pages and the group boxes. SelectedRowNumber is not reset
        /// after a commit, so each later click copies textBoxEdit.Text into the same row again and
        /// rewrites VC.bin.
        /// </summary>
        private void Form_MouseClick(object sender, MouseEventArgs e)
        {
            if (SelectedRowNumber > -1)
            {
                if (textBoxEdit.Text.Length > 0 && SelectedRowNumber < listViewVCList.Items.Count)
                {
                    listViewVCList.Items[SelectedRowNumber].SubItems[1].Text = textBoxEdit.Text;
                }
                textBoxEdit.Visible = false;

                UpdateVCListFile();
            }
        }


        /// <summary>
        /// Commits when the edit box loses focus, for example when the user clicks another control.
        /// </summary>
        void Edit_LostFocus(object sender, System.EventArgs e)
        {
            if (SelectedRowNumber > -1)
            {
                if (textBoxEdit.Text.Length > 0 && SelectedRowNumber < listViewVCList.Items.Count)
                {
                    listViewVCList.Items[SelectedRowNumber].SubItems[1].Text = textBoxEdit.Text;
                }
                textBoxEdit.Visible = false;

                UpdateVCListFile();
            }
        }


        //用來調整Child寬度
        void lvt_ColumnWidthChanging(object sender, System.Windows.Forms.ColumnWidthChangingEventArgs e)
        {
            // Each child control is matched to a row by comparing its Name with the row's IP, then
            // moved onto that row's column 8 bounds.
            foreach (System.Windows.Forms.Control c in listViewVCList.Controls)
            {
                for (int i = 0; i < listViewVCList.Items.Count; i++)
                {
                    if (listViewVCList.Items[i].SubItems[6].Text == c.Name)
                    {
                        Rectangle subItemRect = listViewVCList.Items[i].SubItems[8].Bounds;
                        c.SetBounds(subItemRect.X, subItemRect.Y, subItemRect.Width, subItemRect.Height);
                    }
                }                   
            }
        }

        /// <summary>
        /// Keeps rows that are busy from being checked or unchecked. Setting NewValue back to
        /// CurrentValue cancels the change, which also applies to the assignments made by Select
        /// All.
        /// </summary>
        private void listViewVCList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            for(Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                if (listViewVCList.Items[i].SubItems[2].Text == "Busy" && e.Index == i)
                {
                    // Index 0 is the Maintenance tab, so a Busy device cannot be picked for
                    // firmware upgrade but can be picked for phonebook or log work.
                    if (tabControl.SelectedIndex == 0)
                    {
                        e.NewValue = e.CurrentValue;
                        break;
                    }
                }
                else if((listViewVCList.Items[i].SubItems[2].Text != "Connected" && listViewVCList.Items[i].SubItems[2].Text != "Disconnect") ||
                        listViewVCList.Items[i].SubItems[8].Text.Contains("Processing"))
                {
                    // Any status other than Connected or Disconnect, such as logging...,
                    // Waiting..., UPLOADING or REBOOTING, or a running export shown in column 8,
                    // freezes the box.
                    if (e.Index == i)
                    {
                        e.NewValue = e.CurrentValue;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Adds a device row, starts its login on a worker thread and appends it to VC.bin; a
        /// hidden command in the IP box toggles library debug output instead.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            String[] SplitString;
            Int32 FunctionIndex;

            // Typing DebugMessage followed by a number, for example DebugMessage 3, turns on
            // library debug mode 3 instead of adding a device; numbers of 32 and above are
            // ignored.
            if(textBoxIP.Text.Contains("DebugMessage"))
            {
                SplitString = textBoxIP.Text.Split(' ');
                FunctionIndex = Int32.Parse(SplitString[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                if (FunctionIndex < 32)
                {
                    vcUApiOBJs.vcUti_enabDbgMod(FunctionIndex);
                }

                return;
            }

            // 32 matches the fixed per-row arrays and the line limit applied when VC.bin is read.
            if (listViewVCList.Items.Count >= 32)
            {
                MessageBox.Show("The maximum device number has been reached, can not add new device.");
                return;
            }

            // All three fields are required; nothing is trimmed, so a single space counts as
            // filled.
            if (textBoxSpecificName.Text.Length == 0 || textBoxIP.Text.Length == 0 || textBoxPassword.Text.Length == 0)
            {
                MessageBox.Show("Please make sure you fill all the fields");
                return;
            }

            // Duplicates are found by exact text comparison of the IP and name columns with the
            // typed values.
            for(Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                if (listViewVCList.Items[i].SubItems[6].Text == textBoxIP.Text)
                {
                    MessageBox.Show("IP repeated.");
                    return;
                }
                else if (listViewVCList.Items[i].SubItems[1].Text == textBoxSpecificName.Text)
                {
                    MessageBox.Show("Specific Name repeated.");
                    return;
                }
            }     
                


            //UI調整
            String[] arrListStr = new string[9];
            System.Windows.Forms.ListViewItem itm;
            // The No. column is one-based; UpdateVCListFile renumbers all rows after edits and
            // deletes.
            arrListStr[0] = (listViewVCList.Items.Count + 1).ToString();
            arrListStr[1] = textBoxSpecificName.Text;
            // logging... keeps the row's checkbox locked in listViewVCList_ItemCheck until Login
            // reports the outcome.
            arrListStr[2] = "logging...";
            arrListStr[3] = "";
            arrListStr[4] = "";
            arrListStr[5] = "";
            arrListStr[6] = textBoxIP.Text;
            arrListStr[7] = "";
            arrListStr[8] = "";
            itm = new System.Windows.Forms.ListViewItem(arrListStr);
            listViewVCList.Items.Add(itm);
            // Lets the status cell take its own ForeColor, such as red when an abort is refused.
            listViewVCList.Items[listViewVCList.Items.Count - 1].UseItemStyleForSubItems = false;
            // Appended at the same index as the new row, keeping Passwords aligned with the list.
            Passwords.Add(textBoxPassword.Text);

            // Copied into locals so the worker uses the values at click time; tmpIndex is the new
            // row's index and becomes its device slot in the library.
            String tmpIP = textBoxIP.Text, tmpPassword = textBoxPassword.Text;
            Int32 tmpIndex = listViewVCList.Items.Count - 1;
            Thread ThreadLogin = new Thread(() =>
            {
                Login(tmpIP, tmpPassword, tmpIndex, true);
            });
            lock (ThreadLock)
            {
                ThreadRunning.Add(true);
                Threads.Add(ThreadLogin);
            }
            ThreadLogin.Start();


            // The folder is created on first use; LoginAll only reads the file when it already
            // exists.
            if (!Directory.Exists(ProgramDataPath))
            {
                Directory.CreateDirectory(ProgramDataPath);
            }
            // Appends rather than rewrites. Spaces become %20 so that each line splits into
            // exactly three fields on single spaces, and the password is escaped before it is
            // protected, the reverse of the order LoginAll uses to read it.
            using (StreamWriter sw = File.AppendText(ProgramDataPath + "\\VC.bin"))
            {
                string SpecificNameTemp = textBoxSpecificName.Text.Replace(" ", "%20");
                string IPAddress = textBoxIP.Text.Replace(" ", "%20");
                string Password = ProtectPassword(textBoxPassword.Text.Replace(" ", "%20"));

                sw.WriteLine(SpecificNameTemp + " " + IPAddress + " " + Password);
            }

        }

        /// <summary>
        /// Only .dat files are offered; the chosen path is shown read-only and also supplies the
        /// model code checked in buttonFirmwareUpgrade_Click.
        /// </summary>
        private void buttonSelectFWFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog opendlg = new OpenFileDialog();
            opendlg.Filter = "Binary Files|*.dat";
            opendlg.Title = "Select file";           
            opendlg.InitialDirectory = ".\\";
            
            if (opendlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxFirmwarePath.Text = opendlg.FileName;
            }

        }

        /// <summary>
        /// Each assignment raises ItemCheck, so rows locked there stay unchecked.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                listViewVCList.Items[i].Checked = true;
            }
        }


        /// <summary>
        /// Removes the checked rows that are idle, closes their sockets, rewrites VC.bin and then
        /// logs every remaining device in again under its new index.
        /// </summary>
        private void buttonDeleteVC_Click(object sender, EventArgs e)
        {
            // Refuses the whole delete if any row, checked or not, is logging in, upgrading or
            // exporting, because removing rows shifts the indices those workers use.
            for(Int32 i = listViewVCList.Items.Count - 1; i >= 0; i--)
            {
                if (listViewVCList.Items[i].SubItems[8].Text.Contains("Processing") ||
                    listViewVCList.Items[i].SubItems[2].Text == "UPLOADING" ||
                    listViewVCList.Items[i].SubItems[2].Text.Contains("UPDATING") ||
                    listViewVCList.Items[i].SubItems[2].Text.Contains("logging"))
                {
                    MessageBox.Show("You can not delete VC device when logging in, firmware upgrading or log exporting.");
                    return;
                }
            }


            //防止不盡之ItemCheck進入亂刪
            buttonDeleteVC.Enabled = false;


            // Walks backwards so that removing row i does not shift the rows still to be visited.
            for (Int32 i = listViewVCList.Items.Count - 1; i >= 0; i--)
            {
                if (listViewVCList.Items[i].Checked == true)
                {
                    // Rows in any other status, such as REBOOTING or Waiting..., are left in place
                    // even when checked.
                    if(listViewVCList.Items[i].SubItems[2].Text == "Busy" ||
                        listViewVCList.Items[i].SubItems[2].Text == "Connected" ||
                        listViewVCList.Items[i].SubItems[2].Text == "Disconnect")
                    {
                        if(listViewVCList.Items[i].SubItems[2].Text == "Busy" ||
                           listViewVCList.Items[i].SubItems[2].Text == "Connected")
                        {
                            // The row's socket, found by IP, is closed and removed from Sockets; a
                            // Disconnect row has no open session to close.
                            for (Int32 j = 0; j < Sockets.Count; j++)
                            {
                                if(listViewVCList.Items[i].SubItems[6].Text == Sockets[j].IP)
                                {
                                    String Port = "80";
                                    SocketIO(listViewVCList.Items[i].SubItems[6].Text, Passwords[i], Port, "logout delete socketio", j, listViewVCList.Items[i].ImageKey);
                                }
                            }
                        } 

                        // Removes any progress bar named by this IP.
                        listViewVCList.Controls.RemoveByKey(listViewVCList.Items[i].SubItems[6].Text);

                        // Row and password are removed at the same index to keep the two lists
                        // aligned.
                        listViewVCList.Items[i].Remove();
                        Passwords.RemoveAt(i);

                    }

                }

            }



            // Writes the remaining rows and renumbers the No. column.
            UpdateVCListFile();

            // Library slots are cleared and each remaining row logged in again, since a row's
            // device slot equals its index and those indices have just shifted down.
            vcUApiOBJs.vcUti_resetMemory();

            for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                Int32 tmpIndex = i;
                String IP = "";

                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() => { IP = listViewVCList.Items[tmpIndex].SubItems[6].Text; }));
                }
                else
                {
                    IP = listViewVCList.Items[tmpIndex].SubItems[6].Text;
                }

                // Rows still rebooting are left to ThreadRelogin. Login is called with
                // ConnectSocketIO false because the device's socket, kept by IP, is still open.
                if (!listViewVCList.Items[i].SubItems[2].Text.Contains("REBOOTING"))
                {
                    Thread ThreadLogin = new Thread(() =>
                    {
                        Login(IP, Passwords[tmpIndex], tmpIndex, false);
                    });
                    lock (ThreadLock)
                    {
                        ThreadRunning.Add(true);
                        Threads.Add(ThreadLogin);
                    }
                    ThreadLogin.Start();
                }

                CustomProgressBar myProgressBar = new CustomProgressBar();


                if (listViewVCList.Items[i].SubItems[2].Text == "UPLOADING" || listViewVCList.Items[i].SubItems[2].Text == "UPDATING")
                {
                    listViewVCList.Items[i].SubItems.Add("ProgressBar");
                    Rectangle subItemRect = listViewVCList.Items[i].SubItems[8].Bounds;

                    myProgressBar.SetBounds(subItemRect.X, subItemRect.Y, subItemRect.Width, subItemRect.Height);
                    myProgressBar.Minimum = 0;
                    myProgressBar.Maximum = 100;
                    myProgressBar.Value = 0;
                    myProgressBar.Name = listViewVCList.Items[i].SubItems[6].Text;
                    listViewVCList.Controls.Add(myProgressBar);

                    ProgressBars.Add(myProgressBar);
                }

            }

            //防止刪完立刻開啟deleteList時進入ItemCheck事件
            timerEnableDeleteButton.Start();
        }

        /// <summary>
        /// For each checked row, starts an abort of an upload in progress or flags a row that is
        /// still queued, then blocks the button for a second.
        /// </summary>
        private void buttonUpgradeAbort_Click(object sender, EventArgs e)
        {
            for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                Int32 tmpIndex = i;

                if (listViewVCList.Items[i].Checked == true)
                {
                    // Only uploads are aborted through the library, each on its own thread.
                    if (listViewVCList.Items[i].SubItems[2].Text == "UPLOADING")
                    {                        
                        Boolean IsOver80 = false;
                        for(Int32 j = 0; j < ProgressBars.Count; j++)
                        {
                            if (listViewVCList.Items[i].SubItems[6].Text == ProgressBars[j].Name)
                            {
                                // The bar is matched by IP; a value of exactly 80 can still be
                                // aborted.
                                if (ProgressBars[j].Value > 80)
                                {
                                    IsOver80 = true; //怕load firmware 途中按下Logout會中斷load 因此此處要限制 80% 之後不能中斷
                                }
                            }
                        }                        
                        if (IsOver80)
                            continue;

                        Thread ThreadFWUpgradeAbort = new Thread(() =>
                        {
                            AbortFirmwareUpgrade(tmpIndex);
                        });
                        lock (ThreadLock)
                        {
                            Threads.Add(ThreadFWUpgradeAbort);
                            ThreadRunning.Add(true);
                        }
                        ThreadFWUpgradeAbort.Start();
                    }

                    // A row still queued shows Waiting...; this flag lets FirmwareUpgrade drop it
                    // while it waits for a free slot.
                    if (listViewVCList.Items[i].SubItems[2].Text.Contains("Waiting"))
                    {
                        FWUpgradeAbortWaiting[i] = true;
                    }
                }

            }

            //避免按鈕沒次按按一秒內會重覆進入
            buttonUpgradeAbort.Enabled = false;
            // The timer interval is 1000 ms; its tick re-enables the button and stops the timer.
            timerEnableAbortButton.Start();
        }

        /// <summary>
        /// Queues every checked, connected and idle row whose model code matches the firmware file,
        /// then hands the queue to one dispatcher thread.
        /// </summary>
        private void buttonFirmwareUpgrade_Click(object sender, EventArgs e)
        {
            if (textBoxFirmwarePath.Text == "")
                return;

            String FWModelName = "";

            // The model code is the two characters starting 12 from the end of the path. Example:
            // a path ending QX123456.dat gives QX. Paths of 14 characters or fewer leave the code
            // empty.
            if(textBoxFirmwarePath.Text.Length > 14)
            {
                FWModelName = textBoxFirmwarePath.Text.Substring(textBoxFirmwarePath.Text.Length - 12, 2);
            }


            List<Int32> CheckedDevices = new List<Int32>();
            Boolean IsNotMatched = false;

            for(Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                String ModelName = "";

                // The device's code is characters 3 and 4 of its firmware version, so FW_QX_2.1
                // gives QX; versions of 5 characters or fewer give an empty code.
                if(listViewVCList.Items[i].SubItems[5].Text.Length > 5)
                {
                    ModelName = listViewVCList.Items[i].SubItems[5].Text.Substring(3, 2);
                }

                // Busy, disconnected and exporting rows are skipped without a message.
                if (listViewVCList.Items[i].Checked == true && 
                    listViewVCList.Items[i].SubItems[2].Text == "Connected" && 
                    !listViewVCList.Items[i].SubItems[8].Text.Contains("Processing"))
                {
                    // A mismatched row keeps its status and is not queued; the warning below names
                    // no row.
                    if(ModelName != FWModelName)
                    {
                        IsNotMatched = true;
                        continue;
                    }

                    CheckedDevices.Add(i);
                    // Waiting... locks the checkbox and lets the Abort button flag the row.
                    listViewVCList.Items[i].SubItems[2].Text = "Waiting...";
                }
            }

            if(IsNotMatched == true)
            {
                MessageBox.Show("The selected firmware is not applicable to all the models selected. Only the models that are compatible with this firmware will be upgraded."
                    , "VCUtility");
            }


            // Leaves only the Maintenance page enabled until an isp-progress reboot, error or
            // abort enables all pages again.
            DisableOtherTabByName("Maintenance");

            // One dispatcher thread queues the devices; CheckedDevices holds row indices in list
            // order.
            Thread ThreadFirmwareUpgrade = new Thread(() =>
            {
                FirmwareUpgrade(textBoxFirmwarePath.Text, CheckedDevices);
            });
            lock (ThreadLock)
            {
                Threads.Add(ThreadFirmwareUpgrade);
                ThreadRunning.Add(true);
            }
            ThreadFirmwareUpgrade.Start();
        }

        /// <summary>
        /// Empty; the Apply button is created hidden.
        /// </summary>
        private void buttonApplyPB_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Exports the phonebook of each eligible checked device to the chosen folder.
        /// </summary>
        private void buttonPBExport_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fpdlg = new FolderBrowserDialog();

            if (fpdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxPBPath.Text = fpdlg.SelectedPath;
                // PBExportApply runs on the UI thread, so the window does not respond until every
                // checked device has been exported.
                PBExportApply(textBoxPBPath.Text);           
            }
                         
        }

        private void buttonPBImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog opendlg = new OpenFileDialog();
            opendlg.Filter = "Binary Files|*.xml";
            opendlg.Title = "Select file";
            opendlg.InitialDirectory = ".\\";

            if (opendlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxPBPath.Text = opendlg.FileName;

                // One thread per eligible checked device, all started at once; unlike firmware and
                // log work there is no limit of three.
                for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
                {
                    if (listViewVCList.Items[i].Checked == true)
                    {
                        if (listViewVCList.Items[i].SubItems[2].Text == "Connected" ||
                            listViewVCList.Items[i].SubItems[2].Text == "Busy")
                        {
                            // A row already exporting or importing is skipped.
                            if (!listViewVCList.Items[i].SubItems[8].Text.Contains("Processing"))
                            {
                                Int32 tmpIndex = i;
                                Thread ThreadPBImport = new Thread(() =>
                                {
                                    PBImportApply(textBoxPBPath.Text, tmpIndex);
                                });
                                lock (ThreadLock)
                                {
                                    Threads.Add(ThreadPBImport);
                                    ThreadRunning.Add(true);
                                }
                                ThreadPBImport.Start();
                            }                                    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until a folder has been chosen. Other pages are disabled, and
        /// LogExportApply enables them again.
        /// </summary>
        private void buttonExportLog_Click(object sender, EventArgs e)
        {
            if (textBoxExportLogPath.Text != "")
            {
                DisableOtherTabByName("Export Log");
                Thread ThreadLogExport = new Thread(() =>
                {
                    LogExportApply(textBoxExportLogPath.Text);
                });
                lock (ThreadLock)
                {
                    Threads.Add(ThreadLogExport);
                    ThreadRunning.Add(true);
                }
                ThreadLogExport.Start();
            }
        }

        private void buttonSelectLogPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fpdlg = new FolderBrowserDialog();

            if (fpdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxExportLogPath.Text = fpdlg.SelectedPath;
            }
        }





        #region 網路相關function

        /// <summary>
        /// Handles two commands. login opens a Socket.IO client to the device and subscribes to
        /// isp-progress, whose messages drive the status text and progress bars. Any command
        /// containing logout closes the client at SocketIdx, and logout delete socketio also
        /// removes its slot.
        /// </summary>
        public void SocketIO(String IP, String Password, String Port, String CMD, Int32 SocketIdx = -1, String SessionId = "")
        {
            if (CMD == "login")
            {
                var newSocketIO = new CustomSocketIO();
                // The client connects to plain HTTP on the given port, always "80" from the
                // callers.
                String Uri = "http://" + IP + ":" + Port + "/";
                newSocketIO.SocketIO = new SocketIOClient.Client(Uri);
                newSocketIO.IP = IP;
                

                // SocketIdx -1 appends a new slot; ReLogin passes the slot already holding this IP
                // so that the entry is replaced in place.
                if (SocketIdx == -1)
                {
                    Console.WriteLine("try to connect : " + IP);

                    // When Sockets already holds more than 32 entries the new client is dropped
                    // without connecting.
                    if (Sockets.Count > 32)
                    {
                        return;
                    }

                    lock (Sockets)
                    {
                        Sockets.Add(newSocketIO);
                    }
                }
                else
                {
                    Sockets[SocketIdx] = newSocketIO;
                }

                // After connecting, an isp event with an empty payload is sent and isp-progress is
                // subscribed; each later message for this device runs the handler below on a
                // socket thread.
                newSocketIO.SocketIO.Connect();
                newSocketIO.SocketIO.Emit("isp", "");

                newSocketIO.SocketIO.On("isp-progress", (ISPData) =>
                {
                    // The JSON text carries an inner JSON string, so the field markers searched
                    // for below include escaped quotes, a backslash before each quote.
                    String SocketIOISPMSG = ISPData.Json.ToJsonString();
                    Console.WriteLine("ThreadID : " + Thread.CurrentThread.ManagedThreadId.ToString() + " IP : " + IP + " , isp-progress : " + SocketIOISPMSG);

                    Int32 startIndex, length;
                    // -1 means no progress in this message; the bar update below runs only for
                    // values from 0 through 100.
                    float UpgradeProgress = -1;
                    string SystemStatus = "";
                    MethodInvoker SocketUIUpdateAction;

                    SocketUIUpdateAction = null;


                    // Scans the rows for the one whose IP matches; all list access is marshalled
                    // to the UI thread.
                    for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
                    {

                        if (listViewVCList.InvokeRequired)
                        {
                            // The action is built once and captures the loop variable i rather
                            // than its value; because Invoke waits for it to finish, each call
                            // sees the current row.
                            if (SocketUIUpdateAction == null)
                            {
                                SocketUIUpdateAction = new MethodInvoker(() =>
                                {
                                    // Rows already marked REBOOTING ignore further messages until
                                    // ReLogin sets them Connected.
                                    if (listViewVCList.Items.Count > 0 && listViewVCList.Items[i].SubItems[2].Text != "REBOOTING")
                                    {
                                        if (listViewVCList.Items[i].SubItems[6].Text == IP)
                                        {                                           
                                            //Progress bar  (對應到 Firmware Upgrading 進度)                                          
                                            if (SocketIOISPMSG.Contains("\\\"status\\\":\\\"UPLOADING\\\""))
                                            {
                                                // The marker with its escaped quotes is 13
                                                // characters and the Size marker 9. Example: a
                                                // message holding Progress 512 and Size 2048 yields
                                                // "512" and "2048", so UpgradeProgress is 512 / 2048
                                                // * 100 = 25.
                                                startIndex = SocketIOISPMSG.IndexOf("\\\"Progress\\\":") + 13;
                                                length = SocketIOISPMSG.IndexOf(",\\\"Size\\\":") - (SocketIOISPMSG.IndexOf("\\\"Progress\\\":") + 13);
                                                Int32 startIndex2 = SocketIOISPMSG.IndexOf("\\\"Size\\\":") + 9;
                                                Int32 length2 = SocketIOISPMSG.IndexOf(",\\\"Name\\\":") - (SocketIOISPMSG.IndexOf("\\\"Size\\\":") + 9);

                                                string UploadProgress = "", UploadTotalSize = "";

                                                if (startIndex > -1 && startIndex < SocketIOISPMSG.Length && startIndex + length < SocketIOISPMSG.Length)
                                                    UploadProgress = SocketIOISPMSG.Substring(startIndex, length);

                                                if (startIndex2 > -1 && startIndex2 < SocketIOISPMSG.Length && startIndex2 + length2 < SocketIOISPMSG.Length)
                                                    UploadTotalSize = SocketIOISPMSG.Substring(startIndex2, length2);

                                                Console.WriteLine(UploadProgress + " / " + UploadTotalSize);
                                                //這行不加就會造成 數字轉float的語系問題
                                                UpgradeProgress = (float.Parse(UploadProgress, System.Globalization.CultureInfo.InvariantCulture.NumberFormat) / float.Parse(UploadTotalSize, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) * 100;

                                                SystemStatus = "UPLOADING";
                                                // Keeps other pages disabled for as long as
                                                // uploading messages arrive.
                                                DisableOtherTabByName("Maintenance");
                                            }
                                            //Progress bar  (對應到 Firmware Upgrading 進度)
                                            else if (SocketIOISPMSG.Contains("\\\"status\\\":\\\"UPDATING\\\""))
                                            {
                                                String ModelType = "", DigitalNumber = "";
                                                UpgradeProgress = 0;

                                                if (SocketIOISPMSG.Contains("\\\"progress\\\":"))
                                                {
                                                    // The offsets 11 and 15 step past each marker and
                                                    // the quote that opens its string value. Example:
                                                    // item "ABC" and progress "42" give ModelType ABC, a
                                                    // bar value of 42 and the status UPDATING ABC.
                                                    startIndex = SocketIOISPMSG.IndexOf("\\\"item\\\":") + 11;
                                                    Int32 startIndex2 = SocketIOISPMSG.IndexOf("\\\"progress\\\":") + 15;
                                                    Int32 length2 = SocketIOISPMSG.IndexOf("\\\"}}") - (SocketIOISPMSG.IndexOf("\\\"progress\\\":") + 15);

                                                    if(startIndex > -1 && startIndex < SocketIOISPMSG.Length && startIndex + 3 < SocketIOISPMSG.Length)
                                                        ModelType = SocketIOISPMSG.Substring(startIndex, 3);

                                                    if (startIndex2 > -1 && startIndex2 < SocketIOISPMSG.Length && startIndex2 + length2 < SocketIOISPMSG.Length)
                                                        DigitalNumber = SocketIOISPMSG.Substring(startIndex2, length2);

                                                    Console.WriteLine(ModelType + " : " + DigitalNumber);
                                                    UpgradeProgress = float.Parse(DigitalNumber, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                                }

                                                SystemStatus = "UPDATING " + ModelType;

                                                DisableOtherTabByName("Maintenance");
                                            }
                                            else if (SocketIOISPMSG.Contains("\\\"status\\\":\\\"REBOOT\\\"") || 
                                                     SocketIOISPMSG.Contains("FILE ERR") ||
                                                     SocketIOISPMSG.Contains("Insufficient memory."))
                                            {
                                                // Removes this device's bar from the list and from
                                                // ProgressBars.
                                                for (Int32 j = 0; j < ProgressBars.Count; j++)
                                                {
                                                    listViewVCList.Controls.RemoveByKey(listViewVCList.Items[i].SubItems[6].Text);

                                                    if (ProgressBars[j].Name == listViewVCList.Items[i].SubItems[6].Text)
                                                    {
                                                        ProgressBars.RemoveAt(j);
                                                    }
                                                }

                                                // A file error is checked first, so a message
                                                // holding both a file error and REBOOT shows the
                                                // file error.
                                                if (SocketIOISPMSG.Contains("FILE ERR"))
                                                {
                                                    SystemStatus = "Firmware File Error, REBOOTING";
                                                }
                                                else if (SocketIOISPMSG.Contains("\\\"status\\\":\\\"REBOOT\\\""))
                                                {
                                                    SystemStatus = "REBOOTING";
                                                }
                                                else if(SocketIOISPMSG.Contains("Insufficient memory."))
                                                {
                                                    SystemStatus = "Insufficient memory, REBOOTING";
                                                }

                                                // Closes this device's socket but keeps its slot, so
                                                // ReLogin can reconnect into it.
                                                for (Int32 j = 0; j < Sockets.Count; j++)
                                                {
                                                    if(IP == Sockets[j].IP)
                                                    {
                                                        SocketIO(IP, Passwords[i], Port, "logout", j, listViewVCList.Items[i].ImageKey);
                                                    }
                                                }

                                                // Clears the device's library channel; ThreadRelogin
                                                // logs it in again on its next pass.
                                                vcUApiOBJs.vcUti_resetChannel(i, false);
                                                // Re-enables every page, ending the lock taken when
                                                // the upload began.
                                                DisableOtherTabByName("None");


                                            }
                                            else if (SocketIOISPMSG.Contains("System is busy"))
                                            {
                                                // Busy rows can still be checked for phonebook and
                                                // log work but not for upgrades.
                                                SystemStatus = "Busy";
                                            }
                                            else if (SocketIOISPMSG.Contains("READY") && !listViewVCList.Items[i].SubItems[2].Text.Contains("Waiting"))
                                            {
                                                SystemStatus = "Connected";
                                            }                                         

                                            //處理Progress bar    
                                            if ((Int32)UpgradeProgress <= 100 && (Int32)UpgradeProgress > -1)
                                            {
                                                for (Int32 j = 0; j < ProgressBars.Count; j++)
                                                {
                                                    if (ProgressBars[j].Name == listViewVCList.Items[i].SubItems[6].Text)
                                                    {
                                                        // A bar still placed over the header area, above y
                                                        // 10, stays hidden while its value keeps updating.
                                                        if (ProgressBars[j].Bounds.Y >= 10)  //避免進度條卡到標題
                                                        {
                                                            if (ProgressBars[j].Visible == false)
                                                            {
                                                                ProgressBars[j].Visible = true;
                                                            }
                                                        }

                                                        ProgressBars[j].Value = (Int32)UpgradeProgress;
                                                    }
                                                }

                                            }

                                            // The status cell is written only when this message
                                            // produced a new, non-empty status.
                                            if (listViewVCList.Items[i].SubItems[2].Text != SystemStatus && SystemStatus != "")
                                            {
                                                listViewVCList.Items[i].SubItems[2].ForeColor = Color.Black;
                                                listViewVCList.Items[i].SubItems[2].Text = SystemStatus;
                                            }
                                        }
                                    }  
                                      
                                });
                            }

                            listViewVCList.Invoke(SocketUIUpdateAction);
                        }
                    }
                });

            }
            else if (CMD.Contains("logout"))
            {
                String LogoutString = "[{\"cmd\":\"login\",\"device\":\"VCUtility\",\"version\":\"2.0\",\"session\":\"" + SessionId + "\"},{\"cmd\":\"logout\"}]";
                Console.WriteLine(LogoutString);

                // Closes the client when connected; the slot stays unless the command also
                // contains delete socketio.
                if (Sockets[SocketIdx].SocketIO.IsConnected && Sockets[SocketIdx].SocketIO != null)
                    Sockets[SocketIdx].SocketIO.Close();

                if(CMD.Contains("delete socketio"))
                {
                    Sockets.RemoveAt(SocketIdx); //每次SocketIO只要Close 就要Remove
                }
            }
        }

        /// <summary>
        /// Prints a line once a second forever and never returns, so a thread running it would stop
        /// only through Abort.
        /// </summary>
        private void PollingForEVCStatus(Int32 DeviceNumber)
        {
            while(true)
            {
                Console.WriteLine("get EVC Status : " + DeviceNumber.ToString());
                System.Threading.Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// Sends one HTTP GET to the device's docmd endpoint with a login and a no-op command in
        /// the query string, prints the status and body, and returns True once the response has
        /// been read; a failed request surfaces as an exception from GetResponse.
        /// </summary>
        public String PostCmd(String IP, String Password)
        {
            // Build the request URI
            String URLtoService = "http://" + IP + "/docmd?jdoc=[{\"cmd\":\"login\", \"device\":\"device name\", \"version\":\"2.0\", \"acccode\":\"1234\"}, {\"cmd\":\"nop\"}]";

            WebRequest request = WebRequest.Create(URLtoService); //產生一個 request
            request.Method = "GET"; // HTTP Request 的形式為何


            //回傳結果
            WebResponse response = request.GetResponse();
            //Get the Stream returned from the response
            Console.WriteLine(((HttpWebResponse)response).StatusDescription);
            Stream dataStream = response.GetResponseStream();

            // Open the stream using a StreamReader for easy access.
            StreamReader reader = new StreamReader(dataStream);
            // Read the content.
            string responseFromServer = reader.ReadToEnd();

            Console.WriteLine(responseFromServer);



            //關閉所有的連線，並釋放其資源
            reader.Close();
            dataStream.Close();
            response.Close();


            return "True";

        }

        #endregion

        #region 公用function

        /// <summary>
        /// Builds the list columns, initializes the library and restores the saved devices,
        /// starting a login thread for each.
        /// </summary>
        private void LoginAll()
        {
            // Column order fixes the SubItems indices used throughout; Processing at index 8 is
            // also where progress bars are placed.
            listViewVCList.Columns.Add("No.", 50);
            listViewVCList.Columns.Add("Specific Name", 100);
            listViewVCList.Columns.Add("System Status", 100);
            listViewVCList.Columns.Add("Model Name", 100);
            listViewVCList.Columns.Add("Device Name", 100);
            listViewVCList.Columns.Add("FW Version", 100);
            listViewVCList.Columns.Add("IPv4 Address", 100);
            listViewVCList.Columns.Add("MAC Address", 100);
            listViewVCList.Columns.Add("Processing", 100);

            //驅動程式Init
            vcUApiOBJs.vcUti_init();

            //讀入第一次存檔或更新後的IP設備檔
            if (!File.Exists(ProgramDataPath + "\\VC.bin"))
            {
                // With no saved list the form starts empty; vcUti_init has already run.
                return;
            }
            using (StreamReader sr = new StreamReader(ProgramDataPath + "\\VC.bin"))
            {
                Int32 LineCounter = 0;
                String line;
                String[] SplitString;
                while ((line = sr.ReadLine()) != null)
                {
                    // Lines after the 32nd are ignored.
                    if (LineCounter >= 32)
                        return;

                    LineCounter++;
                    // Each line holds the name, IP and protected password separated by single
                    // spaces; %20 is turned back into a space only after splitting.
                    SplitString = line.Split(' ');
                    String SpecificName = SplitString[0].Replace("%20", " ");
                    String IP = SplitString[1].Replace("%20", " ");
                    // Unprotected first and unescaped after, reversing the order used when
                    // writing.
                    String Password = UnprotectPassword(SplitString[2]).Replace("%20", " ");

                    #region 一次一台進行登入
                    //UI調整
                    String[] arrListStr = new string[9];
                    System.Windows.Forms.ListViewItem itm;
                    arrListStr[0] = (listViewVCList.Items.Count + 1).ToString();
                    arrListStr[1] = SpecificName;
                    arrListStr[2] = "logging...";
                    arrListStr[3] = "";
                    arrListStr[4] = "";
                    arrListStr[5] = "";
                    arrListStr[6] = IP;
                    arrListStr[7] = "";
                    arrListStr[8] = "";
                    itm = new System.Windows.Forms.ListViewItem(arrListStr);
                    listViewVCList.Items.Add(itm);
                    listViewVCList.Items[listViewVCList.Items.Count - 1].UseItemStyleForSubItems = false;
                    // Added at the same index as the row just created.
                    Passwords.Add(Password);

                    // Each saved device gets its own login thread, so all devices log in at the
                    // same time; the row index is its device slot.
                    Int32 tmpIndex = listViewVCList.Items.Count - 1;
                    Thread ThreadLogin = new Thread(() =>
                    {
                        Login(IP, Password, tmpIndex, true);
                    });
                    lock (ThreadLock)
                    {
                        ThreadRunning.Add(true);
                        Threads.Add(ThreadLogin);
                    }
                    ThreadLogin.Start();
                    #endregion

                }
            }
        }

        /// <summary>
        /// Logs one device into library slot DeviceNumber, fills the model, device name, firmware
        /// and MAC columns and sets the status to Connected, optionally opening its Socket.IO
        /// client. On failure the status becomes Disconnect, the attempt is logged to the device's
        /// log file, and a password error raises a warning box.
        /// </summary>
        private void Login(String IP, String Password, Int32 DeviceNumber, Boolean ConnectSocketIO = true)
        {
            Boolean IsConnected;
            Int32 i;
            String ErrorMessage;


            //Do Login  
            {
                String ModelName = "";
                String FWVersion = "";
                String MacAddr = "";
                String DeviceName = "";
                String LoginResult = "logging...";

                // Login is only started on worker threads, so this takes the Invoke branch; the
                // index check covers rows deleted in the meantime.
                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    { 
                        if (DeviceNumber < listViewVCList.Items.Count)
                        {
                            listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                            listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult; 
                        }
                    }));
                }

                // Blocks until the device answers; port 80 and the user name vcuser are fixed.
                IsConnected = vcUApiOBJs.vcUtipt_Login(DeviceNumber, IP, 80, "vcuser", Password); //主要上線，需要IP和密碼   


                if (IsConnected == true)
                {
                    LoginResult = "Connected";
                }
                else
                {
                    LoginResult = "Disconnect";

                    if (listViewVCList.InvokeRequired)
                    {
                        listViewVCList.Invoke(new MethodInvoker(() => 
                        { 
                            if (DeviceNumber < listViewVCList.Items.Count)
                            {
                                listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                                listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult; 
                            }
                        })); 
                    }
                    else
                    {
                        if (DeviceNumber < listViewVCList.Items.Count)
                        {
                            listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                            listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult;
                        }
                    }

                    // Log file name is the IP, so each device has its own log.
                    WriteLogFile(IP, "Login Failed.");

                    // Removes this thread's own entry from Threads and ThreadRunning, as each
                    // worker does before it returns.
                    lock (ThreadLock)
                    {
                        for (i = 0; i < Threads.Count; i++)
                        {
                            if (Threads[i] != null)
                            {
                                if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                                {
                                    Threads.RemoveAt(i);
                                    ThreadRunning.RemoveAt(i);
                                    break;
                                }
                            }

                        }
                    }

                    

                    // Only the library's admin password error message raises a box; other failures
                    // show just the Disconnect status.
                    ErrorMessage = vcUApiOBJs.vcUtipt_GetErrMsg(DeviceNumber);
                    if(ErrorMessage.Contains("Admin Password Error"))
                    {                   
                        // DefaultDesktopOnly shows the box on the active desktop, and the call
                        // blocks this worker thread until it is dismissed.
                        MessageBox.Show("Connect to " + IP + " Password error!", "warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                    return;

                }

                ModelName = vcUApiOBJs.vcUtipt_getModeName(DeviceNumber);
                DeviceName = vcUApiOBJs.vcUtipt_getSiteName(DeviceNumber);
                FWVersion = vcUApiOBJs.vcUtipt_getFWVersion(DeviceNumber);
                MacAddr = vcUApiOBJs.vcUtipt_getMACAddr(DeviceNumber);

                // The library returns the site name with backslash-u escapes, decoded by
                // DecodeUnicodeString.
                DeviceName = DecodeUnicodeString(DeviceName);

                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    {
                        listViewVCList.Items[DeviceNumber].SubItems[3].Text = ModelName;
                        listViewVCList.Items[DeviceNumber].SubItems[4].Text = DeviceName;
                        listViewVCList.Items[DeviceNumber].SubItems[5].Text = FWVersion;
                        listViewVCList.Items[DeviceNumber].SubItems[7].Text = MacAddr;
                        listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                        listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult;                         
                        
                    }));
                }
                else
                {
                    listViewVCList.Items[DeviceNumber].SubItems[3].Text = ModelName;
                    listViewVCList.Items[DeviceNumber].SubItems[4].Text = DeviceName;
                    listViewVCList.Items[DeviceNumber].SubItems[5].Text = FWVersion;
                    listViewVCList.Items[DeviceNumber].SubItems[7].Text = MacAddr;
                    listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                    listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult;
                }
                
            }

            String Port = "80";
            // Callers pass false after a delete, when the socket for this IP is still open.
            if (ConnectSocketIO)
            {
                SocketIO(IP, Password, Port, "login");
            }

            lock (ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            Threads.RemoveAt(i);
                            ThreadRunning.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

        }



        /// <summary>
        /// Every 30 seconds, starts ReLogin for rows that rebooted or failed an upgrade, and marks
        /// Disconnect any row stuck in one busy status for too long.
        /// </summary>
        private void ThreadRelogin()
        {
            Int32 i;
            // Per-row memory between passes: the status seen last time and how many passes in a
            // row it has stayed the same.
            Int32[] LastStatusCounter = new Int32[32];
            String[] LastStatus = new String[32];

            for(; ; )
            {

                Thread.Sleep(30000);

                Int32 VCListCount = 0;

                // The row count is taken once per pass on the UI thread.
                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() => { VCListCount = listViewVCList.Items.Count; }));
                }

                for (i = 0; i < VCListCount; i++)
                {
                    //需要把item抽出來，不然會發生index超出陣列限制的問題
                    Int32 tmpIndex = i;
                    String SystemStatus = "";
                    String IP = "";

                    if (listViewVCList.InvokeRequired)
                    {
                        listViewVCList.Invoke(new MethodInvoker(() =>
                        {                               
                            SystemStatus = listViewVCList.Items[tmpIndex].SubItems[2].Text;
                            IP = listViewVCList.Items[tmpIndex].SubItems[6].Text;
                        }));
                    }
                    // A row that is rebooting or failed an upgrade gets a ReLogin attempt on every
                    // pass until it reports Connected.
                    if(SystemStatus == "REBOOTING" || 
                        SystemStatus.Contains("Firmware File Error") || 
                        SystemStatus.Contains("Insufficient memory"))
                    {
                        Thread ThreadLogin = new Thread(() =>
                        {
                            ReLogin(IP, Passwords[tmpIndex], tmpIndex);
                        });
                        lock (ThreadLock)
                        {
                            ThreadRunning.Add(true);
                            Threads.Add(ThreadLogin);
                        }
                        ThreadLogin.Start();
                    }

                    //Disconnect machine retry counter
                    if (SystemStatus != "Connected" && SystemStatus != "Busy" && SystemStatus != "Disconnect")
                    {  
                        // Any status other than Connected, Busy or Disconnect that stays identical
                        // counts up by one per pass; any change resets the count to 0.
                        if(SystemStatus == LastStatus[tmpIndex])
                        {
                            LastStatusCounter[tmpIndex]++;
                        }
                        else
                        {
                            LastStatusCounter[tmpIndex] = 0;
                        }                        
                    }
                    else
                    {
                        LastStatusCounter[tmpIndex] = 0;
                    }

                    // The count exceeds 20 on the 22nd identical pass, about 10.5 minutes after
                    // the status was first seen, and the row is then forced to Disconnect with its
                    // bar removed.
                    if(LastStatusCounter[tmpIndex] > 20)
                    {
                        if (listViewVCList.InvokeRequired)
                        {
                            listViewVCList.Invoke(new MethodInvoker(() =>
                            {
                                listViewVCList.Items[tmpIndex].SubItems[2].Text = "Disconnect";

                                for(Int32 j = 0; j < ProgressBars.Count; j++)
                                {
                                    // Bars are named by IP, so RemoveByKey takes this device's bar
                                    // off the list.
                                    listViewVCList.Controls.RemoveByKey(IP);

                                    if (ProgressBars[j].Name == IP)
                                    {
                                        ProgressBars.RemoveAt(j);
                                    }
                                }

                            }));
                        }
                        LastStatusCounter[tmpIndex] = 0;
                    }
                     
                    // Stored after the check so that the next pass compares against this one.
                    LastStatus[tmpIndex] = SystemStatus;

                }
                
            }
        }

        /// <summary>
        /// Logs a device in again into the same slot after a reboot or failed upgrade. The Delete
        /// button stays disabled while the login runs, so rows cannot shift under it. On failure
        /// the row keeps its status and the next ThreadRelogin pass retries; on success the columns
        /// are refreshed, the status becomes Connected and the socket reopens.
        /// </summary>
        private void ReLogin(String IP, String Password, Int32 DeviceNumber)
        {
            Boolean IsConnected;
            Int32 i;

            //Do Login  
            {
                String ModelName = "";
                String FWVersion = "";
                String MacAddr = "";
                String DeviceName = "";
                String LoginResult = "REBOOTING";

                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    { 
                        buttonDeleteVC.Enabled = false;
                    }));
                }
                else
                {
                    buttonDeleteVC.Enabled = false;
                }

                //主要上線，需要IP和密碼   
                IsConnected = vcUApiOBJs.vcUtipt_Login(DeviceNumber, IP, 80, "vcuser", Password);

                if (IsConnected == true)
                {
                    LoginResult = "Connected";
                }
                else
                {
                    // The Delete button is enabled again on both outcomes.
                    if (listViewVCList.InvokeRequired)
                    {
                        listViewVCList.Invoke(new MethodInvoker(() =>
                        { buttonDeleteVC.Enabled = true; }));
                    }
                    else
                    {
                        buttonDeleteVC.Enabled = true;
                    }

                    lock (ThreadLock)
                    {
                        for (i = 0; i < Threads.Count; i++)
                        {
                            if (Threads[i] != null)
                            {
                                if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                                {
                                    Threads.RemoveAt(i);
                                    ThreadRunning.RemoveAt(i);
                                    break;
                                }
                            }

                        }
                    }

                    return;

                }

                ModelName = vcUApiOBJs.vcUtipt_getModeName(DeviceNumber);
                DeviceName = vcUApiOBJs.vcUtipt_getSiteName(DeviceNumber);
                FWVersion = vcUApiOBJs.vcUtipt_getFWVersion(DeviceNumber);
                MacAddr = vcUApiOBJs.vcUtipt_getMACAddr(DeviceNumber);

                DeviceName = DecodeUnicodeString(DeviceName);

                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    {
                        listViewVCList.Items[DeviceNumber].SubItems[3].Text = ModelName;
                        listViewVCList.Items[DeviceNumber].SubItems[4].Text = DeviceName;
                        listViewVCList.Items[DeviceNumber].SubItems[5].Text = FWVersion;
                        listViewVCList.Items[DeviceNumber].SubItems[7].Text = MacAddr;
                        listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult;
                        listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                        buttonDeleteVC.Enabled = true;
                    }));
                }
                else
                {
                    listViewVCList.Items[DeviceNumber].SubItems[3].Text = ModelName;
                    listViewVCList.Items[DeviceNumber].SubItems[4].Text = DeviceName;
                    listViewVCList.Items[DeviceNumber].SubItems[5].Text = FWVersion;
                    listViewVCList.Items[DeviceNumber].SubItems[7].Text = MacAddr;
                    listViewVCList.Items[DeviceNumber].SubItems[2].Text = LoginResult;
                    listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                    buttonDeleteVC.Enabled = true;
                }

                //處理 SocketIO 欄位重新連線

                Int32 SocketIdx = -1;
                // Finds the socket slot already holding this IP; with none, SocketIO appends a new
                // one.
                for(Int32 k = 0; k < Sockets.Count; k++)
                {
                    if(Sockets[k].IP == IP)
                    {
                        SocketIdx = k;
                        break;
                    }
                }


                if (LoginResult != "REBOOTING")
                {
                    String Port = "80";
                    SocketIO(IP, Password, Port, "login", SocketIdx);
                }
            }


            lock(ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            Threads.RemoveAt(i);
                            ThreadRunning.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Ends every session at shutdown: closes and removes each device's socket, aborts an
        /// upload or logs out a reachable device, releases the library with vcUti_destroy, and
        /// aborts every worker thread still alive, ThreadRelogin among them.
        /// </summary>
        private void LogoutAll()
        {
            //Session Logout
            for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {

                //SocketIO Logout
                for (Int32 j = 0; j < Sockets.Count; j++)
                {
                    if (listViewVCList.Items[i].SubItems[6].Text == Sockets[j].IP)
                    {
                        String Port = "80";
                        // Uses delete socketio, so the socket slot is removed as well as closed.
                        SocketIO(listViewVCList.Items[i].SubItems[6].Text, Passwords[i], Port, "logout delete socketio", j, listViewVCList.Items[i].ImageKey);
                    }
                }

                //Web Session Logout
                if (listViewVCList.Items[i].SubItems[2].Text == "UPLOADING")
                {
                    // Waits 2 seconds after each abort, blocking the UI thread.
                    String AbortResult = vcUApiOBJs.vcUtipt_abortFwUpgrade(i);
                    Thread.Sleep(2000);
                    Console.WriteLine(AbortResult);

                }
                else
                {
                    Boolean ConnectResult;
                    ConnectResult = vcUApiOBJs.vcUtipt_TestConnect(i);

                    if (ConnectResult == false) //防止Logout對空的連線會卡死
                    {
                        continue;
                    }

                    // Reached only after the connection test succeeds.
                    vcUApiOBJs.vcUtipt_Logout(i);
                }

            }

            vcUApiOBJs.vcUti_destroy();


            //強制中斷所有線呈
            lock(ThreadLock)
            {
                // Runs under ThreadLock, so no worker can remove its entry while this loop walks
                // the list.
                for (Int32 i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Threads[i].IsAlive == true)
                        {
                            Threads[i].Abort();
                        }
                    }

                }
            }

        }

        //存入新的IP、PASSWORD、SpecificName檔案
        private void UpdateVCListFile()
        {
            // Overwrites VC.bin with each row in list order, using the same escaping and
            // protection as buttonAdd_Click, and renumbers the No. column from 1 so the file and
            // the list agree. Passwords must still be aligned with the rows when this runs.
            using (StreamWriter sw = new StreamWriter(ProgramDataPath + "\\VC.bin"))
            {
                for (Int32 i = 1; i < listViewVCList.Items.Count + 1; i++)
                {
                    string SpecificNameTemp = listViewVCList.Items[i - 1].SubItems[1].Text.Replace(" ", "%20");
                    string IPAddress = listViewVCList.Items[i - 1].SubItems[6].Text.Replace(" ", "%20");
                    string Password = ProtectPassword(Passwords[i - 1].Replace(" ", "%20"));

                    sw.WriteLine(SpecificNameTemp + " " + IPAddress + " " + Password);
                    listViewVCList.Items[i - 1].SubItems[0].Text = i.ToString();
                }
            }
        }

        //Passwords are kept in VC.bin protected for the current user
        private static String ProtectPassword(String Password)
        {
            // Windows data protection with CurrentUser scope and no extra entropy, so only the
            // same Windows user can decrypt it; Base64 keeps the result free of spaces, so the
            // line still splits into three fields.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.CurrentUser));
        }

        private static String UnprotectPassword(String SavedPassword)
        {
            // A value that is not Base64 or does not decrypt for this user is returned unchanged
            // and used as the password.
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(SavedPassword), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return SavedPassword; //a list saved in plain text before
            }
        }

        /// <summary>
        /// Dispatcher thread. For each queued row it waits until fewer than three upgrades run,
        /// creates a hidden progress bar in column 8, counts the job and starts
        /// FirmwareUpgradeOneDevice; isp-progress messages later show and move the bar. Example:
        /// with five rows queued three start at once, and the fourth starts when a running upgrade
        /// decrements the counter.
        /// </summary>
        private void FirmwareUpgrade(String FirmwarePath, List<Int32> CheckedDevices)
        {
            Int32 i;

            for (i = 0; i < CheckedDevices.Count; i++)
            {
                Int32 tmpIndex = i;
                String SystemStatus = "";

                //等待途中Disconnect，Abort換線繼續進入迴圈
                while (DeviceProcessingCounter >= 3)
                {
                    // The Abort button can drop a row only here, while it waits; its status goes
                    // back to Connected and the flag is cleared.
                    if (FWUpgradeAbortWaiting[CheckedDevices[tmpIndex]] == true)
                    {
                        if (listViewVCList.InvokeRequired)
                        {
                            listViewVCList.Invoke(new MethodInvoker(() => { SystemStatus = listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems[2].Text = "Connected"; }));
                        }
                        FWUpgradeAbortWaiting[CheckedDevices[tmpIndex]] = false;
                        break;
                    }

                    // Polls every 50 ms until a slot frees up.
                    System.Threading.Thread.Sleep(50);
                }

                //避免迴圈中Disconnect成功
                if (SystemStatus == "Connected")
                    continue;

                // The bar is created here and configured on the UI thread, since controls must be
                // touched there.
                CustomProgressBar myProgressBar = new CustomProgressBar();

                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    {
                        // A row unchecked since it was queued gets no bar in the list.
                        if (listViewVCList.Items[CheckedDevices[tmpIndex]].Checked == true)
                        {
                            listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems[2].ForeColor = Color.Black;
                            listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems.Add("ProgressBar");
                            Rectangle subItemRect = listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems[8].Bounds;

                            myProgressBar.SetBounds(subItemRect.X, subItemRect.Y, subItemRect.Width, subItemRect.Height);     //設定位置
                            myProgressBar.Minimum = 0;
                            myProgressBar.Maximum = 100;
                            myProgressBar.Value = 0;
                            myProgressBar.Name = listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems[6].Text;
                            myProgressBar.Visible = false;      //解決ProgressBar開啟時從上一列偏移過來的問題
                            listViewVCList.Controls.Add(myProgressBar);
                        }

                    }));
                }

                listViewVCList.Invoke(new MethodInvoker(() => { ProgressBars.Add(myProgressBar); }));
                // Counted before the thread starts, so the wait at the top sees the new job at
                // once.
                Interlocked.Increment(ref DeviceProcessingCounter);

                Console.WriteLine("create new thread FirmwareUpgradeOneDevice : " + Threads.Count.ToString());

                Thread ThreadFirmwareUpgradeOneDevice = new Thread(() =>
                {
                    FirmwareUpgradeOneDevice(FirmwarePath, CheckedDevices[tmpIndex]);
                });
                lock (ThreadLock)
                {
                    Threads.Add(ThreadFirmwareUpgradeOneDevice);
                    ThreadRunning.Add(true);
                }
                ThreadFirmwareUpgradeOneDevice.Start();
            }



            lock (ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            Threads.RemoveAt(i);
                            ThreadRunning.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            Console.WriteLine("FirmwareUpgrade finish : " + Threads.Count.ToString());
        }



        /// <summary>
        /// Runs one upgrade: tests the device's session, then blocks in vcUtipt_fwUpgread while the
        /// device reports progress over Socket.IO. The returned text goes to the device's log, and
        /// a memory allocation failure puts the row back to Connected and removes its bar. The
        /// throttle counter is decremented on both paths.
        /// </summary>
        private void FirmwareUpgradeOneDevice(String FirmwarePath,  Int32 DeviceNumber)
        {
            Int32 i;
            Boolean IsConnected;
            String FirmwareStatus;


            {
                String IP = "";
                if (listViewVCList.InvokeRequired)
                {
                    // IP is used for the log file name and to find the progress bar.
                    listViewVCList.Invoke(new MethodInvoker(() => { IP = listViewVCList.Items[DeviceNumber].SubItems[6].Text; }));
                }


                // A lost session ends the job at once, freeing its slot for the next queued row.
                IsConnected = vcUApiOBJs.vcUtipt_TestConnect(DeviceNumber);

                if (IsConnected == false)
                {
                    lock (ThreadLock)
                    {
                        for (i = 0; i < Threads.Count; i++)
                        {
                            if (Threads[i] != null)
                            {
                                if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                                {
                                    Threads.RemoveAt(i);
                                    ThreadRunning.RemoveAt(i);
                                    break;
                                }
                            }

                        }
                    }

                    Interlocked.Decrement(ref DeviceProcessingCounter);
                    return;
                }


                Console.WriteLine("run vcUtipt_fwUpgread: " + IP);

                // Progress for this call arrives through the isp-progress handler, not from this
                // return value.
                FirmwareStatus = vcUApiOBJs.vcUtipt_fwUpgread(DeviceNumber, FirmwarePath);


                WriteLogFile(IP, "vcUApiOBJs.vcUtipt_fwUpgread return ::::: " + FirmwareStatus);
                Console.WriteLine("vcUApiOBJs.vcUtipt_fwUpgread return ::::: " + FirmwareStatus);

                // Matched by substring against the library's returned text.
                if (FirmwareStatus.Contains("memory allocat fail"))
                {
                    if (listViewVCList.InvokeRequired)
                    {
                        listViewVCList.Invoke(new MethodInvoker(() => {
                            listViewVCList.Items[DeviceNumber].SubItems[2].Text = "Connected";

                            for (Int32 k = 0; k < ProgressBars.Count; k++)
                            {
                                listViewVCList.Controls.RemoveByKey(IP);

                                if (ProgressBars[k].Name == IP)
                                {
                                    ProgressBars.RemoveAt(k);
                                }
                            }

                        }));
                    }
                }

            }

            Interlocked.Decrement(ref DeviceProcessingCounter);


            lock (ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            Threads.RemoveAt(i);
                            ThreadRunning.RemoveAt(i);
                            break;
                        }
                    }
                }
            }    
        }


        /// <summary>
        /// Aborts one upload under FWUpgradeAbortLock. When the device refuses, the status turns
        /// red; otherwise the channel is reset, the socket closed, the row set to REBOOTING with
        /// its bar removed, and every page enabled again.
        /// </summary>
        private void AbortFirmwareUpgrade(Int32 DeviceNumber)
        {
            Int32 i;

            lock (FWUpgradeAbortLock)
            {
                String AbortResult = vcUApiOBJs.vcUtipt_abortFwUpgrade(DeviceNumber);
                Console.WriteLine("Abort FW Upgrade !!!!!!!!!!!!! : " + AbortResult);

                // When the device cannot abort, an UPLOADING row's status turns red and nothing
                // else changes.
                if(AbortResult.Contains("no support Abort"))
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    {
                        if (listViewVCList.Items[DeviceNumber].Checked == true)
                        {
                            if (listViewVCList.Items[DeviceNumber].SubItems[2].Text == "UPLOADING")
                            {
                                listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Red;
                            }
                        }
                    }));

                    lock (ThreadLock)
                    {
                        for (i = 0; i < Threads.Count; i++)
                        {
                            if (Threads[i] != null)
                            {
                                if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                                {
                                    Threads.RemoveAt(i);
                                    ThreadRunning.RemoveAt(i);
                                    break;
                                }
                            }

                        }
                    }

                    return;
                }
                     

                // The second argument differs from the reboot path in the isp-progress handler,
                // which passes false.
                vcUApiOBJs.vcUti_resetChannel(DeviceNumber, true);

                String IP = "";
                String SessionID = "";

                // IP and session stay empty if the row has been unchecked meanwhile, so no socket
                // matches below.
                listViewVCList.Invoke(new MethodInvoker(() => {
                    if(listViewVCList.Items[DeviceNumber].Checked == true)
                    {
                        IP = listViewVCList.Items[DeviceNumber].SubItems[6].Text;
                        SessionID = listViewVCList.Items[DeviceNumber].ImageKey;
                    }
                }));


                for(Int32 k = 0; k < Sockets.Count; k++)
                {
                    if(IP == Sockets[k].IP)
                    {
                        String Port = "80";
                        // Closes the socket but keeps its slot for ReLogin.
                        SocketIO(IP, Passwords[DeviceNumber], Port, "logout", k, SessionID);
                    }
                }


                listViewVCList.Invoke(new MethodInvoker(() =>
                { 
                    if(listViewVCList.Items[DeviceNumber].Checked == true)
                    {
                        listViewVCList.Items[DeviceNumber].SubItems[2].ForeColor = Color.Black;
                        // REBOOTING hands the row to ThreadRelogin.
                        listViewVCList.Items[DeviceNumber].SubItems[2].Text = "REBOOTING";
                        listViewVCList.Controls.RemoveByKey(listViewVCList.Items[DeviceNumber].SubItems[6].Text);

                        // Re-enables every tab page, ending the Maintenance-only lock.
                        foreach (System.Windows.Forms.Control ctl in tabControl.Controls)
                        {                          
                                ctl.Enabled = true;                           
                        }                            
                    }
                }));

                lock (ThreadLock)
                {
                    for (i = 0; i < Threads.Count; i++)
                    {
                        if (Threads[i] != null)
                        {
                            if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                            {
                                Threads.RemoveAt(i);
                                ThreadRunning.RemoveAt(i);
                                break;
                            }
                        }

                    }
                }
            }


        }



        /// <summary>
        /// Runs on the UI thread and exports, one device after another, the phonebook of each
        /// checked Connected or Busy row that is not already processing.
        /// </summary>
        private void PBExportApply(String ExportPath)
        {
            for (Int32 i = 0; i < listViewVCList.Items.Count; i++)
            {
                if (listViewVCList.Items[i].Checked == true)
                {
                    if (listViewVCList.Items[i].SubItems[2].Text == "Connected" || 
                        listViewVCList.Items[i].SubItems[2].Text == "Busy")
                    {
                        if (!listViewVCList.Items[i].SubItems[8].Text.Contains("Processing"))
                        {
                            String LastProcessing = listViewVCList.Items[i].SubItems[8].Text;
                            // Marks the row busy while the blocking export runs; a device failing
                            // the connection test gets its previous column text back.
                            listViewVCList.Items[i].SubItems[8].Text = "Processing Export Phonebook";

                            String ExportPathWithFileName;

                            // One file per device, VCPhoneBook_ followed by the row's IP, in the
                            // chosen folder.
                            ExportPathWithFileName = ExportPath + "\\VCPhoneBook_" + listViewVCList.Items[i].SubItems[6].Text + ".xml";

                            Console.WriteLine(ExportPathWithFileName);

                            Boolean IsConnected;
                            IsConnected = vcUApiOBJs.vcUtipt_TestConnect(i);
                            if (IsConnected == false)
                            {
                                listViewVCList.Items[i].SubItems[8].Text = LastProcessing;
                                continue;
                            }

                            String ExportResult = vcUApiOBJs.vcUtipt_exportPhoneBook(i, ExportPathWithFileName);
                            Console.WriteLine(ExportResult);

                            // Completed is shown whatever text the library returned.
                            listViewVCList.Items[i].SubItems[8].Text = "Completed";
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Imports one phonebook file into one device on its own thread, showing Processing Import
        /// Phonebook during the blocking call and Completed after, whatever the result. A device
        /// that fails the connection test is skipped with no change to its row.
        /// </summary>
        private void PBImportApply(String ImportFile, Int32 DeviceNumber)
        {
            Int32 i;

            Console.WriteLine(ImportFile);

            Boolean IsConnected;
            IsConnected = vcUApiOBJs.vcUtipt_TestConnect(DeviceNumber);

            if (IsConnected == false)
                return;

            if(listViewVCList.InvokeRequired)
            {
                listViewVCList.Invoke(new MethodInvoker(() =>
                {
                    listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Processing Import Phonebook";
                }));
            }

            // Blocks until the library returns; the result is only printed.
            String ImportResult = vcUApiOBJs.vcUtipt_importphoneBook(DeviceNumber, ImportFile);

            if (listViewVCList.InvokeRequired)
            {
                listViewVCList.Invoke(new MethodInvoker(() =>
                {
                    listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Completed";
                }));
            }

            Console.WriteLine(ImportResult);

            lock (ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            Threads.RemoveAt(i);
                            ThreadRunning.RemoveAt(i);
                            break;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Exports the logs of checked Connected or Busy rows not already processing, at most three
        /// at a time, each with a polling progress thread and an export thread, then enables all
        /// pages again.
        /// </summary>
        private void LogExportApply(String LogExportPath)
        {
            List<Int32> CheckedDevices = new List<Int32>();
            Int32 i;

            // The eligible rows are collected on the UI thread before any work starts.
            if (listViewVCList.InvokeRequired)
            {
                listViewVCList.Invoke(new MethodInvoker(() =>
                {
                    for (Int32 k = 0; k < listViewVCList.Items.Count; k++)
                    {
                        if (listViewVCList.Items[k].Checked == true)
                        {
                            if (listViewVCList.Items[k].SubItems[2].Text == "Connected" ||
                                listViewVCList.Items[k].SubItems[2].Text == "Busy")
                            {
                                if (!listViewVCList.Items[k].SubItems[8].Text.Contains("Processing"))
                                {
                                    CheckedDevices.Add(k);
                                }
                            }
                        }
                    }
                }));
            }


            for (i = 0; i < CheckedDevices.Count; i++)
            {
                Int32 tmpIndex = i;

                // Waits in 50 ms steps while three exports are running.
                while (DeviceProcessingCounter >= 3)
                {
                    System.Threading.Thread.Sleep(50);
                }


                // The progress thread starts first so its ManagedThreadId can be handed to the
                // export thread, which later uses it to stop the polling.
                Thread ThreadShowApplyProgress = new Thread(() =>
                {
                    ShowApplyProgress(CheckedDevices[tmpIndex]);
                });
                lock (ThreadLock)
                {
                    ThreadRunning.Add(true);
                    Threads.Add(ThreadShowApplyProgress);
                }
                ThreadShowApplyProgress.Start();
                Int32 ProgressBarThreadID = ThreadShowApplyProgress.ManagedThreadId;

                String LogPathWithFileName = "";


                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() =>
                    {
                        // Archive named VCLog_ plus the row's IP with a .rar extension.
                        LogPathWithFileName = LogExportPath + "\\VCLog_" + listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems[6].Text + ".rar";
                        Console.WriteLine(LogPathWithFileName);

                        // Locks the row's checkbox and blocks deletes until Completed replaces it.
                        listViewVCList.Items[CheckedDevices[tmpIndex]].SubItems[8].Text = "Processing...";
                    }));
                }

                Thread ThreadLogExportApplyOneDevice = new Thread(() =>
                {
                    LogExportApplyOneDevice(CheckedDevices[tmpIndex], LogPathWithFileName, ProgressBarThreadID);
                });
                lock (ThreadLock)
                {
                    ThreadRunning.Add(true);
                    Threads.Add(ThreadLogExportApplyOneDevice);
                }
                ThreadLogExportApplyOneDevice.Start();


                // Counted after both threads start; LogExportApplyOneDevice decrements it when its
                // export returns.
                Interlocked.Increment(ref DeviceProcessingCounter);
            }


            lock(ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            Threads.RemoveAt(i);
                            ThreadRunning.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // Pages are enabled again once the last job has started, while exports may still be
            // running.
            if (listViewVCList.InvokeRequired)
            {
                listViewVCList.Invoke(new MethodInvoker(() =>
                {
                    foreach (System.Windows.Forms.Control ctl in tabControl.Controls)
                    {
                        ctl.Enabled = true;
                    }
                }));
            }
        }



        /// <summary>
        /// Runs one blocking log export, frees its throttle slot, tells the matching
        /// ShowApplyProgress thread to stop, and removes its own entry.
        /// </summary>
        private void LogExportApplyOneDevice(Int32 DeviceNumber, String LogExportPath, Int32 ProgressBarThreadID)
        {
            // Blocks until the device's log has been written to LogExportPath.
            String ExportResult = vcUApiOBJs.vcUtipt_exportLog(DeviceNumber, LogExportPath);
            Console.WriteLine(ExportResult);

            Interlocked.Decrement(ref DeviceProcessingCounter);
            Int32 i, k;

            lock(ThreadLock)
            {
                //避免abort時進去out of range
                for (i = 0; i < Threads.Count; i++)
                {
                    // Clearing the progress thread's run flag makes ShowApplyProgress leave its
                    // loop on its next check, within about a second.
                    if (ProgressBarThreadID == Threads[i].ManagedThreadId)
                    {
                        if (Threads[i] != null)
                        {
                            if (Threads[i].IsAlive == true)
                            {
                                ThreadRunning[i] = false;
                            }
                        }
                    }
                }


                for (k = 0; k < Threads.Count; k++)
                {
                    if (Threads[k] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[k].ManagedThreadId)
                        {
                            Threads.RemoveAt(k);
                            ThreadRunning.RemoveAt(k);
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shows a progress bar and animated Processing text for one log export, polling the
        /// library once a second until LogExportApplyOneDevice clears this thread's run flag, then
        /// fills the bar, removes it and shows Completed.
        /// </summary>
        private void ShowApplyProgress(Int32 DeviceNumber)
        {
            float TransitFileStatus;
            Int32 ProcessCounter, i;
            Boolean IsOutOfThreadRange;
            System.Drawing.Rectangle subItemRect;
            CustomProgressBar myProgressBar = new CustomProgressBar();


            if(listViewVCList.InvokeRequired)
            {
                // The bar starts hidden and appears once the first non-zero value arrives.
                listViewVCList.Invoke(new MethodInvoker(() =>
                {
                    listViewVCList.Items[DeviceNumber].SubItems.Add("ProgressBar");
                    subItemRect = listViewVCList.Items[DeviceNumber].SubItems[8].Bounds;

                    myProgressBar.SetBounds(subItemRect.X, subItemRect.Y, subItemRect.Width, subItemRect.Height);     //設定位置
                    myProgressBar.Minimum = 0;
                    myProgressBar.Maximum = 100;
                    myProgressBar.Value = 0;
                    myProgressBar.Name = listViewVCList.Items[DeviceNumber].SubItems[6].Text;
                    myProgressBar.Visible = false;      //解決ProgressBar開啟時從上一列偏移過來的問題
                    listViewVCList.Controls.Add(myProgressBar);
                }));
            }

            ProcessCounter = 0;
            do
            {
                // The library reports a fraction: 0.37 becomes a bar value of 37.
                TransitFileStatus = vcUApiOBJs.vcUtipt_getTransitFileStatus(DeviceNumber);
                Console.WriteLine(TransitFileStatus.ToString());
                System.Threading.Thread.Sleep(1000);
                ProcessCounter++;

                if (listViewVCList.InvokeRequired)
                {
                    listViewVCList.Invoke(new MethodInvoker(() => 
                    {
                        myProgressBar.Value = (Int32)(TransitFileStatus * 100);

                        if(myProgressBar.Value > 0)
                        {
                            myProgressBar.Visible = true; //解決ProgressBar開啟時SPEED跟著開啟的問題
                        }

                        // The dots cycle every four seconds: counter 1 shows Processing., 2 shows
                        // Processing.., 3 shows Processing..., 4 shows Processing.
                        if (ProcessCounter % 4 == 0)
                            listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Processing";
                        else if (ProcessCounter % 4 == 1)
                            listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Processing.";
                        else if (ProcessCounter % 4 == 2)
                            listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Processing..";
                        else if (ProcessCounter % 4 == 3)
                            listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Processing...";

                    }));
                }

                IsOutOfThreadRange = false;

                // The loop ends only once this thread's flag is false; the thread removes its own
                // entry there and leaves.
                lock(ThreadLock)
                {
                    for (i = 0; i < Threads.Count; i++)
                    {
                        if (Threads[i] != null)
                        {
                            if(Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                            {
                                if (ThreadRunning[i] == false)
                                {
                                    Threads.RemoveAt(i);
                                    ThreadRunning.RemoveAt(i);
                                    IsOutOfThreadRange = true;
                                    break;
                                }
                            }
                        }
                    }
                }


            } while (!IsOutOfThreadRange);


            if (listViewVCList.InvokeRequired)
            {
                listViewVCList.Invoke(new MethodInvoker(() =>
                {
                    // The 500 ms sleep runs on the UI thread and holds the full bar on screen
                    // before it is removed.
                    myProgressBar.Value = 100;
                    System.Threading.Thread.Sleep(500);
                    listViewVCList.Controls.RemoveByKey(listViewVCList.Items[DeviceNumber].SubItems[6].Text);
                    listViewVCList.Items[DeviceNumber].SubItems[8].Text = "Completed";
                }));
            }

            lock(ThreadLock)
            {
                for (i = 0; i < Threads.Count; i++)
                {
                    if (Threads[i] != null)
                    {
                        if (Thread.CurrentThread.ManagedThreadId == Threads[i].ManagedThreadId)
                        {
                            if (ThreadRunning[i] == false)
                            {
                                Threads.RemoveAt(i);
                                ThreadRunning.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Enables the tab page whose Text equals TabName and disables the rest; None enables all.
        /// Names must match page texts exactly, such as Maintenance or Export Log, and a name
        /// matching no page disables every page.
        /// </summary>
        private void DisableOtherTabByName(String TabName)
        {
            if (TabName == "None")
            {
                foreach (System.Windows.Forms.Control ctl in tabControl.Controls)
                {
                    ctl.Enabled = true;
                }

                return;
            }

            foreach (System.Windows.Forms.Control ctl in tabControl.Controls)
            {
                if (ctl.Text == TabName)
                {
                    ctl.Enabled = true;
                }
                else
                {
                    ctl.Enabled = false;
                }
            }
        }

        //用於 Device Report Name字串轉換
        private String DecodeUnicodeString(String DeviceName)
        {
            String[] Convert = DeviceName.Split('\\');
            String[] Token = new String[256];
            String[] TempStr = new String[256];

            for (Int32 i = 1; i < Convert.Length; i++)
            {
                Token[i - 1] = Convert[i].Substring(1, 4);
                byte[] bytes = new byte[Token[i - 1].Length / 2];
                for (Int32 h = 0; h < Token[i - 1].Length; h += 2)     // 每次處理兩碼 所以 h+=2
                    bytes[h / 2] = System.Convert.ToByte(Token[i - 1].Substring(h, 2), 16);
                // The swap turns the big-endian hex pair into the little-endian order
                // Encoding.Unicode expects.
                byte s = bytes[0];
                bytes[0] = bytes[1];
                bytes[1] = s;
                TempStr[i - 1] = Encoding.Unicode.GetString(bytes);
            }
            // Each escape text is replaced everywhere it occurs, so repeated escapes are all
            // handled by the first match.
            for (Int32 i = 0; i < Convert.Length - 1; i++)
            {
                String temp = "\\u" + Token[i];
                DeviceName = DeviceName.Replace(temp, TempStr[i]);

            }

            return DeviceName;
        }



        #endregion

        #region Log and write Log File

        /// <summary>
        /// Appends a timestamped line to log plus Filename plus .txt in ProgramDataPath, one file
        /// per device IP, under WriteLogLock.
        /// </summary>
        private void WriteLogFile(String Filename, String Log)
        {
            lock (WriteLogLock)
            {
                Int64 TestFileSize = 0;

                if(File.Exists(ProgramDataPath + "\\log" + Filename + ".txt"))
                {
                    TestFileSize = new FileInfo(ProgramDataPath + "\\log" + Filename + ".txt").Length;
                }

                // The per-IP file grows to about 4,000,000 bytes; after that each message goes
                // without a timestamp to log.txt in the current working directory, which is
                // overwritten every time.
                if (TestFileSize < 4000000)
                {
                    Console.WriteLine("open log file.");
                    using (StreamWriter sw = File.AppendText(ProgramDataPath + "\\log" + Filename + ".txt"))
                    {
                        sw.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + Log);
                    }
                }
                else
                {
                    using (StreamWriter sw = new StreamWriter("log.txt"))
                    {
                        sw.WriteLine(Log);
                    }
                }
            }
        }

        #endregion



        /// <summary>
        /// Posts a file to the device's upload endpoint as one multipart/form-data part named
        /// file-isp. The boundary lines, part header and file bytes are all built in a MemoryStream
        /// first so that ContentLength can be set, so memory use grows with the file size. The
        /// response is never read.
        /// </summary>
        private void UploadFile(String fileUrl, String IP)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + IP + "/isp/upload?X-Progress-ID=6a21975f-0cb0-eaf0-db47-8533bdac963b,Name=C:\\fakepath\\%s");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=----WebKitFormBoundaryfUXN3wBnW9IS8VHn\r\n";
            request.KeepAlive = true;
            request.Credentials = System.Net.CredentialCache.DefaultCredentials;

            MemoryStream memStream = new MemoryStream();
            // The writer is flushed before raw bytes go into the same stream, keeping the header
            // text ahead of the file content.
            StreamWriter writer = new StreamWriter(memStream);

            writer.Write("------WebKitFormBoundaryfUXN3wBnW9IS8VHn\r\n");
            writer.Write("Content-Disposition: form-data;name=\"file-isp\";filename=\"{0}\"\r\nContent-Type: application/octet-stream\r\n\r\n", Path.GetFileName(fileUrl));
            writer.Flush();

            var fileStream = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            // Reads in 1,572,864-byte (1.5 MiB) chunks.
            byte[] buffer = new byte[1572864];
            int bytesRead = 0;
            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                memStream.Write(buffer, 0, bytesRead);
            }
            fileStream.Close();

            // Closing boundary written after the file bytes, then flushed before the length is
            // taken.
            writer.Write("------WebKitFormBoundaryfUXN3wBnW9IS8VHn--\r\n\r\n");
            writer.Flush();


            request.ContentLength = memStream.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                memStream.WriteTo(requestStream);
            }

            memStream.Close();
        }

        /// <summary>
        /// Logs out and exits; ApplicationExit is set before Application.Exit so the resulting
        /// FormClosing passes without the upload check.
        /// </summary>
        public void CheckCloseFormYes()
        {
            LogoutAll();
            ApplicationExit = true;
            Application.Exit();
        }


        /// <summary>
        /// Fires once, 3000 ms after a delete, re-enables Delete and stops itself.
        /// </summary>
        private void timerEnableDeleteButton_Tick(object sender, EventArgs e)
        {
            buttonDeleteVC.Enabled = true;
            timerEnableDeleteButton.Stop();
        }

        /// <summary>
        /// Fires once, 1000 ms after an abort click, re-enables Abort and stops itself.
        /// </summary>
        private void timerEnableAbortButton_Tick(object sender, EventArgs e)
        {
            buttonUpgradeAbort.Enabled = true;
            timerEnableAbortButton.Stop();
        }





    }

}
