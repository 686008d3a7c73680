/*
 * Converts stored lengths to a target display unit by multiplying by a factor, converts them back
 * by dividing, and formats the results as strings with or without a unit abbreviation. Every
 * constructor and overload sets state through the full SetUnit, which raises BeforeUnitsChanged
 * before the fields change and AfterUnitsChanged after them.
 */
using System;
using System.Globalization;

namespace ALTENOR.Data
{
    public class UnitConverter
    {
        /// <summary>
        /// Metres in a foot.
        /// </summary>
        public const double FeetToMeter = 0.3048;

        /// <summary>
        /// Metres in an inch.
        /// </summary>
        public const double InchToMeter = 0.0254;

        #region Private fields
        
        [field: NonSerialized]
        public event EventHandler BeforeUnitsChanged;
        [field: NonSerialized]
        public event EventHandler AfterUnitsChanged;
        
        /// <summary>
        /// With these defaults, values pass through unchanged, and the empty formats make
        /// string.Format return empty strings.
        /// </summary>
        private double toFactor = 1;
        private string toUnitAbbreviation = string.Empty;
        private string toFormat = string.Empty;
        private string toUnitShortAbbreviation = string.Empty;
        private string toShortFormat = string.Empty;
        private string toShortNoAbbrFormat = string.Empty;
        private int toDecimalPlaces = 1;
        private double toIncrement = 1;

        #endregion //Private fields

        #region Constructors

        public UnitConverter()
        {
        }

        /// <summary>
        /// The short abbreviation is the same as the full one, and both formats are built by
        /// SetUnit.
        /// </summary>
        public UnitConverter(double toFactor, string toUnitAbbreviation) : this(toFactor, toUnitAbbreviation, null, toUnitAbbreviation, null)
        {
        }

        /// <summary>
        /// Sets 1 decimal place and an increment of 1.
        /// </summary>
        public UnitConverter(double toFactor, string toUnitAbbreviation, string toFormat,
                             string toUnitShortAbbreviation, string toShortFormat)
        {
            SetUnit(toFactor, toUnitAbbreviation, toFormat, toUnitShortAbbreviation, toShortFormat, 1, 1);
        }

        public UnitConverter(double toFactor, string toUnitAbbreviation, string toFormat,
                             string toUnitShortAbbreviation, string toShortFormat, int toDecimalPlaces, double toIncrement)
        {
            SetUnit(toFactor, toUnitAbbreviation, toFormat, toUnitShortAbbreviation, toShortFormat, toDecimalPlaces, toIncrement);
        }

        #endregion //Constructors

        #region Public properties and methods


        public double ToFactor { get { return toFactor; } }

        public string ToUnitAbbreviation { get { return toUnitAbbreviation; } }

        public string ToUnitShortAbbreviation { get { return toUnitShortAbbreviation; } }

        public int ToDecimalPlaces { get { return toDecimalPlaces; } }

        public double ToIncrement { get { return toIncrement; } }

        public void SetUnit(double toFactor, string toUnitAbbreviation)
        {
            SetUnit(toFactor, toUnitAbbreviation, null, toUnitAbbreviation, null, 1, 1.0);
        }

        /// <summary>
        /// A null format becomes "{0:0.###}" followed by a space and the abbreviation, showing up
        /// to three decimals. With factor 1/0.3048 and "ft", 3.048 is shown as "10 ft".
        /// </summary>
        public void SetUnit(double toFactor, string toUnitAbbreviation, string toFormat,
                             string toUnitShortAbbreviation, string toShortFormat, int toDecimalPlaces, double toIncrement)
        {
            OnBeforeUnitsChanged();


            this.toFactor = toFactor;
            this.toUnitAbbreviation = toUnitAbbreviation;
            if (toFormat == null)
                this.toFormat = "{0:0.###}" + " " + toUnitAbbreviation;
            else
                this.toFormat = toFormat;
            this.toUnitShortAbbreviation = toUnitShortAbbreviation;
            if (toShortFormat == null)
                this.toShortFormat = "{0:0.###}" + " " + this.toUnitShortAbbreviation;
            else
                this.toShortFormat = toShortFormat;

            // The no-abbreviation format removes every occurrence of the short abbreviation from
            // the short format and trims it, so "{0:0.###} ft" becomes "{0:0.###}".
            if (string.IsNullOrEmpty(this.toUnitShortAbbreviation))
                this.toShortNoAbbrFormat = this.toShortFormat.Trim();
            else
                this.toShortNoAbbrFormat = this.toShortFormat.Replace(this.toUnitShortAbbreviation, string.Empty).Trim();
            // Decimal places and increment are only stored for the properties; the string methods
            // here do not use them.
            this.toDecimalPlaces = toDecimalPlaces;
            this.toIncrement = toIncrement;
            OnAfterUnitsChanged();
        }

        /// <summary>
        /// The inverse of ToTargetUnit; a zero factor gives infinity or NaN, as double division
        /// does.
        /// </summary>
        public double FromTargetUnit(double value)
        {
            return value / toFactor;
        }

        public double ToTargetUnit(double value)
        {
            return value * toFactor;
        }


        /// <summary>
        /// Formats with the current culture; the CultureInfo overloads use the given culture's
        /// number formatting, such as its decimal separator.
        /// </summary>
        public string ToTargetUnitString(double value)
        {
            double v = ToTargetUnit(value);
            string s = string.Format(toFormat, v);
            return s;
        }

        public string ToTargetUnitString(CultureInfo cultureInfo, double value)
        {
            double v = ToTargetUnit(value);
            string s = string.Format(cultureInfo, toFormat, v);
            return s;
        }

        public string ToTargetUnitShortString(double value)
        {
            double v = ToTargetUnit(value);
            string s = string.Format(toShortFormat, v);
            return s;
        }

        public string ToTargetUnitShortString(CultureInfo cultureInfo, double value)
        {
            double v = ToTargetUnit(value);
            string s = string.Format(cultureInfo, toShortFormat, v);
            return s;
        }

        /// <summary>
        /// There is no culture overload, so this always uses the current culture.
        /// </summary>
        public string ToTargetUnitShortStringNoAbbr(double value)
        {
            double v = ToTargetUnit(value);
            string s = string.Format(toShortNoAbbrFormat, v);
            return s;
        }

        /// <summary>
        /// Both unit-change events pass null event args.
        /// </summary>
        protected virtual void OnBeforeUnitsChanged()
        {
            if (BeforeUnitsChanged != null)
                BeforeUnitsChanged(this, null);

        }

        protected virtual void OnAfterUnitsChanged()
        {
            if (AfterUnitsChanged != null)
                AfterUnitsChanged(this, null);
        }
        #endregion //Public properties and methods
    }
}
