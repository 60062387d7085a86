/*
 * Holds a named set of chart colours and lets XmlSerializer store them as text. Each Color field
 * is kept out of the XML and written instead through a string property that converts with the
 * Color type converter; Default supplies a starting scheme.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WellaRio.Settings
{
    [Serializable()]
    public class ColorScheme
    {
        /// <summary>
        /// The drawing code reads these colour fields; XmlIgnore keeps them out of the XML so each
        /// colour appears once, as its string element.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color backColor;

        [XmlIgnore]
        public System.Drawing.Color foreColor;

        [XmlIgnore]
        public System.Drawing.Color axisColor;

        [XmlIgnore]
        public System.Drawing.Color toolColor;

        [XmlIgnore]
        public System.Drawing.Color labelColor;

        public string Name { get; set; }

        /// <summary>
        /// The getter asks the converter for text, such as "Cyan" for a named colour, and the
        /// setter parses text back into backColor; the other four properties work the same way for
        /// their fields.
        /// </summary>
        [XmlElement("BackColor")]
        public string SerializedBackColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertTo(backColor, typeof(string));
            }
            set
            {
                backColor = (System.Drawing.Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFrom(value);
            }
        }

        [XmlElement("ForeColor")]
        public string SerializedForeColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertTo(foreColor, typeof(string));
            }
            set
            {
                foreColor = (System.Drawing.Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFrom(value);
            }
        }

        [XmlElement("AxisColor")]
        public string SerializedAxisColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertTo(axisColor, typeof(string));
            }
            set
            {
                axisColor = (System.Drawing.Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFrom(value);
            }
        }

        [XmlElement("ToolColor")]
        public string SerializedToolColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertTo(toolColor, typeof(string));
            }
            set
            {
                toolColor = (System.Drawing.Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFrom(value);
            }
        }

        [XmlElement("LabelColor")]
        public string SerializedLabelColor
        {
            get
            {
                return (string)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertTo(labelColor, typeof(string));
            }
            set
            {
                labelColor = (System.Drawing.Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFrom(value);
            }
        }

        /// <summary>
        /// Builds a new instance on every get, so a caller that changes the returned scheme does
        /// not change the next one.
        /// </summary>
        public static ColorScheme Default
        {
            get
            {
                // Tool colour Cyan matches the default colour the drawing tools start with.
                return new ColorScheme()
                {
                    Name = "ColorScheme",
                    foreColor = System.Drawing.Color.Black,
                    backColor = System.Drawing.Color.White,
                    axisColor = System.Drawing.Color.LightGray,
                    toolColor = System.Drawing.Color.Cyan,
                    labelColor = System.Drawing.Color.LightBlue
                };
            }
        }
    }
}
