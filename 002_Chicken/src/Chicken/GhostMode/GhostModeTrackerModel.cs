/*
 * Holds the tracker's state in public members so it can be saved and restored as one object. The
 * reference time is exposed twice: as a TimeSpan for code and as a tick count for XML.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Chicken.GhostMode
{
    public class GhostModeTrackerModel
    {
        public GhostStateInCheckpoint BestGhostForCurrentChunk;
        public GhostStateInCheckpoint GhostBeingTracked;
        public bool IsEnded;
        public bool Tracking;

        TimeSpan _referenceTime;
        public Vector2 LastCheckpointPosition;

        [XmlIgnore]
        public TimeSpan ReferenceTime
        {
            get { return _referenceTime; }
            set { _referenceTime = value; }
        }

        /// <summary>
        /// XmlSerializer writes this long under the element name ReferenceTime and ignores the
        /// TimeSpan property; the setter rebuilds the TimeSpan.
        /// </summary>
        [XmlElement("ReferenceTime")]
        public long ReferenceTimeTicks
        {
            get { return _referenceTime.Ticks;}
            set { _referenceTime = new TimeSpan(value); }
        }
    }
}
