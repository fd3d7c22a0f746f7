namespace VCUtility
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerEnableDeleteButton;
        private System.Windows.Forms.Timer timerEnableAbortButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.buttonAdd = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageMaintenance = new System.Windows.Forms.TabPage();
            this.groupBoxFirmwareUpgrade = new System.Windows.Forms.GroupBox();
            this.buttonSelectFirmwareFile = new System.Windows.Forms.Button();
            this.textBoxFirmwarePath = new System.Windows.Forms.TextBox();
            this.buttonUpgradeAbort = new System.Windows.Forms.Button();
            this.buttonFirmwareUpgrade = new System.Windows.Forms.Button();
            this.tabPagePhonebook = new System.Windows.Forms.TabPage();
            this.groupBoxImportExportPB = new System.Windows.Forms.GroupBox();
            this.buttonApplyPB = new System.Windows.Forms.Button();
            this.textBoxPBPath = new System.Windows.Forms.TextBox();
            this.buttonPBExport = new System.Windows.Forms.Button();
            this.buttonPBImport = new System.Windows.Forms.Button();
            this.tabPageLog = new System.Windows.Forms.TabPage();
            this.groupBoxExportLog = new System.Windows.Forms.GroupBox();
            this.buttonSelectLogPath = new System.Windows.Forms.Button();
            this.textBoxExportLogPath = new System.Windows.Forms.TextBox();
            this.buttonExportLog = new System.Windows.Forms.Button();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelIP = new System.Windows.Forms.Label();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.groupBoxListVC = new System.Windows.Forms.GroupBox();
            this.buttonDeleteVC = new System.Windows.Forms.Button();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.groupBoxLogin = new System.Windows.Forms.GroupBox();
            this.textBoxSpecificName = new System.Windows.Forms.TextBox();
            this.labelSpecificName = new System.Windows.Forms.Label();
            this.textBoxEdit = new System.Windows.Forms.TextBox();
            this.timerEnableDeleteButton = new System.Windows.Forms.Timer(this.components);
            this.timerEnableAbortButton = new System.Windows.Forms.Timer(this.components);
            this.tabControl.SuspendLayout();
            this.tabPageMaintenance.SuspendLayout();
            this.groupBoxFirmwareUpgrade.SuspendLayout();
            this.tabPagePhonebook.SuspendLayout();
            this.groupBoxImportExportPB.SuspendLayout();
            this.tabPageLog.SuspendLayout();
            this.groupBoxExportLog.SuspendLayout();
            this.groupBoxListVC.SuspendLayout();
            this.groupBoxLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(519, 46);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(131, 23);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Add into the list";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageMaintenance);
            this.tabControl.Controls.Add(this.tabPagePhonebook);
            this.tabControl.Controls.Add(this.tabPageLog);
            this.tabControl.Location = new System.Drawing.Point(34, 108);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(911, 376);
            this.tabControl.TabIndex = 2;
            // 
            // tabPageMaintenance
            // 
            this.tabPageMaintenance.BackColor = System.Drawing.Color.Transparent;
            this.tabPageMaintenance.Controls.Add(this.groupBoxFirmwareUpgrade);
            this.tabPageMaintenance.Location = new System.Drawing.Point(4, 22);
            this.tabPageMaintenance.Name = "tabPageMaintenance";
            this.tabPageMaintenance.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMaintenance.Size = new System.Drawing.Size(903, 350);
            this.tabPageMaintenance.TabIndex = 0;
            this.tabPageMaintenance.Text = "Maintenance";
            // 
            // groupBoxFirmwareUpgrade
            // 
            this.groupBoxFirmwareUpgrade.Controls.Add(this.buttonSelectFirmwareFile);
            this.groupBoxFirmwareUpgrade.Controls.Add(this.textBoxFirmwarePath);
            this.groupBoxFirmwareUpgrade.Controls.Add(this.buttonUpgradeAbort);
            this.groupBoxFirmwareUpgrade.Controls.Add(this.buttonFirmwareUpgrade);
            this.groupBoxFirmwareUpgrade.Location = new System.Drawing.Point(12, 245);
            this.groupBoxFirmwareUpgrade.Name = "groupBoxFirmwareUpgrade";
            this.groupBoxFirmwareUpgrade.Size = new System.Drawing.Size(309, 90);
            this.groupBoxFirmwareUpgrade.TabIndex = 9;
            this.groupBoxFirmwareUpgrade.TabStop = false;
            this.groupBoxFirmwareUpgrade.Text = "Firmware Upgrade";
            // 
            // buttonSelectFirmwareFile
            // 
            this.buttonSelectFirmwareFile.Location = new System.Drawing.Point(243, 29);
            this.buttonSelectFirmwareFile.Name = "buttonSelectFirmwareFile";
            this.buttonSelectFirmwareFile.Size = new System.Drawing.Size(56, 23);
            this.buttonSelectFirmwareFile.TabIndex = 3;
            this.buttonSelectFirmwareFile.Text = "...";
            this.buttonSelectFirmwareFile.UseVisualStyleBackColor = true;
            this.buttonSelectFirmwareFile.Click += new System.EventHandler(this.buttonSelectFWFile_Click);
            // 
            // textBoxFirmwarePath
            // 
            this.textBoxFirmwarePath.Location = new System.Drawing.Point(7, 31);
            this.textBoxFirmwarePath.Name = "textBoxFirmwarePath";
            this.textBoxFirmwarePath.ReadOnly = true;
            this.textBoxFirmwarePath.Size = new System.Drawing.Size(229, 22);
            this.textBoxFirmwarePath.TabIndex = 2;
            // 
            // buttonUpgradeAbort
            // 
            this.buttonUpgradeAbort.Location = new System.Drawing.Point(224, 61);
            this.buttonUpgradeAbort.Name = "buttonUpgradeAbort";
            this.buttonUpgradeAbort.Size = new System.Drawing.Size(75, 23);
            this.buttonUpgradeAbort.TabIndex = 1;
            this.buttonUpgradeAbort.Text = "Abort";
            this.buttonUpgradeAbort.UseVisualStyleBackColor = true;
            this.buttonUpgradeAbort.Click += new System.EventHandler(this.buttonUpgradeAbort_Click);
            // 
            // buttonFirmwareUpgrade
            // 
            this.buttonFirmwareUpgrade.Location = new System.Drawing.Point(142, 61);
            this.buttonFirmwareUpgrade.Name = "buttonFirmwareUpgrade";
            this.buttonFirmwareUpgrade.Size = new System.Drawing.Size(75, 23);
            this.buttonFirmwareUpgrade.TabIndex = 0;
            this.buttonFirmwareUpgrade.Text = "Upgrade";
            this.buttonFirmwareUpgrade.UseVisualStyleBackColor = true;
            this.buttonFirmwareUpgrade.Click += new System.EventHandler(this.buttonFirmwareUpgrade_Click);
            // 
            // tabPagePhonebook
            // 
            this.tabPagePhonebook.BackColor = System.Drawing.Color.Transparent;
            this.tabPagePhonebook.Controls.Add(this.groupBoxImportExportPB);
            this.tabPagePhonebook.Location = new System.Drawing.Point(4, 22);
            this.tabPagePhonebook.Name = "tabPagePhonebook";
            this.tabPagePhonebook.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePhonebook.Size = new System.Drawing.Size(903, 350);
            this.tabPagePhonebook.TabIndex = 1;
            this.tabPagePhonebook.Text = "Import/Export Phonebook";
            // 
            // groupBoxImportExportPB
            // 
            this.groupBoxImportExportPB.Controls.Add(this.buttonApplyPB);
            this.groupBoxImportExportPB.Controls.Add(this.textBoxPBPath);
            this.groupBoxImportExportPB.Controls.Add(this.buttonPBExport);
            this.groupBoxImportExportPB.Controls.Add(this.buttonPBImport);
            this.groupBoxImportExportPB.Location = new System.Drawing.Point(12, 245);
            this.groupBoxImportExportPB.Name = "groupBoxImportExportPB";
            this.groupBoxImportExportPB.Size = new System.Drawing.Size(309, 90);
            this.groupBoxImportExportPB.TabIndex = 10;
            this.groupBoxImportExportPB.TabStop = false;
            this.groupBoxImportExportPB.Text = "Import/Export Phonebook";
            // 
            // buttonApplyPB
            // 
            this.buttonApplyPB.Location = new System.Drawing.Point(243, 29);
            this.buttonApplyPB.Name = "buttonApplyPB";
            this.buttonApplyPB.Size = new System.Drawing.Size(56, 23);
            this.buttonApplyPB.TabIndex = 3;
            this.buttonApplyPB.Text = "Apply";
            this.buttonApplyPB.UseVisualStyleBackColor = true;
            this.buttonApplyPB.Visible = false;
            this.buttonApplyPB.Click += new System.EventHandler(this.buttonApplyPB_Click);
            // 
            // textBoxPBPath
            // 
            this.textBoxPBPath.Location = new System.Drawing.Point(7, 31);
            this.textBoxPBPath.Name = "textBoxPBPath";
            this.textBoxPBPath.Size = new System.Drawing.Size(292, 22);
            this.textBoxPBPath.TabIndex = 2;
            // 
            // buttonPBExport
            // 
            this.buttonPBExport.Location = new System.Drawing.Point(224, 61);
            this.buttonPBExport.Name = "buttonPBExport";
            this.buttonPBExport.Size = new System.Drawing.Size(75, 23);
            this.buttonPBExport.TabIndex = 1;
            this.buttonPBExport.Text = "Export Folder";
            this.buttonPBExport.UseVisualStyleBackColor = true;
            this.buttonPBExport.Click += new System.EventHandler(this.buttonPBExport_Click);
            // 
            // buttonPBImport
            // 
            this.buttonPBImport.Location = new System.Drawing.Point(142, 61);
            this.buttonPBImport.Name = "buttonPBImport";
            this.buttonPBImport.Size = new System.Drawing.Size(75, 23);
            this.buttonPBImport.TabIndex = 0;
            this.buttonPBImport.Text = "Import";
            this.buttonPBImport.UseVisualStyleBackColor = true;
            this.buttonPBImport.Click += new System.EventHandler(this.buttonPBImport_Click);
            // 
            // tabPageLog
            // 
            this.tabPageLog.BackColor = System.Drawing.Color.Transparent;
            this.tabPageLog.Controls.Add(this.groupBoxExportLog);
            this.tabPageLog.Location = new System.Drawing.Point(4, 22);
            this.tabPageLog.Name = "tabPageLog";
            this.tabPageLog.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLog.Size = new System.Drawing.Size(903, 350);
            this.tabPageLog.TabIndex = 2;
            this.tabPageLog.Text = "Export Log";
            // 
            // groupBoxExportLog
            // 
            this.groupBoxExportLog.Controls.Add(this.buttonSelectLogPath);
            this.groupBoxExportLog.Controls.Add(this.textBoxExportLogPath);
            this.groupBoxExportLog.Controls.Add(this.buttonExportLog);
            this.groupBoxExportLog.Location = new System.Drawing.Point(12, 245);
            this.groupBoxExportLog.Name = "groupBoxExportLog";
            this.groupBoxExportLog.Size = new System.Drawing.Size(309, 90);
            this.groupBoxExportLog.TabIndex = 11;
            this.groupBoxExportLog.TabStop = false;
            this.groupBoxExportLog.Text = "Export Log";
            // 
            // buttonSelectLogPath
            // 
            this.buttonSelectLogPath.Location = new System.Drawing.Point(243, 29);
            this.buttonSelectLogPath.Name = "buttonSelectLogPath";
            this.buttonSelectLogPath.Size = new System.Drawing.Size(56, 23);
            this.buttonSelectLogPath.TabIndex = 3;
            this.buttonSelectLogPath.Text = "...";
            this.buttonSelectLogPath.UseVisualStyleBackColor = true;
            this.buttonSelectLogPath.Click += new System.EventHandler(this.buttonSelectLogPath_Click);
            // 
            // textBoxExportLogPath
            // 
            this.textBoxExportLogPath.Location = new System.Drawing.Point(7, 31);
            this.textBoxExportLogPath.Name = "textBoxExportLogPath";
            this.textBoxExportLogPath.Size = new System.Drawing.Size(229, 22);
            this.textBoxExportLogPath.TabIndex = 2;
            // 
            // buttonExportLog
            // 
            this.buttonExportLog.Location = new System.Drawing.Point(224, 61);
            this.buttonExportLog.Name = "buttonExportLog";
            this.buttonExportLog.Size = new System.Drawing.Size(75, 23);
            this.buttonExportLog.TabIndex = 1;
            this.buttonExportLog.Text = "Export";
            this.buttonExportLog.UseVisualStyleBackColor = true;
            this.buttonExportLog.Click += new System.EventHandler(this.buttonExportLog_Click);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(306, 35);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(140, 22);
            this.textBoxPassword.TabIndex = 6;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(304, 18);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(48, 12);
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password";
            // 
            // labelIP
            // 
            this.labelIP.AutoSize = true;
            this.labelIP.Location = new System.Drawing.Point(160, 18);
            this.labelIP.Name = "labelIP";
            this.labelIP.Size = new System.Drawing.Size(67, 12);
            this.labelIP.TabIndex = 6;
            this.labelIP.Text = "IPv4 Address";
            // 
            // textBoxIP
            // 
            this.textBoxIP.Location = new System.Drawing.Point(160, 36);
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new System.Drawing.Size(140, 22);
            this.textBoxIP.TabIndex = 5;
            // 
            // groupBoxListVC
            // 
            this.groupBoxListVC.Controls.Add(this.buttonDeleteVC);
            this.groupBoxListVC.Controls.Add(this.buttonSelectAll);
            this.groupBoxListVC.Location = new System.Drawing.Point(34, 490);
            this.groupBoxListVC.Name = "groupBoxListVC";
            this.groupBoxListVC.Size = new System.Drawing.Size(876, 217);
            this.groupBoxListVC.TabIndex = 7;
            this.groupBoxListVC.TabStop = false;
            this.groupBoxListVC.Text = "Video Conference System List";
            // 
            // buttonDeleteVC
            // 
            this.buttonDeleteVC.Location = new System.Drawing.Point(142, 21);
            this.buttonDeleteVC.Name = "buttonDeleteVC";
            this.buttonDeleteVC.Size = new System.Drawing.Size(75, 23);
            this.buttonDeleteVC.TabIndex = 9;
            this.buttonDeleteVC.Text = "Delete";
            this.buttonDeleteVC.UseVisualStyleBackColor = true;
            this.buttonDeleteVC.Click += new System.EventHandler(this.buttonDeleteVC_Click);
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Location = new System.Drawing.Point(16, 21);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(118, 23);
            this.buttonSelectAll.TabIndex = 8;
            this.buttonSelectAll.Text = "Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            // 
            // groupBoxLogin
            // 
            this.groupBoxLogin.Controls.Add(this.textBoxSpecificName);
            this.groupBoxLogin.Controls.Add(this.labelSpecificName);
            this.groupBoxLogin.Controls.Add(this.labelIP);
            this.groupBoxLogin.Controls.Add(this.textBoxPassword);
            this.groupBoxLogin.Controls.Add(this.labelPassword);
            this.groupBoxLogin.Controls.Add(this.textBoxIP);
            this.groupBoxLogin.Location = new System.Drawing.Point(34, 13);
            this.groupBoxLogin.Name = "groupBoxLogin";
            this.groupBoxLogin.Size = new System.Drawing.Size(470, 75);
            this.groupBoxLogin.TabIndex = 8;
            this.groupBoxLogin.TabStop = false;
            this.groupBoxLogin.Text = "Login";
            // 
            // textBoxSpecificName
            // 
            this.textBoxSpecificName.Location = new System.Drawing.Point(10, 35);
            this.textBoxSpecificName.Name = "textBoxSpecificName";
            this.textBoxSpecificName.Size = new System.Drawing.Size(140, 22);
            this.textBoxSpecificName.TabIndex = 4;
            // 
            // labelSpecificName
            // 
            this.labelSpecificName.AutoSize = true;
            this.labelSpecificName.Location = new System.Drawing.Point(8, 18);
            this.labelSpecificName.Name = "labelSpecificName";
            this.labelSpecificName.Size = new System.Drawing.Size(72, 12);
            this.labelSpecificName.TabIndex = 7;
            this.labelSpecificName.Text = "Specific Name";
            // 
            // textBoxEdit
            // 
            this.textBoxEdit.HideSelection = false;
            this.textBoxEdit.Location = new System.Drawing.Point(606, 76);
            this.textBoxEdit.Name = "textBoxEdit";
            this.textBoxEdit.Size = new System.Drawing.Size(100, 22);
            this.textBoxEdit.TabIndex = 12;
            this.textBoxEdit.Visible = false;
            // 
            // timerEnableDeleteButton
            // 
            this.timerEnableDeleteButton.Interval = 3000;
            this.timerEnableDeleteButton.Tick += new System.EventHandler(this.timerEnableDeleteButton_Tick);
            // 
            // timerEnableAbortButton
            // 
            this.timerEnableAbortButton.Interval = 1000;
            this.timerEnableAbortButton.Tick += new System.EventHandler(this.timerEnableAbortButton_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(982, 518);
            this.Controls.Add(this.textBoxEdit);
            this.Controls.Add(this.groupBoxListVC);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.groupBoxLogin);
            this.Controls.Add(this.buttonAdd);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "VCUtility 1.0.0006";
            this.tabControl.ResumeLayout(false);
            this.tabPageMaintenance.ResumeLayout(false);
            this.groupBoxFirmwareUpgrade.ResumeLayout(false);
            this.groupBoxFirmwareUpgrade.PerformLayout();
            this.tabPagePhonebook.ResumeLayout(false);
            this.groupBoxImportExportPB.ResumeLayout(false);
            this.groupBoxImportExportPB.PerformLayout();
            this.tabPageLog.ResumeLayout(false);
            this.groupBoxExportLog.ResumeLayout(false);
            this.groupBoxExportLog.PerformLayout();
            this.groupBoxListVC.ResumeLayout(false);
            this.groupBoxLogin.ResumeLayout(false);
            this.groupBoxLogin.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
