/*
 * Stores a list of indicators and converts it to and from XML. WriteXml writes an indicators
 * element whose indicator children each hold a concrete type's short name and that object's own
 * serialized XML. ReadXml reverses this by resolving each short name against the known types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using WellaRio.Indicators;
using System.IO;
using System.Xml;

namespace WellaRio.Settings
{
    public class IndicatorCollection : List<IIndicator>, IXmlSerializable
    {
        public IndicatorCollection()
            : base()
        {
        }

        public IndicatorCollection(IEnumerable<IIndicator> collection)
            : base(collection)
        {
        }

        public IndicatorCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// S.a.
        /// </summary>
        /// <returns>S.a.</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// S.a.
        /// </summary>
        /// <param name="reader">S.a.</param>
        public void ReadXml(XmlReader reader)
        {
            Clear();

            XElement root = XElement.Parse(reader.ReadOuterXml());

            List<Type> knownTypes = IndicatorKnownTypesProvider.GetKnownTypes();

            // The element read may wrap the indicators element that WriteXml writes, so the code
            // descends into it when it is present; otherwise the root itself is scanned.
            if (root.Element("indicators") != null)
                root = root.Element("indicators");

            foreach (XElement indicator in root.Elements("indicator"))
            {
                // Any failure drops only that one indicator, for example a missing type or value
                // element, or a value with more than one child element.
                try
                {
                    string type = indicator.Element("type").Value;

                    // Types are matched by short name only, so if two known types share a name,
                    // the first one in the list wins; an unknown name leaves t null and the entry
                    // is skipped.
                    Type t = knownTypes
                        .Where(a => a.Name == type)
                        .FirstOrDefault();

                    if (t != null)
                    {
                        XmlSerializer ser = new XmlSerializer(t);
                        using (var x = new XDocument(indicator.Element("value").Elements()).CreateReader())
                        {
                            var i = (IIndicator)ser.Deserialize(x);

                            this.Add(i);
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// S.a.
        /// </summary>
        /// <param name="writer">S.a.</param>
        public void WriteXml(XmlWriter writer)
        {
            XElement root = new XElement("indicators");

            foreach (IIndicator o in this)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(o.GetType());

                // We need do it in this way because out custom export/import revolves arround XElement classes
                using (StringWriter sw = new StringWriter())
                {
                    xmlSerializer.Serialize(sw, o);
                    root.Add(new XElement("indicator",
                        new XElement("type", o.GetType().Name),
                        new XElement("value", XDocument.Parse(sw.ToString()).Root)));
                }
            }

            root.WriteTo(writer);
        }
    }
}
