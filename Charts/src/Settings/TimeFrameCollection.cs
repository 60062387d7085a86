/*
 * Defines a list of time frames, each pairing a display name string with an integer interval; both
 * classes are marked Serializable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace WellaRio.Settings
{
    [Serializable]
    public class TimeFrameCollection : List<TimeFrame>
    {
        public TimeFrameCollection()
            : base()
        {
        }

        public TimeFrameCollection(IEnumerable<TimeFrame> collection)
            : base(collection)
        {
        }

        public TimeFrameCollection(int capacity)
            : base(capacity)
        {
        }

    }

    [Serializable]
    public class TimeFrame
    {
        public string displayName;

        public int interval;
    }
}
