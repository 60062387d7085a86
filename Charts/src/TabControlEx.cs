using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WellaRio
{
    /// <summary>
    /// A TabControl that can hide its tab strip while keeping its pages.
    /// </summary>
    public class TabControlEx : TabControl
    {
        /// <summary>
        /// True unless set, as its DefaultValue says, so the designer can leave it out.
        /// </summary>
        [DefaultValue(true), Description("Shows or hides TabControl buttons")]
        public bool ShowTabHeaders
        {
            get;
            set;
        }

        public TabControlEx()
        {
            ShowTabHeaders = true;
        }

        protected override void WndProc( ref Message m )
        {
            // Intercepting TCM_ADJUSTRECT makes the page area fill the whole control, which hides
            // the headers. The designer still shows them.
            if (!ShowTabHeaders && m.Msg == 0x1328 && !this.DesignMode) //0x1328 - TCM_ADJUSTRECT
            {
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
