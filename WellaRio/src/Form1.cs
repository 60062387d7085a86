using System.Windows.Forms;

namespace WellaRio
{
    /// <summary>
    /// Hidden form that hosts the broker's control for TWSServer; it is never shown.
    /// </summary>
    public class Form1 : Form
    {
        public AxTWSLib.AxTws axTws1;

        public Form1()
        {
            axTws1 = new AxTWSLib.AxTws();
            axTws1.Name = "axTws1";
            Controls.Add(axTws1);
            ShowInTaskbar = false;
        }
    }
}
