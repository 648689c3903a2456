using AlraLio.ColorEnumerations;
using AlraLio.ColorEnumerations.ColorStructs;

namespace AlraLio.ColorMath
{
    public class TestableColorLib : IColorLib
    {
		// This exposes an internal method for use by unit tests
    	public DENSITYSTRUCT ReflToDensities(double[] dRefls, double[] dPaperRefls, EDensityStatus eStatus)
    	{
			// Passes every argument to ColorLib unchanged, so tests exercise the library's real
			// validation and density results.
			return ColorLib.ReflToDensities(dRefls, dPaperRefls, eStatus);
    	}
    }
}
