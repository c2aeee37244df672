/*
 * Holds one pipe size row and derives inner and drift diameters from outer diameter and wall, with
 * the drift allowance picked by product and outer-diameter band.
 */
using System;

namespace PipeSizeLookupDesktop
{
    internal sealed class PipeRow
    {
        public string Product; // casing or tubing
        public string Size;
        public double OD;
        public double Weight;
        public double Wall;
        public double ID { get { return Round(OD - (Wall * 2.0), 3); } }
        /// <summary>
        /// Example: casing OD 7.0 with wall 0.317 gives ID 6.366 and drift 6.241, and drift is
        /// floored at zero.
        /// </summary>
        public double Drift { get { return Round(Math.Max(0.0, ID - DriftAllowance(Product, OD)), 3); } }

        public static double DriftAllowance(string product, double od)
        {
            if (product == "tubing")
            {
                if (od <= 2.875) return 0.09375;
                return 0.125;
            }
            if (od <= 9.625) return 0.125;
            if (od <= 13.375) return 0.15625;
            return 0.1875;
        }

        public static double Round(double value, int places)
        {
            return Math.Round(value, places, MidpointRounding.AwayFromZero);
        }
    }
}
