/*
 * Made-up sample spectra (31 values, 360 nm to 750 nm) and coordinates shared by the tests.
 */
using System;

using AlraLio.ColorEnumerations;
using Xunit;

// Some tests set the engine's global constants, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlraLio.ColorMath.Tests
{
	/// <summary>
	/// Builds sample reflectance spectra.
	/// </summary>
	internal static class Spectra
	{
		/// <summary>
		/// A spectrum with dLow at wavelengths from dFrom to dTo nm and dHigh elsewhere.
		/// </summary>
		internal static double[] Band(double dFrom, double dTo, double dLow, double dHigh)
		{
			double[] dRefls = new double[31];
			for (int i = 0; i < 31; i++)
				dRefls[i] = 360 + 13 * i >= dFrom && 360 + 13 * i <= dTo ? dLow : dHigh;
			return dRefls;
		}

		internal static double[] Flat(double dValue) => Band(0, 0, dValue, dValue);
		internal static double[] Paper => Flat(0.9);
		/// <summary>Absorbs red.</summary>
		internal static double[] Cyan => Band(580, 750, 0.05, 0.8);
		/// <summary>Absorbs green.</summary>
		internal static double[] Magenta => Band(500, 590, 0.08, 0.85);
		/// <summary>Absorbs blue.</summary>
		internal static double[] Yellow => Band(360, 490, 0.06, 0.88);
	}

	/// <summary>
	/// Builds sample coordinates.
	/// </summary>
	internal static class Coordinates
	{
		internal static ColorStructs.CIELABCOORD Lab(double L, double a, double b) => new ColorStructs.CIELABCOORD { L = L, a = a, b = b };
	}
}
