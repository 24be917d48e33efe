/*
 * A form that stands in as a device view: it keeps only its device id and does nothing on any
 * update, display, language or color call, and the code here never raises DeviceClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace PelviVio
{


    public class FormUnknown : Form, IDeviceView
    {
        private int devId;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The empty default handler lets the event be invoked without a null check.
        /// </summary>
        public event Action<int, DEV_VARS.VAR_ID, MouseButtons, int> DeviceClicked = delegate (int d, DEV_VARS.VAR_ID e, MouseButtons g, int v) { };
        public FormUnknown(int devId)
        {
            this.devId = devId;
            InitializeComponent();
        }

        public int Id { get => devId; }
        public void UpdateData(IDeviceData data){ }
        public void UpdateDevComStatus(bool isConnected) { }
        public void Display(bool visible) { }
        public void UpdateLanguage() { }
        public void SetDevGraphColors(DictGraphColorVar devGraphColors) { }

        /// <summary>
        /// Reports the form's own Visible state, which Display leaves unchanged.
        /// </summary>
        bool IDeviceView.Visible { get => this.Visible; }

        /// <summary>
        /// Disposes the component container only on explicit disposal, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "FormUnknown";
        }
        
    }


}
