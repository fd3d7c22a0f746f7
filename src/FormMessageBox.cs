/*
 * Asks for confirmation before closing: Yes hands the decision back to the owning Form1 through
 * CheckCloseFormYes, and No only closes this dialog.
 */
using System;
using System.Windows.Forms;

namespace VCUtility
{
    //韌體上傳中關閉程式時的確認視窗
    public partial class FormMessageBox : Form
    {
        private Form1 OwnerForm;

        public FormMessageBox(Form1 Owner)
        {
            InitializeComponent();
            OwnerForm = Owner;
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            // This handler leaves closing the dialog to Form1.
            OwnerForm.CheckCloseFormYes();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
