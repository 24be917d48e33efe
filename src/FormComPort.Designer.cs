namespace PelviVio {
    partial class FormComPort
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.numericUpDownComPortInterval = new System.Windows.Forms.NumericUpDown();
            this.comboBoxBaudrate = new System.Windows.Forms.ComboBox();
            this.labelInterval = new System.Windows.Forms.Label();
            this.labelBaudrate = new System.Windows.Forms.Label();
            this.labelPortName = new System.Windows.Forms.Label();
            this.comboBoxPortName = new System.Windows.Forms.ComboBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.comboBoxParity = new System.Windows.Forms.ComboBox();
            this.comboBoxStopBits = new System.Windows.Forms.ComboBox();
            this.labelParity = new System.Windows.Forms.Label();
            this.labelStopBits = new System.Windows.Forms.Label();
            this.labelRts = new System.Windows.Forms.Label();
            this.checkBoxRts = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownComPortInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDownComPortInterval
            // 
            this.numericUpDownComPortInterval.Cursor = System.Windows.Forms.Cursors.Default;
            this.numericUpDownComPortInterval.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownComPortInterval.Location = new System.Drawing.Point(76, 168);
            this.numericUpDownComPortInterval.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownComPortInterval.Minimum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownComPortInterval.Name = "numericUpDownComPortInterval";
            this.numericUpDownComPortInterval.Size = new System.Drawing.Size(112, 20);
            this.numericUpDownComPortInterval.TabIndex = 12;
            this.numericUpDownComPortInterval.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // comboBoxBaudrate
            // 
            this.comboBoxBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBaudrate.FormattingEnabled = true;
            this.comboBoxBaudrate.Location = new System.Drawing.Point(76, 40);
            this.comboBoxBaudrate.Name = "comboBoxBaudrate";
            this.comboBoxBaudrate.Size = new System.Drawing.Size(112, 21);
            this.comboBoxBaudrate.TabIndex = 11;
            // 
            // labelInterval
            // 
            this.labelInterval.AutoSize = true;
            this.labelInterval.Location = new System.Drawing.Point(12, 170);
            this.labelInterval.Name = "labelInterval";
            this.labelInterval.Size = new System.Drawing.Size(42, 13);
            this.labelInterval.TabIndex = 10;
            this.labelInterval.Text = "Interval";
            // 
            // labelBaudrate
            // 
            this.labelBaudrate.AutoSize = true;
            this.labelBaudrate.Location = new System.Drawing.Point(12, 43);
            this.labelBaudrate.Name = "labelBaudrate";
            this.labelBaudrate.Size = new System.Drawing.Size(53, 13);
            this.labelBaudrate.TabIndex = 9;
            this.labelBaudrate.Text = "Baudrate:";
            // 
            // labelPortName
            // 
            this.labelPortName.AutoSize = true;
            this.labelPortName.Location = new System.Drawing.Point(12, 9);
            this.labelPortName.Name = "labelPortName";
            this.labelPortName.Size = new System.Drawing.Size(29, 13);
            this.labelPortName.TabIndex = 8;
            this.labelPortName.Text = "Port:";
            // 
            // comboBoxPortName
            // 
            this.comboBoxPortName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPortName.FormattingEnabled = true;
            this.comboBoxPortName.Location = new System.Drawing.Point(76, 6);
            this.comboBoxPortName.Name = "comboBoxPortName";
            this.comboBoxPortName.Size = new System.Drawing.Size(112, 21);
            this.comboBoxPortName.TabIndex = 7;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(15, 206);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 14;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(113, 206);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // comboBoxParity
            // 
            this.comboBoxParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParity.FormattingEnabled = true;
            this.comboBoxParity.Location = new System.Drawing.Point(76, 74);
            this.comboBoxParity.Name = "comboBoxParity";
            this.comboBoxParity.Size = new System.Drawing.Size(112, 21);
            this.comboBoxParity.TabIndex = 16;
            // 
            // comboBoxStopBits
            // 
            this.comboBoxStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStopBits.FormattingEnabled = true;
            this.comboBoxStopBits.Location = new System.Drawing.Point(76, 108);
            this.comboBoxStopBits.Name = "comboBoxStopBits";
            this.comboBoxStopBits.Size = new System.Drawing.Size(112, 21);
            this.comboBoxStopBits.TabIndex = 17;
            // 
            // labelParity
            // 
            this.labelParity.AutoSize = true;
            this.labelParity.Location = new System.Drawing.Point(12, 77);
            this.labelParity.Name = "labelParity";
            this.labelParity.Size = new System.Drawing.Size(36, 13);
            this.labelParity.TabIndex = 18;
            this.labelParity.Text = "Parity:";
            // 
            // labelStopBits
            // 
            this.labelStopBits.AutoSize = true;
            this.labelStopBits.Location = new System.Drawing.Point(12, 111);
            this.labelStopBits.Name = "labelStopBits";
            this.labelStopBits.Size = new System.Drawing.Size(51, 13);
            this.labelStopBits.TabIndex = 19;
            this.labelStopBits.Text = "Stop bits:";
            // 
            // labelRts
            // 
            this.labelRts.AutoSize = true;
            this.labelRts.Location = new System.Drawing.Point(12, 140);
            this.labelRts.Name = "labelRts";
            this.labelRts.Size = new System.Drawing.Size(32, 13);
            this.labelRts.TabIndex = 20;
            this.labelRts.Text = "RTS:";
            // 
            // checkBoxRts
            // 
            this.checkBoxRts.AutoSize = true;
            this.checkBoxRts.Location = new System.Drawing.Point(76, 139);
            this.checkBoxRts.Name = "checkBoxRts";
            this.checkBoxRts.Size = new System.Drawing.Size(48, 17);
            this.checkBoxRts.TabIndex = 21;
            this.checkBoxRts.Text = "RTS";
            this.checkBoxRts.UseVisualStyleBackColor = true;
            // 
            // FormComPort
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(203, 239);
            this.Controls.Add(this.checkBoxRts);
            this.Controls.Add(this.labelRts);
            this.Controls.Add(this.labelStopBits);
            this.Controls.Add(this.labelParity);
            this.Controls.Add(this.comboBoxStopBits);
            this.Controls.Add(this.comboBoxParity);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.numericUpDownComPortInterval);
            this.Controls.Add(this.comboBoxBaudrate);
            this.Controls.Add(this.labelInterval);
            this.Controls.Add(this.labelBaudrate);
            this.Controls.Add(this.labelPortName);
            this.Controls.Add(this.comboBoxPortName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormComPort";
            this.Text = "Com Port";
            this.Load += new System.EventHandler(this.FormComPort_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownComPortInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        public System.Windows.Forms.ComboBox comboBoxPortName;
        public System.Windows.Forms.ComboBox comboBoxBaudrate;
        public System.Windows.Forms.ComboBox comboBoxParity;
        public System.Windows.Forms.ComboBox comboBoxStopBits;
        public System.Windows.Forms.NumericUpDown numericUpDownComPortInterval;
        public System.Windows.Forms.Label labelInterval;
        public System.Windows.Forms.Label labelBaudrate;
        public System.Windows.Forms.Label labelPortName;
        public System.Windows.Forms.Label labelParity;
        public System.Windows.Forms.Label labelStopBits;
        public System.Windows.Forms.Label labelRts;
        private System.Windows.Forms.CheckBox checkBoxRts;
    }
}
