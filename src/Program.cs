using System;
using System.Windows.Forms;

namespace PelviVio
{
    static class Program
    {
        /// <summary>
        /// Joins the windows to the presenter, which owns the model, and runs the message loop
        /// until the main window closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FormMain formMain = new FormMain();
            Presenter presenter = new Presenter(formMain, new FormComPort(), new FormFind());
            presenter.Run();
            Application.Run(formMain);
        }
    }
}
