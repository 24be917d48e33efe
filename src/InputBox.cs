/*
 * Builds a fixed, centered dialog whose OK and Cancel buttons close it with their DialogResult,
 * and also on Enter and Escape.
 */
using System;
using System.Windows.Forms;

namespace PelviVio
{
    /// <summary>
    /// Asks one value: the caller sets the title and labelInfo, fills textBoxValue, or shows
    /// comboBoxValue in its place, and reads the value back after OK.
    /// </summary>
    public class InputBox : Form
    {
        private System.ComponentModel.IContainer components = null;
        public Label labelInfo;
        public TextBox textBoxValue;
        /// <summary>
        /// Lies over the same spot as textBoxValue and starts hidden.
        /// </summary>
        public ComboBox comboBoxValue;
        private Button buttonOk;
        private Button buttonCancel;

        public InputBox()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the labels in the program's language replace
            // the designer's "OK" and "Cancel".
            buttonOk.Text = txt.GetStr(txt.STR_ID.OK, txt.ProgLang);
            buttonCancel.Text = txt.GetStr(txt.STR_ID.CANCEL, txt.ProgLang);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.textBoxValue = new TextBox();
            this.comboBoxValue = new ComboBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(12, 9);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Text = "Info";
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new System.Drawing.Point(12, 30);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(236, 20);
            this.textBoxValue.TabIndex = 0;
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxValue.Location = new System.Drawing.Point(12, 30);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(236, 21);
            this.comboBoxValue.TabIndex = 1;
            this.comboBoxValue.Visible = false;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(92, 62);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(173, 62);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // InputBox
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 97);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.comboBoxValue);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "InputBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
