using AlraLio.ColorEnumerations;

namespace AlraLio.ColorMath
{
	/// <summary>
	/// The density calls of ColorLib as an interface, so that callers can be given TestableColorLib
	/// or a replacement of their own.
	/// </summary>
	public interface IColorLib
	{
		/// <summary>
		/// Convert a spectral reflection array into absolute densities.
		/// </summary>
		ColorStructs.DENSITYSTRUCT ReflToDensities(double[] dRefls, EDensityStatus eStatus);

		/// <summary>
		/// Convert a spectral reflection array into densities relative to the paper.
		/// </summary>
		ColorStructs.DENSITYSTRUCT ReflToDensities(double[] dRefls, double[] dPaperRefls, EDensityStatus eStatus);
	}
}
