/*
 * A dialog for building an ordered list of VAR items from the full catalog: the left list shows
 * every catalog name in the chosen language, and the right list mirrors the vars field. Each
 * button handler changes vars first. UpdateListBox then rebuilds the right list from vars and
 * reselects an index, and UpdateControls enables the buttons from the current selections. lang
 * must be set before the form loads, since Load uses it for names and captions. OK and Cancel
 * close the form through their DialogResult, and the caller reads vars afterwards.
 */
namespace PelviVio
{
  using System;
  using System.Windows.Forms;
  using static DEV_VARS;
  using static txt;

  public class FormVariables : Form {
    ///<summary> To save the vars users have chosen</summary>
    public System.Collections.Generic.List<VAR> vars = new System.Collections.Generic.List<VAR>();
    ///<summary> User interface language </summary>
    public Language lang;



    private System.ComponentModel.IContainer components = null;
    private Button buttonOk;
    private Button buttonCancel;
    private Button buttonUp;
    private Button buttonDown;
    private ListBox listBoxAllVars;
    private ListBox listBoxSelectedVars;
    private Panel panelMid;
    private Button buttonRemAll;
    private Button buttonRemOne;
    private Button buttonAddAll;
    private Button buttonAddOne;
    private Panel panelBotLeft;
    private Panel panelBotRight;
    private Label labelAllVars;
    private Label labelSelectedVars;



    public FormVariables() {
      this.InitializeComponent();
    }



    private void FormVariables_Load(object sender, EventArgs e) {
      // The count is read once into i, and the loop starts at 1, so the catalog entry at index 0
      // is never listed.
      for (int i = GetNumAllVars(), ind = 1; ind < i; ind++) {
        this.listBoxAllVars.Items.Add(GetNameFromAllVars(ind, this.lang));
      }

      this.Text = GetStr(STR_ID.FORM_VARS_NAME, this.lang);
      this.labelAllVars.Text = GetStr(STR_ID.ALL_VARS, this.lang) + ":";
      this.labelSelectedVars.Text = GetStr(STR_ID.SELECTED_VARS, this.lang) + ":";
      this.buttonOk.Text = GetStr(STR_ID.OK, this.lang);
      this.buttonCancel.Text = GetStr(STR_ID.CANCEL, this.lang);
      // Unicode code points U+2191 and U+2193, the up and down arrows.
      this.buttonUp.Text = Convert.ToChar(8593).ToString();
      this.buttonDown.Text = Convert.ToChar(8595).ToString();

      // Shows whatever vars the caller filled in before showing the form, with the first item
      // selected, then fits the layout to the current size.
      this.UpdateListBox(0);
      this.Resizing();
    }



    private void FormVariables_Resize(object sender, EventArgs e) {
      this.Resizing();
    }



    private void buttonAddOne_Click(object sender, EventArgs e) {
      try {
        // The displayed name is mapped back to a VAR through the language-dependent GetVar. With
        // nothing selected, SelectedItem is null and the throw is swallowed, so nothing is added.
        // Incrementing past the last item throws as well and is swallowed after the add.
        DEV_VARS.Add(GetVar(this.listBoxAllVars.SelectedItem.ToString(), this.lang).Id, ref this.vars);
        //autoselect next element:
        this.listBoxAllVars.SelectedIndex++;
      }
      catch { }
      // -1 is clamped to 0 in UpdateListBox, so the first selected item becomes the current one.
      this.UpdateListBox(-1);
    }

    private void buttonAddAll_Click(object sender, EventArgs e) {
      this.vars = GetAllVars();
      this.UpdateListBox(0);
    }

    private void buttonRemAll_Click(object sender, EventArgs e) {
      this.vars.Clear();
      this.UpdateListBox(0);
    }

    private void buttonRemOne_Click(object sender, EventArgs e) {
      try {
        // With no selection the null SelectedItem throws and is swallowed, leaving vars unchanged.
        this.vars.Remove(GetVar(this.listBoxSelectedVars.SelectedItem.ToString(), this.lang));
      }
      catch { }
      // SelectedIndex still holds the old position here, because the list is rebuilt afterwards.
      // Removing item 3 selects item 2, and removing item 0 gives -1, which is clamped to 0.
      this.UpdateListBox(this.listBoxSelectedVars.SelectedIndex - 1);
    }

    private void buttonUp_Click(object sender, EventArgs e) {
      VAR buf;
      // The list box index is used directly as the vars index, which holds because UpdateListBox
      // always fills the box in vars order.
      int ind = this.listBoxSelectedVars.SelectedIndex;
      try {
        if (ind > 0) {
          buf = this.vars[ind];
          this.vars[ind] = this.vars[ind - 1];
          this.vars[ind - 1] = buf;
        }
      }
      catch { }
      // The selection follows the moved item: with ind = 2, items 2 and 1 swap and 1 is selected.
      // With ind 0 or -1, nothing swaps and the clamp selects 0.
      this.UpdateListBox(ind - 1);
    }

    private void buttonDown_Click(object sender, EventArgs e) {
      VAR buf;
      int ind = this.listBoxSelectedVars.SelectedIndex;
      try {
        // With no selection (ind = -1) the test passes, vars[-1] throws and the throw is
        // swallowed, so no swap happens.
        if (ind < this.listBoxSelectedVars.Items.Count - 1) {
          buf = this.vars[ind];
          this.vars[ind] = this.vars[ind + 1];
          this.vars[ind + 1] = buf;
        }
      }
      catch { }
      // The selection follows the item down, e.g. from 1 to 2.
      this.UpdateListBox(ind + 1);
    }

    private void listBoxAllVars_SelectedIndexChanged(object sender, EventArgs e) {
      this.UpdateControls();
    }

    private void listBoxSelectedVars_SelectedIndexChanged(object sender, EventArgs e) {
      this.UpdateControls();
    }



    /// <summary>
    /// Rebuilds the right list from vars and selects selectedIndex. Negative values become 0. An
    /// index past the end throws on assignment and is swallowed, leaving nothing selected after the
    /// Clear.
    /// </summary>
    private void UpdateListBox(int selectedIndex) {
      if (selectedIndex < 0) { selectedIndex = 0; }
      this.listBoxSelectedVars.Items.Clear();
      foreach (VAR var in this.vars) { this.listBoxSelectedVars.Items.Add(var.GetName(this.lang)); }
      try { this.listBoxSelectedVars.SelectedIndex = selectedIndex; }
      catch { }
      this.UpdateControls();
    }

    /// <summary> Контролирует enable кнопок </summary>
    private void UpdateControls() {
      // Add-one needs a selection on the left. Add-all is never disabled here.
      if (this.listBoxAllVars.SelectedIndex < 0) { this.buttonAddOne.Enabled = false; }
      else { this.buttonAddOne.Enabled = true; }

      if (this.listBoxSelectedVars.SelectedIndex < 0) {
        this.buttonRemOne.Enabled = false;
        this.buttonUp.Enabled = false;
        this.buttonDown.Enabled = false;
      }
      else {
        this.buttonRemOne.Enabled = true;
        // At the top item Up is off, and Down works only when there is a second item below.
        if (this.listBoxSelectedVars.SelectedIndex == 0) {
          this.buttonUp.Enabled = false;
          this.buttonDown.Enabled = (this.listBoxSelectedVars.Items.Count > 1);
        }
        else if (this.listBoxSelectedVars.SelectedIndex == this.listBoxSelectedVars.Items.Count - 1) {
          this.buttonUp.Enabled = true;
          this.buttonDown.Enabled = false;
        }
        else {
          this.buttonUp.Enabled = true;
          this.buttonDown.Enabled = true;
        }
      }
      // Remove-all depends on vars, not on the list selection.
      if (this.vars.Count == 0) { this.buttonRemAll.Enabled = false; }
      else { this.buttonRemAll.Enabled = true; }
    }

    /// <summary> Изменяет размеры панелей и контролов при ресайзе формы </summary>
    private void Resizing() {
      // Uses the outer form size with fixed pixel margins. For a height of 420, a 38 px bottom
      // panel and a 13 px label, the lists get 420-38-13-60 = 309 px and the bottom panels sit at
      // 349.
      this.listBoxAllVars.Height = this.Height - this.panelBotLeft.Height - this.labelAllVars.Height - 60;
      this.listBoxSelectedVars.Height = this.listBoxAllVars.Height;
      this.panelBotLeft.Top = this.listBoxAllVars.Height + 40;
      this.panelBotRight.Top = this.panelBotLeft.Top;
      // Centres the middle button panel vertically in the space above the bottom panels.
      this.panelMid.Top = (this.Height - this.panelBotLeft.Height) / 2 - this.panelMid.Height / 2;

      // Two equal list widths share what the middle panel leaves. For width 500 and a panel of 81:
      // (500-81-50)/2 = 184, the right list starts at 500-184-20 = 296, and with the left list at
      // 12 the panel goes to (12+184+296)/2-40 = 206.
      this.listBoxAllVars.Width = (this.Width - this.panelMid.Width - 50) / 2;
      this.listBoxSelectedVars.Width = this.listBoxAllVars.Width;
      this.listBoxSelectedVars.Left = this.Width - this.listBoxSelectedVars.Width - 20;
      this.panelBotRight.Left = this.listBoxSelectedVars.Left;
      this.panelMid.Left = (this.listBoxAllVars.Left + this.listBoxAllVars.Width + this.listBoxSelectedVars.Left)/2 - this.panelMid.Width / 2;
      this.labelSelectedVars.Left = this.listBoxSelectedVars.Left;
    }



    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. Only the Add, Remove, Up, Down, list-selection, Load and Resize handlers
    /// are wired here. OK and Cancel are the Accept and Cancel buttons, so Enter and Escape close
    /// the dialog. The English captions set here are replaced in Load.
    /// </summary>
    private void InitializeComponent() {
      this.buttonOk = new Button();
      this.buttonCancel = new Button();
      this.buttonUp = new Button();
      this.buttonDown = new Button();
      this.listBoxAllVars = new ListBox();
      this.listBoxSelectedVars = new ListBox();
      this.panelMid = new Panel();
      this.buttonRemAll = new Button();
      this.buttonRemOne = new Button();
      this.buttonAddAll = new Button();
      this.buttonAddOne = new Button();
      this.panelBotLeft = new Panel();
      this.panelBotRight = new Panel();
      this.labelAllVars = new Label();
      this.labelSelectedVars = new Label();
      this.panelMid.SuspendLayout();
      this.panelBotLeft.SuspendLayout();
      this.panelBotRight.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonOk
      // 
      this.buttonOk.DialogResult = DialogResult.OK;
      this.buttonOk.Location = new System.Drawing.Point(0, 3);
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Size = new System.Drawing.Size(75, 23);
      this.buttonOk.TabIndex = 6;
      this.buttonOk.Text = "OK";
      this.buttonOk.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(114, 3);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 7;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonUp
      // 
      this.buttonUp.Location = new System.Drawing.Point(0, 3);
      this.buttonUp.Name = "buttonUp";
      this.buttonUp.Size = new System.Drawing.Size(75, 23);
      this.buttonUp.TabIndex = 8;
      this.buttonUp.Text = "up";
      this.buttonUp.UseVisualStyleBackColor = true;
      this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
      // 
      // buttonDown
      // 
      this.buttonDown.Location = new System.Drawing.Point(104, 3);
      this.buttonDown.Name = "buttonDown";
      this.buttonDown.Size = new System.Drawing.Size(75, 23);
      this.buttonDown.TabIndex = 9;
      this.buttonDown.Text = "down";
      this.buttonDown.UseVisualStyleBackColor = true;
      this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
      // 
      // listBoxAllVars
      // 
      this.listBoxAllVars.FormattingEnabled = true;
      this.listBoxAllVars.Location = new System.Drawing.Point(12, 25);
      this.listBoxAllVars.Name = "listBoxAllVars";
      this.listBoxAllVars.Size = new System.Drawing.Size(189, 303);
      this.listBoxAllVars.TabIndex = 10;
      this.listBoxAllVars.SelectedIndexChanged += new System.EventHandler(this.listBoxAllVars_SelectedIndexChanged);
      // 
      // listBoxSelectedVars
      // 
      this.listBoxSelectedVars.FormattingEnabled = true;
      this.listBoxSelectedVars.Location = new System.Drawing.Point(294, 25);
      this.listBoxSelectedVars.Name = "listBoxSelectedVars";
      this.listBoxSelectedVars.Size = new System.Drawing.Size(179, 303);
      this.listBoxSelectedVars.TabIndex = 11;
      this.listBoxSelectedVars.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectedVars_SelectedIndexChanged);
      // 
      // panelMid
      // 
      this.panelMid.Controls.Add(this.buttonRemAll);
      this.panelMid.Controls.Add(this.buttonRemOne);
      this.panelMid.Controls.Add(this.buttonAddAll);
      this.panelMid.Controls.Add(this.buttonAddOne);
      this.panelMid.Location = new System.Drawing.Point(207, 128);
      this.panelMid.Name = "panelMid";
      this.panelMid.Size = new System.Drawing.Size(81, 118);
      this.panelMid.TabIndex = 12;
      // 
      // buttonRemAll
      // 
      this.buttonRemAll.Location = new System.Drawing.Point(18, 90);
      this.buttonRemAll.Name = "buttonRemAll";
      this.buttonRemAll.Size = new System.Drawing.Size(44, 23);
      this.buttonRemAll.TabIndex = 9;
      this.buttonRemAll.Text = "<<";
      this.buttonRemAll.UseVisualStyleBackColor = true;
      this.buttonRemAll.Click += new System.EventHandler(this.buttonRemAll_Click);
      // 
      // buttonRemOne
      // 
      this.buttonRemOne.Location = new System.Drawing.Point(18, 61);
      this.buttonRemOne.Name = "buttonRemOne";
      this.buttonRemOne.Size = new System.Drawing.Size(44, 23);
      this.buttonRemOne.TabIndex = 8;
      this.buttonRemOne.Text = "<";
      this.buttonRemOne.UseVisualStyleBackColor = true;
      this.buttonRemOne.Click += new System.EventHandler(this.buttonRemOne_Click);
      // 
      // buttonAddAll
      // 
      this.buttonAddAll.Location = new System.Drawing.Point(18, 32);
      this.buttonAddAll.Name = "buttonAddAll";
      this.buttonAddAll.Size = new System.Drawing.Size(44, 23);
      this.buttonAddAll.TabIndex = 7;
      this.buttonAddAll.Text = ">>";
      this.buttonAddAll.UseVisualStyleBackColor = true;
      this.buttonAddAll.Click += new System.EventHandler(this.buttonAddAll_Click);
      // 
      // buttonAddOne
      // 
      this.buttonAddOne.Location = new System.Drawing.Point(18, 3);
      this.buttonAddOne.Name = "buttonAddOne";
      this.buttonAddOne.Size = new System.Drawing.Size(44, 23);
      this.buttonAddOne.TabIndex = 6;
      this.buttonAddOne.Text = ">";
      this.buttonAddOne.UseVisualStyleBackColor = true;
      this.buttonAddOne.Click += new System.EventHandler(this.buttonAddOne_Click);
      // 
      // panelBotLeft
      // 
      this.panelBotLeft.Controls.Add(this.buttonOk);
      this.panelBotLeft.Controls.Add(this.buttonCancel);
      this.panelBotLeft.Location = new System.Drawing.Point(12, 338);
      this.panelBotLeft.Name = "panelBotLeft";
      this.panelBotLeft.Size = new System.Drawing.Size(189, 38);
      this.panelBotLeft.TabIndex = 13;
      // 
      // panelBotRight
      // 
      this.panelBotRight.Controls.Add(this.buttonUp);
      this.panelBotRight.Controls.Add(this.buttonDown);
      this.panelBotRight.Location = new System.Drawing.Point(297, 338);
      this.panelBotRight.Name = "panelBotRight";
      this.panelBotRight.Size = new System.Drawing.Size(179, 38);
      this.panelBotRight.TabIndex = 8;
      // 
      // labelAllVars
      // 
      this.labelAllVars.AutoSize = true;
      this.labelAllVars.Location = new System.Drawing.Point(9, 9);
      this.labelAllVars.Name = "labelAllVars";
      this.labelAllVars.Size = new System.Drawing.Size(44, 13);
      this.labelAllVars.TabIndex = 14;
      this.labelAllVars.Text = "All vars:";
      // 
      // labelSelectedVars
      // 
      this.labelSelectedVars.AutoSize = true;
      this.labelSelectedVars.Location = new System.Drawing.Point(294, 9);
      this.labelSelectedVars.Name = "labelSelectedVars";
      this.labelSelectedVars.Size = new System.Drawing.Size(75, 13);
      this.labelSelectedVars.TabIndex = 15;
      this.labelSelectedVars.Text = "Selected vars:";
      // 
      // FormVariables
      // 
      this.AcceptButton = this.buttonOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(484, 382);
      this.Controls.Add(this.labelSelectedVars);
      this.Controls.Add(this.labelAllVars);
      this.Controls.Add(this.panelBotRight);
      this.Controls.Add(this.panelBotLeft);
      this.Controls.Add(this.panelMid);
      this.Controls.Add(this.listBoxSelectedVars);
      this.Controls.Add(this.listBoxAllVars);
      this.Name = "FormVariables";
      this.Text = "Variables";
      this.Load += new System.EventHandler(this.FormVariables_Load);
      this.Resize += new System.EventHandler(this.FormVariables_Resize);
      this.panelMid.ResumeLayout(false);
      this.panelBotLeft.ResumeLayout(false);
      this.panelBotRight.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
