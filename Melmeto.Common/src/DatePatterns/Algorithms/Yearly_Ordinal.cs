/*
 * Matches the single date an OrdinalDayOfMonth component computes from each checked date. HitTest
 * applies no interval and does not consult the inherited range. The component is held through a
 * property whose setter moves the event subscriptions, so the component's applicability and
 * validity events are re-raised by this object. IsValid combines the base and component results by
 * severity. CompareTo orders by the component, then the base.
 */
using Melmeto.Common.Resources;
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    [Serializable]
    public class Yearly_Ordinal
        : AlgorithmicDate, IComparable, IComparable<Yearly_Ordinal>
    {
        public Yearly_Ordinal()
        {
            // The component is built for the current month, and assigning it through the property
            // wires its events.
            OrdinalDayOfMonth = new OrdinalDayOfMonth(DateTime.Now.Month);
        }

        public Yearly_Ordinal(Yearly_Ordinal other)
            : base(other)
        {
            // Cloned so the copy and the source keep independent components.
            OrdinalDayOfMonth = other.OrdinalDayOfMonth.Clone() as OrdinalDayOfMonth;
        }

        private OrdinalDayOfMonth _ordinalDayOfMonth;
        public OrdinalDayOfMonth OrdinalDayOfMonth
        {
            get { return _ordinalDayOfMonth; }
            set
            {
                // Detaches from the previous component first, so only the current one feeds this
                // pattern's events.
                if (OrdinalDayOfMonth != null)
                {
                    OrdinalDayOfMonth.ApplicabilityCheck -= OnApplicabilityCheck;
                    OrdinalDayOfMonth.ValidityCheck -= OnValidityCheck;
                }

                _ordinalDayOfMonth = value;

                if (OrdinalDayOfMonth != null)
                {
                    OrdinalDayOfMonth.ApplicabilityCheck += OnApplicabilityCheck;
                    OrdinalDayOfMonth.ValidityCheck += OnValidityCheck;
                }
            }
        }

        private TimeSpan _algorithmDuration = new TimeSpan(10, 0, 0, 0);

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // The whole decision rests on the component: a date matches only when checkTime.Date
            // equals the computed date, so the time of day is dropped.
            DateTime result = OrdinalDayOfMonth.CalculateOrdinalDate(checkTime);

            if (result != checkTime.Date)
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, false, 
                    string.Format("the date {0} does not match the calculated date {1}", checkTime.Date.ToShortDateString(), result.ToShortDateString())
                    );
            else
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, true, 
                    string.Format("the date {0} matches the calculated date {1}", checkTime.Date.ToShortDateString(), result.ToShortDateString())
                    );
        }

        public override object Clone()
        {
            return new Yearly_Ordinal(this);
        }

        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Yearly_Ordinal);
        }

        public override ValidityState IsValid(object callbackValue)
        {
            ValidityState result = base.IsValid(callbackValue);
            // The component may raise validity events of its own while checking; these arrive here
            // through OnValidityCheck.
            ValidityState odomState = OrdinalDayOfMonth.IsValid(callbackValue);
            if (odomState > result)
                result = odomState;
            return result;
        }

        public int CompareTo(Yearly_Ordinal other)
        {
            if (other == null) return 1;

            int result = OrdinalDayOfMonth.CompareTo(other.OrdinalDayOfMonth);
            if (result != 0) return result;

            return base.CompareTo(other);
        }

        /// <summary>
        /// Passes the component's event argument on unchanged through the inherited Fire method.
        /// </summary>
        private void OnApplicabilityCheck(object sender, ApplicabilityCheckEventArgs e)
        {
            FireApplicabilityCheck(e);
        }

        private void OnValidityCheck(object sender, ValidityCheckEventArgs e)
        {
            FireValidityCheck(e);
        }

        public override string ToString()
        {
            return string.Format(Localize.Yearly_Ordinal_ToString_yearly__on__0_, OrdinalDayOfMonth.ToString());
        }
    }
}
