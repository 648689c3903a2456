/*
 * Implements IColorLib by forwarding reflectance-to-density conversions to the static ColorLib.
 */
using AlraLio.ColorEnumerations;

namespace AlraLio.ColorMath
{
    public class TestableColorLib : IColorLib
    {
        public ColorStructs.DENSITYSTRUCT ReflToDensities(double[] dRefls, EDensityStatus eStatus)
        {
            // Passes null paper reflectances so both overloads reach the same ColorLib call.
            return this.ReflToDensities(dRefls, null, eStatus);
        }

        /// <summary>
        /// Convert a spectral reflection array into density information
        /// </summary>
        public ColorStructs.DENSITYSTRUCT ReflToDensities(double[] dRefls, double[] dPaperRefls, EDensityStatus eStatus)
        {
            // Forwards the arguments unchanged and returns ColorLib's result; the class holds no
            // state.
            return ColorLib.ReflToDensities(dRefls, dPaperRefls, eStatus);
        }
    }
}
