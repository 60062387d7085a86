/*
 * Defines named presets, each bundling configured and used indicator collections with a color
 * scheme; the list and the preset class are both marked Serializable.
 */
using System;
using System.Collections.Generic;
using WellaRio.Indicators;
using WellaRio.Settings;

namespace WellaRio.Settings
{
    [Serializable]
    public class PresetCollection : List<Preset>
    {
        public PresetCollection()
            : base()
        {
        }

        public PresetCollection(IEnumerable<Preset> collection)
            : base(collection)
        {
        }

        public PresetCollection(int capacity)
            : base(capacity)
        {
        }
    }

    [Serializable]
    public class Preset
    {
        public string name;

        /// <summary>
        /// These fields start with empty collections and a default scheme rather than null.
        /// </summary>
        public IndicatorCollection configuredIndicators = new IndicatorCollection();
        public IndicatorCollection usedIndicators = new IndicatorCollection();

        public ColorScheme colors = new ColorScheme();
    }
}
