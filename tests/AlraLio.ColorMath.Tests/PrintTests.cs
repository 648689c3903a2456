/*
 * Jobs 5 to 9: overprint, tint estimation, densities, print measures and paper measures.
 */
using System;

using AlraLio.ColorEnumerations;
using Xunit;

using static AlraLio.ColorMath.Tests.Coordinates;

namespace AlraLio.ColorMath.Tests
{
	/// <summary>
	/// Checks the print-related calls: overprint, tint estimates, densities, dot area and gain,
	/// trap, hue error, grayness and paper measures.
	/// </summary>
	public class PrintTests
	{
		/// <summary>
		/// Short alias for Status T, which almost every call here uses.
		/// </summary>
		private const EDensityStatus T = EDensityStatus.STATUS_T;

		/// <summary>
		/// Each access builds fresh arrays, so a call that changes one cannot affect another test.
		/// </summary>
		private static double[][] Inks => new[] { Spectra.Cyan, Spectra.Magenta, Spectra.Yellow };

		[Fact]
		public void Overprint()
		{
			// An overprint is the wavelength-by-wavelength product. At 594 nm, cyan's 0.05 times
			// magenta's 0.85 gives 0.0425. The three-ink form is the two-ink result times the
			// third ink.
			double[] dTwo = ColorLib.CombineInkColors(Spectra.Cyan, Spectra.Magenta);
			double[] dThree = ColorLib.Combine3InkColors(Spectra.Cyan, Spectra.Magenta, Spectra.Yellow);
			for (int i = 0; i < 31; i++)
			{
				Assert.Equal(Spectra.Cyan[i] * Spectra.Magenta[i], dTwo[i], 12);
				Assert.Equal(dTwo[i] * Spectra.Yellow[i], dThree[i], 12);
			}
			// A null spectrum surfaces as NullReferenceException here, not as an argument
			// exception.
			Assert.Throws<NullReferenceException>(() => ColorLib.CombineInkColors(null, Spectra.Cyan));
			Assert.Throws<NullReferenceException>(() => ColorLib.Combine3InkColors(Spectra.Cyan, Spectra.Cyan, null));
		}

		[Fact]
		public void TintEstimation()
		{
			// A solid at 100 % is expected as paper × (ink/paper)^0.95. For example, cyan's 0.05
			// becomes 0.9 × (0.05/0.9)^0.95 ≈ 0.0578, and its 0.8 becomes about 0.805.
			double[] dSolid = ColorLib.EstimateRefls(1, Inks, new[] { 100 }, Spectra.Paper);
			for (int i = 0; i < 31; i++)
				Assert.Equal(0.9 * Math.Pow(Spectra.Cyan[i] / 0.9, 0.95), dSolid[i], 12);

			// A grey paper, so that the scaled estimate stays below 1.
			double[][] dInks = { Spectra.Band(580, 750, 0.05, 0.6), Spectra.Band(500, 590, 0.08, 0.6), null };
			// Only two inks are used, so the null third entry is never read.
			double[] dBest = ColorLib.EstimateReflsForBestColor(2, dInks, new[] { 40, 30 }, Spectra.Flat(0.6));
			double[] dMix = new double[31];
			for (int i = 0; i < 31; i++)
				dMix[i] = 0.6 + 0.4 * (dInks[0][i] - 0.6) + 0.3 * (dInks[1][i] - 0.6);
			// Only Y under D50/2 is compared. The estimate must match the luminance of the
			// paper-plus-weighted-ink-differences mix, with weights of percent/100, not its exact
			// curve.
			Assert.Equal(ColorLib.ReflToXYZ(dMix, EIllumObs.D50_2).Y, ColorLib.ReflToXYZ(dBest, EIllumObs.D50_2).Y, 9);

			ColorStructs.CIELABCOORD labPaper = Lab(95, 0, -2);
			// An ink equal to the paper leaves the paper's colour unchanged at any percent.
			ColorStructs.CIELABCOORD labSame = ColorLib.EstimateColor(1, new[] { Lab(95, 0, -2) }, new[] { 60 }, ref labPaper);
			Assert.Equal(95, labSame.L, 9);
			Assert.Equal(-2, labSame.b, 9);
			ColorStructs.CIELABCOORD labTint = ColorLib.EstimateColor(1, new[] { Lab(55, -37, -50) }, new[] { 60 }, ref labPaper);
			// A 60 % cyan tint must fall between paper and solid in L* and keep a negative a*.
			Assert.True(labTint.L < 95 && labTint.L > 55 && labTint.a < 0);
		}

		[Fact]
		public void EstimatorsPadMissingPercents()
		{
			// The spectral estimators pad with 0, which leaves the ink out.
			Assert.Equal(ColorLib.EstimateRefls(2, Inks, new[] { 40, 0, 0 }, Spectra.Paper), ColorLib.EstimateRefls(2, Inks, new[] { 40 }, Spectra.Paper));
			// A real second percent of 100 changes the result, which shows the padding is 0 and
			// not 100.
			Assert.NotEqual(ColorLib.EstimateRefls(2, Inks, new[] { 40, 100 }, Spectra.Paper), ColorLib.EstimateRefls(2, Inks, new[] { 40 }, Spectra.Paper));

			// EstimateColor pads with 100.
			ColorStructs.CIELABCOORD[] labInks = { Lab(55, -37, -50), Lab(48, 74, -3), Lab(89, -5, 93) };
			ColorStructs.CIELABCOORD labPaper = Lab(95, 0, -2);
			ColorStructs.CIELABCOORD labShort = ColorLib.EstimateColor(2, labInks, new[] { 40 }, ref labPaper);
			Assert.Equal(ColorLib.EstimateColor(2, labInks, new[] { 40, 100, 100 }, ref labPaper), labShort);
			// An explicit 0 differs from the padded result, which confirms the padding here is
			// 100.
			Assert.NotEqual(ColorLib.EstimateColor(2, labInks, new[] { 40, 0 }, ref labPaper), labShort);
		}

		[Fact]
		public void EstimatorsRejectBadInput()
		{
			ColorStructs.CIELABCOORD labPaper = Lab(95, 0, -2);
			ColorStructs.CIELABCOORD[] labInks = { Lab(55, -37, -50) };
			// Ink counts of 0 and 4 are rejected, so each estimator accepts 1 to 3 inks.
			foreach (int iInks in new[] { 0, 4 })
			{
				Assert.Throws<ArgumentException>(() => ColorLib.EstimateRefls(iInks, Inks, new[] { 40 }, Spectra.Paper));
				Assert.Throws<ArgumentException>(() => ColorLib.EstimateReflsForBestColor(iInks, Inks, new[] { 40 }, Spectra.Paper));
				Assert.Throws<ArgumentException>(() => ColorLib.EstimateColor(iInks, labInks, new[] { 40 }, ref labPaper));
			}
			// More than three percents is rejected even when the extras are 0.
			Assert.Throws<ArgumentException>(() => ColorLib.EstimateRefls(1, Inks, new[] { 40, 0, 0, 0 }, Spectra.Paper));
			Assert.Throws<ArgumentException>(() => ColorLib.EstimateColor(1, labInks, new[] { 40, 0, 0, 0 }, ref labPaper));
			// The paper spectrum must have 31 values. An array of 30 is rejected.
			Assert.Throws<ArgumentException>(() => ColorLib.EstimateRefls(1, Inks, new[] { 40 }, new double[30]));
			Assert.Throws<ArgumentNullException>(() => ColorLib.EstimateRefls(1, null, new[] { 40 }, Spectra.Paper));
			Assert.Throws<ArgumentNullException>(() => ColorLib.EstimateColor(1, labInks, null, ref labPaper));
		}

		[Fact]
		public void Densities()
		{
			// Density is −log10 of reflectance, so a flat 0.5 gives log10 2 ≈ 0.301.
			Assert.Equal(Math.Log10(2), ColorLib.ReflToReflDensity(Spectra.Flat(0.5), T, EDensityResponse.VISUAL), 9);
			// The density relative to paper is the sample's absolute density minus the paper's, in
			// the same response.
			Assert.Equal(ColorLib.ReflToReflDensity(Spectra.Cyan, T, EDensityResponse.CYAN) - ColorLib.ReflToReflDensity(Spectra.Paper, T, EDensityResponse.CYAN),
				ColorLib.ReflToDensity(Spectra.Cyan, Spectra.Paper, T, EDensityResponse.CYAN), 9);

			ColorStructs.DENSITYSTRUCT dens = ColorLib.ReflToDensities(Spectra.Cyan, Spectra.Paper, T);
			Assert.True(dens.Cyan > dens.Magenta && dens.Cyan > dens.Yellow && dens.Cyan > 0.5);
			// The dominant response comes back as an int equal to the EDensityResponse index.
			Assert.Equal((int)EDensityResponse.CYAN, ColorLib.DetermineDensityResponse(Spectra.Cyan, T, Spectra.Paper));
			// The CCR densities subtract the smallest of C, M and Y from each and leave Visual
			// unchanged. For example, C 1.2, M 0.3, Y 0.1 becomes 1.1, 0.2, 0.
			ColorStructs.DENSITYSTRUCT ccr = ColorLib.ReflToCCRDensities(Spectra.Cyan, Spectra.Paper, T);
			double dGray = Math.Min(dens.Cyan, Math.Min(dens.Magenta, dens.Yellow));
			Assert.Equal(dens.Cyan - dGray, ccr.Cyan, 9);
			Assert.Equal(dens.Magenta - dGray, ccr.Magenta, 9);
			Assert.Equal(dens.Yellow - dGray, ccr.Yellow, 9);
			Assert.Equal(dens.Visual, ccr.Visual, 9);

			// Through IColorLib, TestableColorLib must match ColorLib. Its paper-less overload
			// must equal the static call with a null paper, which is the absolute form.
			IColorLib colorLib = new TestableColorLib();
			Assert.Equal(dens, colorLib.ReflToDensities(Spectra.Cyan, Spectra.Paper, T));
			Assert.Equal(ColorLib.ReflToDensities(Spectra.Cyan, null, T), colorLib.ReflToDensities(Spectra.Cyan, T));

			double dRefl = 0;
			// A density of 0.3 turns back into a reflectance of 10^−0.3 ≈ 0.501.
			Assert.True(ColorLib.DensitytoIntegratedRefl(0.3, T, (int)EDensityResponse.CYAN, ref dRefl));
			Assert.Equal(Math.Pow(10, -0.3), dRefl, 12);

			double[] dWeights = new double[31];
			double dStart = 0, dPeak = 0, dEnd = 0;
			// Passing ref to element 0 lets the engine fill all 31 entries. The weights sum to 1,
			// and the cyan response peaks between 597 and 623 nm.
			Assert.True(ColorLib.GetNormalizedDensityWeights((int)T, (int)EDensityResponse.CYAN, ref dWeights[0], ref dStart, ref dPeak, ref dEnd));
			double dSum = 0;
			foreach (double dWeight in dWeights)
				dSum += dWeight;
			Assert.Equal(1, dSum, 9);
			Assert.True(dStart < dPeak && dPeak < dEnd && dPeak >= 597 && dPeak <= 623);
		}

		[Fact]
		public void DensityWrappersRejectBadInput()
		{
			// These wrappers do no null check of their own, so a null spectrum surfaces as
			// NullReferenceException.
			Assert.Throws<NullReferenceException>(() => ColorLib.ReflToReflDensity(null, T, EDensityResponse.CYAN));
			Assert.Throws<NullReferenceException>(() => ColorLib.ReflToDensity(null, Spectra.Paper, T, EDensityResponse.CYAN));
			Assert.Throws<NullReferenceException>(() => ColorLib.ReflToDensities(null, Spectra.Paper, T));
			Assert.Throws<NullReferenceException>(() => ColorLib.ReflToCCRDensities(null, Spectra.Paper, T));
			Assert.Throws<NullReferenceException>(() => ColorLib.ReflToTrap(Spectra.Cyan, null, Spectra.Cyan, Spectra.Paper, T, EDensityResponse.CYAN));
			// Status or response 9 is outside the enum. The engine's refusal comes back as
			// ColorLibCalculationException.
			Assert.Throws<ColorLibCalculationException>(() => ColorLib.ReflToDensity(Spectra.Cyan, Spectra.Paper, (EDensityStatus)9, EDensityResponse.CYAN));
			Assert.Throws<ColorLibCalculationException>(() => ColorLib.ReflToDensities(Spectra.Cyan, Spectra.Paper, (EDensityStatus)9));
			Assert.Throws<ColorLibCalculationException>(() => ColorLib.ReflToTrap(Spectra.Cyan, Spectra.Magenta, Spectra.Cyan, Spectra.Paper, T, (EDensityResponse)9));
		}

		[Fact]
		public void PrintMeasures()
		{
			double dDotArea = 0, dTint = 0;
			// With the third argument 1, dot area is 100 × (1 − 10^−0.5)/(1 − 10^−1.4) = 100 ×
			// 0.6838/0.9602 ≈ 71.2 %. DensityFromDotArea must turn 71.2 % back into 0.5.
			Assert.True(ColorLib.DensityToDotArea(1.4, 0.5, 1, ref dDotArea));
			Assert.Equal(100 * (1 - Math.Pow(10, -0.5)) / (1 - Math.Pow(10, -1.4)), dDotArea, 9);
			Assert.True(ColorLib.DensityFromDotArea(1.4, dDotArea, 1, ref dTint));
			Assert.Equal(0.5, dTint, 9);
			// A solid density of 0 makes the ratio's denominator 0, and the call returns false.
			Assert.False(ColorLib.DensityToDotArea(0, 0.5, 1, ref dDotArea));

			// The 50 % estimate serves as the measured tint for the spectral dot-area calls.
			double[] dHalf = ColorLib.EstimateReflsForBestColor(1, Inks, new[] { 50 }, Spectra.Paper);
			double dDs = ColorLib.ReflToDensity(Spectra.Cyan, Spectra.Paper, T, EDensityResponse.CYAN);
			double dDt = ColorLib.ReflToDensity(dHalf, Spectra.Paper, T, EDensityResponse.CYAN);
			double dArea = 0, dGain = 0, dContrast = 0;
			Assert.True(ColorLib.ReflToDotArea(Spectra.Cyan, dHalf, Spectra.Paper, T, EDensityResponse.CYAN, 1, ref dArea));
			Assert.Equal(100 * (1 - Math.Pow(10, -dDt)) / (1 - Math.Pow(10, -dDs)), dArea, 9);
			Assert.True(ColorLib.ReflToDotGain(Spectra.Cyan, dHalf, Spectra.Paper, T, EDensityResponse.CYAN, 1, 50, ref dGain));
			// Dot gain is the measured area minus the nominal 50.
			Assert.Equal(dArea - 50, dGain, 9);
			Assert.True(ColorLib.DensityToPrintContrast(1.4, 0.5, ref dContrast));
			// Print contrast is 100 × (solid − tint)/solid: 100 × 0.9/1.4 ≈ 64.3.
			Assert.Equal(100 * 0.9 / 1.4, dContrast, 9);
			Assert.True(ColorLib.ReflToPrintContrast(Spectra.Cyan, dHalf, Spectra.Paper, T, EDensityResponse.CYAN, ref dContrast));
			Assert.Equal(100 * (dDs - dDt) / dDs, dContrast, 9);

			double dTrap = 0;
			// With 1.6, 1.2 and 0.4, the trap comes to exactly 100.
			Assert.True(ColorLib.DensityToTrap(1.6, 1.2, 0.4, ref dTrap));
			Assert.Equal(100, dTrap, 9);
			double[] dOverprint = ColorLib.CombineInkColors(Spectra.Magenta, Spectra.Cyan);
			Func<double[], double> magenta = dRefls => ColorLib.ReflToDensity(dRefls, Spectra.Paper, T, EDensityResponse.MAGENTA);
			// The trap is taken in the magenta filter: 100 × (overprint − cyan)/magenta, each
			// density relative to paper.
			Assert.Equal(100 * (magenta(dOverprint) - magenta(Spectra.Cyan)) / magenta(Spectra.Magenta),
				ColorLib.ReflToTrap(Spectra.Magenta, Spectra.Cyan, dOverprint, Spectra.Paper, T, EDensityResponse.MAGENTA), 9);

			double dGrayness = 0, dHueError = 0;
			// The arguments are the high, middle and low densities. Hue error is 100 × (0.5 −
			// 0.2)/(1.4 − 0.2) = 25, and grayness is 100 × 0.2/1.4 ≈ 14.3.
			Assert.True(ColorLib.DensityToHueGray(1.4, 0.5, 0.2, ref dGrayness, ref dHueError));
			Assert.Equal(100 * 0.3 / 1.2, dHueError, 9);
			Assert.Equal(100 * 0.2 / 1.4, dGrayness, 9);
			ColorStructs.DENSITYSTRUCT dens = ColorLib.ReflToDensities(Spectra.Cyan, Spectra.Paper, T);
			// For the cyan ink, cyan is the high density, and magenta and yellow supply the low
			// and middle values.
			Assert.True(ColorLib.ReflToHueGray(Spectra.Cyan, Spectra.Paper, T, ref dGrayness, ref dHueError));
			double dLow = Math.Min(dens.Magenta, dens.Yellow), dMid = Math.Max(dens.Magenta, dens.Yellow);
			Assert.Equal(100 * (dMid - dLow) / (dens.Cyan - dLow), dHueError, 9);
			Assert.Equal(100 * dLow / dens.Cyan, dGrayness, 9);
		}

		[Fact]
		public void PaperMeasures()
		{
			double dBrightness = 0, dWhite = 0;
			// Brightness of a flat 0.8 comes to 80, percent of a perfect reflector.
			Assert.True(ColorLib.ReflToBrightness(Spectra.Flat(0.8), ref dBrightness));
			Assert.Equal(80, dBrightness, 9);
			// A perfect white reflector scores exactly 100 on the E313-98 whiteness index.
			Assert.True(ColorLib.ReflToWhiteE313_98(Spectra.Flat(1), EIllumObs.D65_10, ref dWhite));
			Assert.Equal(100, dWhite, 9);

			ColorStructs.YXYCOORD yxy = ColorLib.ReflToCIEYxy(Spectra.Yellow, EIllumObs.D65_10);
			Assert.True(ColorLib.ReflToWhiteE313_98(Spectra.Yellow, EIllumObs.D65_10, ref dWhite));
			// Whiteness from the spectrum must equal whiteness from its Yxy. For the yellow sample
			// it falls below Y.
			Assert.Equal(dWhite, ColorLib.CIEYxyToWhiteE313_98(ref yxy, EIllumObs.D65_10), 9);
			Assert.True(dWhite < yxy.Y);
			// An out-of-range illuminant fails inside the engine and is rethrown as
			// ColorLibCalculationException.
			Assert.Throws<ColorLibCalculationException>(() => ColorLib.CIEYxyToWhiteE313_98(ref yxy, EIllumObs.NUM_OF_ILLUMOBSVS));
		}
	}
}
