using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// The root of the format tree. It provides FormatChanged and a counter for nested suspension
    /// of notifications.
    /// </summary>
    [Serializable]
    public abstract class ChangeBase : ICloneable
    {
        private int _suppressChangeNotifications;

        public ChangeBase()
        {

        }

        public ChangeBase(ChangeBase other)
        {

        }

        public event EventHandler FormatChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public bool IgnoreChanges
        {
            get { return _suppressChangeNotifications > 0; }
        }
      //
      // Summary:
      //     Determines whether the specified object is equal to the current object.
      //
      // Parameters:
      //   obj:
      //     Object to compare with the current object.
      //
      // Returns:
      //     true if the specified object is equal to the current object; otherwise, false.
      public override bool Equals(object obj)
        {
            // Always true: derived classes end their equality chain here, so this level adds no
            // conditions.
            return true;
        }

      //
      // Summary:
      //     Serves as a hash function for a particular type.
      //
      // Returns:
      //     A hash code for the current System.Object.
      public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void ResumeChangeNotifications()
        {
            // Clamped at zero, so an extra Resume cannot make the counter negative.
            if (_suppressChangeNotifications > 0)
            {
                _suppressChangeNotifications--;
            }
        }

        public void SuspendChangeNotifications()
        {
            _suppressChangeNotifications++;
        }

        /// <summary>
        /// While any suspension is active, changes are dropped, not queued. Callers fire once
        /// themselves after resuming.
        /// </summary>
        protected virtual void FireChanged()
        {
            EventHandler handler = FormatChanged;
            if (!IgnoreChanges && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Child formats subscribe this handler, so a child's change bubbles up as a change of its
        /// owner.
        /// </summary>
        protected void OnChanged(object sender, EventArgs args)
        {
            FireChanged();
        }

      public abstract object Clone();
    }
}
