/*
 * Defines an attribute that carries a unit symbol and an optional abbreviation for the code
 * element it marks.
 */
namespace dalnetix.Core.Attribute
{
    using System;

    public sealed class SIUnit : Attribute
    {
        #region Fields

        private string symbol;
        private string abbreviation;

        #endregion

        #region Constructors

        public SIUnit(string symbol) : this(symbol, null)
        {
        }

        public SIUnit(string symbol, string abbreviation)
        {
            this.symbol = symbol;
            this.abbreviation = abbreviation;
        }

        #endregion

        #region Properties

        public string Symbol
        {
            get
            {
                return this.symbol;
            }
        }

        /// <summary>
        /// Falls back to the symbol when no abbreviation was given, so SIUnit("m") reports "m" for
        /// both.
        /// </summary>
        public string Abbreviation
        {
            get
            {
                if (this.abbreviation == null)
                {
                    return this.symbol;
                }

                return this.abbreviation;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the symbol, not the abbreviation.
        /// </summary>
        public override string ToString()
        {
            return this.symbol;
        }

        #endregion
    }
}
