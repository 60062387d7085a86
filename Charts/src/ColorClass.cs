/*
 * Holds one Color whose property is shown under a blank display name.
 */
using System.ComponentModel;
using System.Drawing;

namespace WellaRio
{
    public class ColorClass
    {
        [DisplayName(" ")]
        public Color color { get; set; }
    }
}
