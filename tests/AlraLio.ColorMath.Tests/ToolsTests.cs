/*
 * Jobs 10 to 14: chromatic test, spectral density tools, engine constants, hue scales and names.
 */
using System;

using AlraLio.ColorEnumerations;
using Xunit;

namespace AlraLio.ColorMath.Tests
{
	/// <summary>
	/// Checks the chromatic test, the spectral density tools, the global engine constants,
	/// hue-scale conversion and the name lookups.
	/// </summary>
	public class ToolsTests
	{
		/// <summary>
		/// The hue is fixed at 120°, so only L and C decide the result.
		/// </summary>
		private static bool IsChromatic(double L, double C)
		{
			ColorStructs.CIELCHCOORD lch = new ColorStructs.CIELCHCOORD(L, C, 120);
			return ColorLib.IsChromaticLCH(ref lch);
		}

		[Fact]
		public void ChromaticTest()
		{
			Assert.False(IsChromatic(50, 2));
			Assert.True(IsChromatic(50, 8));
			Assert.False(IsChromatic(95, 8));
			Assert.False(IsChromatic(5, 8));
			Assert.True(IsChromatic(95, 12));
			Assert.False(ColorLib.IsChromatic(Spectra.Flat(0.5), (sbyte)EIllumObs.D65_10));
			Assert.True(ColorLib.IsChromatic(Spectra.Cyan, (sbyte)EIllumObs.D65_10));

			double dLHi = 80, dLLo = 20, dCHi = 30, dCLo = 25;
			// With the limits 80, 20, 30 and 25, L 50 C 20 is below 25, and L 85 C 28 is above L
			// 80 but below C 30, so both are achromatic.
			ColorLib.SetAChromaticConstants(ref dLHi, ref dLLo, ref dCHi, ref dCLo);
			try
			{
				double dLHiRead = 0, dLLoRead = 0, dCHiRead = 0, dCLoRead = 0;
				ColorLib.GetAChromaticConstants(ref dLHiRead, ref dLLoRead, ref dCHiRead, ref dCLoRead);
				Assert.Equal(new[] { 80.0, 20, 30, 25 }, new[] { dLHiRead, dLLoRead, dCHiRead, dCLoRead });
				Assert.False(IsChromatic(50, 20));
				Assert.False(IsChromatic(85, 28));
			}
			finally
			{
				// These constants are global to the engine, so they are written back even if an
				// assert fails.
				dLHi = 90; dLLo = 10; dCHi = 10; dCLo = 3;
				ColorLib.SetAChromaticConstants(ref dLHi, ref dLLo, ref dCHi, ref dCLo);
			}
		}

		[Fact]
		public void SpectralDensityTools()
		{
			double dDensity = 0;
			int iIndex = -1;
			// Cyan's low band starts at index 17, which is 581 nm. The result is log10(0.9/0.05) ≈
			// 1.255 at the first index of that band.
			Assert.True(ColorLib.CalculateSpectralXDensity(Spectra.Cyan, Spectra.Paper, EDensityResponse.CYAN, ref dDensity, ref iIndex));
			Assert.Equal(Math.Log10(0.9 / 0.05), dDensity, 9);
			Assert.Equal(17, iIndex);

			ColorLib.SetSpectralXConstants(0.001, 4, 2, 1, 1);
			try
			{
				double dMinTolerance = 0, dChromaticCTolerance = 0, dBand0 = 0, dBand1 = 0, dBand2 = 0;
				ColorLib.GetSpectralXConstants(ref dMinTolerance, ref dChromaticCTolerance, ref dBand0, ref dBand1, ref dBand2);
				Assert.Equal(new[] { 0.001, 4, 2, 1, 1 }, new[] { dMinTolerance, dChromaticCTolerance, dBand0, dBand1, dBand2 });
				double dScaled = 0;
				Assert.True(ColorLib.CalculateSpectralXDensity(Spectra.Cyan, Spectra.Paper, EDensityResponse.CYAN, ref dScaled, ref iIndex));
				Assert.Equal(2 * dDensity, dScaled, 9);
			}
			finally
			{
				// Written back so that later tests see the engine's constants as these values.
				ColorLib.SetSpectralXConstants(0.0001, 5, 1, 1, 1);
			}

			// Two absorption dips, the one at 620 nm the stronger.
			double[] dRefls = Spectra.Flat(0.8);
			// Index 10 is 490 nm and index 20 is 620 nm.
			dRefls[10] = 0.1;
			dRefls[20] = 0.05;
			ColorStructs.MAXDENINFO[] tMaxInfos = new ColorStructs.MAXDENINFO[3];
			Assert.True(ColorLib.FindMaxDensityPoints(dRefls, ref tMaxInfos, 3));
			// Peaks come back strongest first, with absolute density log10(1/0.05) = log10 20. The
			// unused third slot keeps index 0 and density 0.
			Assert.Equal(new[] { 20, 10, 0 }, Array.ConvertAll(tMaxInfos, info => info.iWavelengthIndex));
			Assert.Equal(Math.Log10(20), tMaxInfos[0].dDensity, 9);
			Assert.Equal(0, tMaxInfos[2].dDensity);
			// With two peaks, the 620 nm one is chosen. With zero peaks, the result is −1.
			Assert.Equal(620, ColorLib.ChooseBPWavelen(dRefls, tMaxInfos, 2));
			Assert.Equal(-1, ColorLib.ChooseBPWavelen(dRefls, tMaxInfos, 0));

			double[] dSample = Spectra.Band(580, 750, 0.2, 0.8);
			double[] dAdjusted = new double[31];
			Assert.True(ColorLib.ColorAtEquivalentDensity(Spectra.Cyan, dSample, (int)EDensityResponse.CYAN, dAdjusted));
			Func<double[], double> cyan = d => ColorLib.ReflToReflDensity(d, EDensityStatus.STATUS_T, EDensityResponse.CYAN);
			// Index 25 (685 nm) of the sample is raised to the ratio of the standard's cyan
			// density to the sample's.
			Assert.Equal(Math.Pow(0.2, cyan(Spectra.Cyan) / cyan(dSample)), dAdjusted[25], 9);

			// The filter values lie on a line of intercept 2 over the Status T densities.
			Func<EDensityResponse, double> line = eResponse => 2 + 3 * ColorLib.ReflToReflDensity(Spectra.Magenta, EDensityStatus.STATUS_T, eResponse);
			double dIntercept = 0;
			// Each filter value is 2 + 3 × that response's Status T density, so the intercept
			// found must be 2.
			Assert.True(ColorLib.ReflToPolIntercept(Spectra.Magenta, line(EDensityResponse.CYAN), line(EDensityResponse.MAGENTA), line(EDensityResponse.YELLOW), ref dIntercept));
			Assert.Equal(2, dIntercept, 9);
		}

		[Fact]
		public void EngineConstants()
		{
			double[][] dSet = new double[4][];
			for (int k = 0; k < 4; k++)
				dSet[k] = Spectra.Band(360, 360 + 100 * k, k + 0.5, k + 0.25);
			// The four arrays must come back unchanged and in the same order: centre, red, green,
			// blue.
			ColorLib.SetHiFiConstants(dSet[0], dSet[1], dSet[2], dSet[3]);
			double[] dCenter = new double[31], dRed = new double[31], dGreen = new double[31], dBlue = new double[31];
			ColorLib.GetHiFiConstants(ref dCenter, ref dRed, ref dGreen, ref dBlue);
			Assert.Equal(dSet, new[] { dCenter, dRed, dGreen, dBlue });

			// The three hexachrome arrays must also come back unchanged and in order.
			ColorLib.SetHexachromeConstants(dSet[3], dSet[2], dSet[1]);
			double[] dWeight1 = new double[31], dWeight2 = new double[31];
			ColorLib.GetHexachromeConstants(ref dCenter, ref dWeight1, ref dWeight2);
			Assert.Equal(new[] { dSet[3], dSet[2], dSet[1] }, new[] { dCenter, dWeight1, dWeight2 });
		}

		[Fact]
		public void HueScales()
		{
			// The ACW scale is offset so that CIE 25° maps to 0. Both scales treat 0 and 360
			// alike, and 200 must survive the round trip to the nearest whole degree.
			Assert.Equal(0, ColorLib.ConvertCieHueToAcwHue(25), 9);
			Assert.Equal(25, ColorLib.ConvertAcwHueToCieHue(0), 9);
			Assert.Equal(ColorLib.ConvertCieHueToAcwHue(0), ColorLib.ConvertCieHueToAcwHue(360));
			Assert.Equal(ColorLib.ConvertAcwHueToCieHue(0), ColorLib.ConvertAcwHueToCieHue(360));
			Assert.Equal(200, ColorLib.ConvertAcwHueToCieHue(ColorLib.ConvertCieHueToAcwHue(200)), 0);
			// Values below 0, above 360, and NaN are all rejected.
			foreach (double dHue in new[] { -0.5, 360.5, double.NaN })
			{
				Assert.Throws<ArgumentOutOfRangeException>(() => ColorLib.ConvertCieHueToAcwHue(dHue));
				Assert.Throws<ArgumentOutOfRangeException>(() => ColorLib.ConvertAcwHueToCieHue(dHue));
			}
		}

		[Fact]
		public void Names()
		{
			Assert.Equal("Status T", ColorLib.GetStatusName(EDensityStatus.STATUS_T));
			Assert.Equal("Status A", ColorLib.GetStatusName(EDensityStatus.STATUS_A));
			Assert.Equal("Cyan", ColorLib.GetResponseName(EDensityResponse.CYAN));
			Assert.Equal("Visual", ColorLib.GetResponseName(EDensityResponse.VISUAL));
			// Only the start of the illuminant-observer name is fixed.
			Assert.StartsWith("D65/10", ColorLib.GetIlluminantObserverName(EIllumObs.D65_10));
			Assert.StartsWith("A/2", ColorLib.GetIlluminantObserverName(EIllumObs.A_2));
		}
	}
}
