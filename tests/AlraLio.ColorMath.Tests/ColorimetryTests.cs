/*
 * Jobs 1 to 4: spectrum to colour, coordinate conversion, colour difference and metamerism.
 */
using System;

using AlraLio.ColorEnumerations;
using Xunit;

using static AlraLio.ColorMath.Tests.Coordinates;

namespace AlraLio.ColorMath.Tests
{
	/// <summary>
	/// Checks ColorLib's conversions against one another and against closed-form values. Most
	/// asserts compare to 6 or 9 decimal places.
	/// </summary>
	public class ColorimetryTests
	{
		[Fact]
		public void SpectrumToColour()
		{
			// A perfect white reflector scales to the white point, so L* must come out as 100 and
			// a* and b* as 0.
			double[] dWhite = Spectra.Flat(1.0);
			ColorStructs.CIELABCOORD labWhite = ColorLib.ReflToCIELab(dWhite, EIllumObs.D65_10);
			Assert.Equal(100, labWhite.L, 6);
			Assert.Equal(0, labWhite.a, 6);
			Assert.Equal(0, labWhite.b, 6);

			ColorStructs.CIELABCOORD labGrey = ColorLib.ReflToCIELab(Spectra.Flat(0.5), EIllumObs.D65_10);
			// A flat 0.5 spectrum gives Y/Yn = 0.5, which is on the cube-root branch. The expected
			// L* is 116 × 0.7937 − 16 ≈ 76.07.
			Assert.Equal(116 * Math.Cbrt(0.5) - 16, labGrey.L, 6);
			Assert.Equal(0, labGrey.a, 6);
			Assert.Equal(0, labGrey.b, 6);

			ColorStructs.XYZCOORD xyz = ColorLib.ReflToXYZ(Spectra.Cyan, EIllumObs.D50_2);
			ColorStructs.YXYCOORD yxy = ColorLib.ReflToCIEYxy(Spectra.Cyan, EIllumObs.D50_2);
			// Yxy carries Y unchanged, and its chromaticities are X, Y and Z each divided by their
			// sum.
			Assert.Equal(xyz.Y, yxy.Y, 9);
			Assert.Equal(xyz.X / (xyz.X + xyz.Y + xyz.Z), yxy.x, 9);
			Assert.Equal(xyz.Y / (xyz.X + xyz.Y + xyz.Z), yxy.y, 9);

			ColorStructs.CIELABCOORD labCyan = ColorLib.ReflToCIELab(Spectra.Cyan, EIllumObs.D50_2);
			// Cyan reflects little from 580 nm up, which puts it on the green–blue side: a* below
			// −20 and b* negative.
			Assert.True(labCyan.a < -20 && labCyan.b < 0);
			ColorStructs.CIELCHCOORD lch = ColorLib.ReflToCIELCh(Spectra.Cyan, EIllumObs.D50_2);
			Assert.Equal(Math.Sqrt(labCyan.a * labCyan.a + labCyan.b * labCyan.b), lch.C, 9);
			// The expected hue adds 360 to atan2 in degrees. That is right only because cyan's a*
			// and b* are both negative: atan2 then gives an angle between −180° and −90°, and
			// adding 360 lands it between 180° and 270°.
			Assert.Equal(Math.Atan2(labCyan.b, labCyan.a) * 180 / Math.PI + 360, lch.h, 9);

			ColorStructs.CIELABCOORD hunter = ColorLib.ReflToHunterLab(dWhite, EIllumObs.D50_2);
			// Hunter L is 100 × √(Y/Yn). A flat 0.25 spectrum therefore gives 100 × 0.5 = 50.
			Assert.Equal(100, hunter.L, 6);
			Assert.Equal(0, hunter.a, 6);
			Assert.Equal(100 * Math.Sqrt(0.25), ColorLib.ReflToHunterLab(Spectra.Flat(0.25), EIllumObs.D50_2).L, 6);
			ColorStructs.CIELUVCOORD luv = ColorLib.ReflToCIELUV(Spectra.Flat(0.5), EIllumObs.D50_2);
			// For a neutral grey, CIELUV's L equals CIELAB's L*, and u and v are 0.
			Assert.Equal(labGrey.L, luv.L, 6);
			Assert.Equal(0, luv.u, 6);
			Assert.Equal(0, luv.v, 6);

			// ReflToRGB packs the channels into a uint. An all-zero spectrum must give 0.
			Assert.Equal(0u, ColorLib.ReflToRGB(Spectra.Flat(0), EIllumObs.D65_2));
			uint uRed = ColorLib.ReflToRGB(Spectra.Band(360, 590, 0.02, 0.9), EIllumObs.D65_2);
			// The red channel sits in bits 16–23 and green in bits 8–15. The band is 0.02 up to
			// 590 nm and 0.9 above it, so red should exceed 200 and green stay below 60.
			Assert.True((uRed >> 16 & 0xFF) > 200 && (uRed >> 8 & 0xFF) < 60);
		}

		[Fact]
		public void CoordinateConversion()
		{
			ColorStructs.XYZCOORD xyz = ColorLib.ReflToXYZ(Spectra.Magenta, EIllumObs.C_10);
			// Converting the spectrum to XYZ first and then to CIELAB must match the direct path
			// to 9 places.
			ColorStructs.CIELABCOORD lab = ColorLib.XYZToCIELab(ref xyz, EIllumObs.C_10);
			ColorStructs.CIELABCOORD labDirect = ColorLib.ReflToCIELab(Spectra.Magenta, EIllumObs.C_10);
			Assert.Equal(labDirect.L, lab.L, 9);
			Assert.Equal(labDirect.a, lab.a, 9);
			Assert.Equal(labDirect.b, lab.b, 9);

			// Building LCh from XYZ must give the same chroma and hue as converting the CIELAB
			// result.
			ColorStructs.CIELCHCOORD lch = ColorLib.XYZToCIELCh(ref xyz, EIllumObs.C_10);
			ColorStructs.CIELCHCOORD lchFromLab = ColorLib.CIELabToCIELCh(ref lab);
			Assert.Equal(lchFromLab.C, lch.C, 9);
			Assert.Equal(lchFromLab.h, lch.h, 9);

			ColorStructs.CIELUVCOORD luv = ColorLib.XYZToCIELuv(ref xyz, EIllumObs.C_10);
			Assert.Equal(ColorLib.ReflToCIELUV(Spectra.Magenta, EIllumObs.C_10).u, luv.u, 9);
			// The packed RGB from the spectrum must equal XYZtoRGB applied to that spectrum's XYZ.
			Assert.Equal(ColorLib.ReflToRGB(Spectra.Magenta, EIllumObs.C_10), ColorLib.XYZtoRGB(ref xyz));

			// LabToXYZ must invert XYZToCIELab for the same illuminant to 9 places.
			ColorStructs.XYZCOORD xyzBack = ColorLib.LabToXYZ(ref lab, EIllumObs.C_10);
			Assert.Equal(xyz.X, xyzBack.X, 9);
			Assert.Equal(xyz.Y, xyzBack.Y, 9);
			Assert.Equal(xyz.Z, xyzBack.Z, 9);
		}

		[Fact]
		public void ColourDifference()
		{
			ColorStructs.CIELABCOORD labStd = Lab(50, 20, 10), labTrial = Lab(55, 25, 5);
			// ΔL = 5, Δa = 5 and Δb = −5, so ΔE*ab = √(25 + 25 + 25) = √75 ≈ 8.660.
			Assert.Equal(Math.Sqrt(75), ColorLib.LabToDELab(ref labTrial, ref labStd), 9);
			// Expected values from the textbook CMC(2:1) and CIE94 formulas, worked out by hand.
			Assert.Equal(7.209065, ColorLib.LabToDEcmc(ref labTrial, ref labStd, 2, 1), 5);
			Assert.Equal(7.068900, ColorLib.LabToDE94(ref labTrial, ref labStd, 1, 1), 5);
			ColorStructs.CIELCHCOORD lchStd = ColorLib.CIELabToCIELCh(ref labStd), lchTrial = ColorLib.CIELabToCIELCh(ref labTrial);
			// The LCh form takes the standard at C 22.36, h 26.57° and the trial at C 25.50, h
			// 11.31°. It must give the same 7.0689 as the CIELAB form.
			Assert.Equal(7.068900, ColorLib.LChToDE94(ref lchTrial, ref lchStd, 1, 1), 5);
			// The trial's hue turns clockwise from the standard's, so the hue difference is negative.
			Assert.Equal(-6.338409, ColorLib.LabToDH(ref labStd, ref labTrial), 5);

			// A pair of Sharma, Wu and Dalal's CIEDE2000 test data.
			ColorStructs.CIELABCOORD labSharma1 = Lab(60.2574, -34.0099, 36.2677), labSharma2 = Lab(60.4626, -34.1751, 39.4387);
			// This call and the DE2000 calls below pass the trial first and the standard second.
			// The expected value has four decimals, so only four are checked.
			Assert.Equal(1.2644, ColorLib.LabToDE2000(ref labSharma2, ref labSharma1, 1, 1, 1), 4);
			// Hues on either side of zero degrees: their mean lies near zero, not near 180.
			ColorStructs.CIELABCOORD labRed1 = Lab(50, 2.5, 0), labRed2 = Lab(50, 3.1736, 0.5854);
			// The chroma here is tiny compared with 25, so CIEDE2000's G is about 0.4997 and a* is
			// stretched by roughly 1.5 before the hue is taken.
			Assert.Equal(1.0000, ColorLib.LabToDE2000(ref labRed2, ref labRed1, 1, 1, 1), 4);

			ColorStructs.CIELABCOORD labCyan = ColorLib.ReflToCIELab(Spectra.Cyan, EIllumObs.D50_2);
			ColorStructs.CIELABCOORD labPaper = ColorLib.ReflToCIELab(Spectra.Paper, EIllumObs.D50_2);
			// Spectral CalculateDE with weights 1, 1 must equal LabToDE2000 on the two CIELAB
			// values with weights 1, 1, 1. The second spectrum (paper) goes in the trial slot.
			Assert.Equal(ColorLib.LabToDE2000(ref labPaper, ref labCyan, 1, 1, 1),
				ColorLib.CalculateDE(Spectra.Cyan, Spectra.Paper, EIllumObs.D50_2, EDEType.DE2000, 1, 1), 9);
			// The same spectrum as both standard and trial must give 0, whatever the CMC weights.
			Assert.Equal(0, ColorLib.CalculateDE(Spectra.Cyan, Spectra.Cyan, EIllumObs.D50_2, EDEType.DE_CMC, 2, 1), 9);
		}

		[Fact]
		public void CalculateDEChoosesTheFormulaByType()
		{
			ColorStructs.CIELABCOORD labStd = Lab(50, 20, 10), labTrial = Lab(55, 25, 5);
			// The CIELAB overload takes the standard first and passes the trial first to each
			// formula. CMC and DE94 get the first two weights, and DE2000 gets all three (2, 1,
			// 3). Equality is exact, so the same computation must run.
			Assert.Equal(ColorLib.LabToDELab(ref labTrial, ref labStd), ColorLib.CalculateDE(labStd, labTrial, EDEType.DE_CIELAB, 2, 1, 1));
			Assert.Equal(ColorLib.LabToDEcmc(ref labTrial, ref labStd, 2, 1), ColorLib.CalculateDE(labStd, labTrial, EDEType.DE_CMC, 2, 1, 1));
			Assert.Equal(ColorLib.LabToDE94(ref labTrial, ref labStd, 2, 1), ColorLib.CalculateDE(labStd, labTrial, EDEType.DE94, 2, 1, 1));
			Assert.Equal(ColorLib.LabToDE2000(ref labTrial, ref labStd, 2, 1, 3), ColorLib.CalculateDE(labStd, labTrial, EDEType.DE2000, 2, 1, 3));
		}

		[Fact]
		public void CalculateDEFromSpectraRejectsBadInput()
		{
			// A null spectrum fails before any work is done, with ArgumentNullException. The count
			// member NUM_OF_ILLUMOBSVS fails the range check.
			Assert.Throws<ArgumentNullException>(() => ColorLib.CalculateDE(null, Spectra.Cyan, EIllumObs.D50_2, EDEType.DE94, 1, 1));
			Assert.Throws<ArgumentOutOfRangeException>(() => ColorLib.CalculateDE(Spectra.Cyan, Spectra.Paper, EIllumObs.NUM_OF_ILLUMOBSVS, EDEType.DE94, 1, 1));
			// A negative pair passes the range check; the engine's refusal comes back rewrapped.
			Assert.Throws<ColorLibCalculationException>(() => ColorLib.CalculateDE(Spectra.Cyan, Spectra.Paper, (EIllumObs)(-1), EDEType.DE94, 1, 1));
			// A zero weight is reported as ColorLibCalculationException, not as an argument
			// exception.
			Assert.Throws<ColorLibCalculationException>(() => ColorLib.CalculateDE(Spectra.Cyan, Spectra.Paper, EIllumObs.D50_2, EDEType.DE94, 0, 1));
		}

		[Fact]
		public void ManagedDE2000Weights()
		{
			ColorStructs.CIELABCOORD labStd = Lab(50, 20, 10), labTrial = Lab(55, 25, 5);
			// Identical colours give exactly 0.
			Assert.Equal(0, ColorLib.LabToDE2000(ref labStd, ref labStd, 1, 1, 1));
			double dDefault = ColorLib.LabToDE2000(ref labTrial, ref labStd, 1, 1, 1);
			// Weights of 0, 0.05 and −2 must give exactly the result of 1, 1, 1. A weight of 0.1
			// must change the result.
			Assert.Equal(dDefault, ColorLib.LabToDE2000(ref labTrial, ref labStd, 0, 0.05, -2));
			Assert.NotEqual(dDefault, ColorLib.LabToDE2000(ref labTrial, ref labStd, 0.1, 1, 1));
		}

		[Fact]
		public void Metamerism()
		{
			// The sample is 0.1 from 560 nm up and 0.75 below that, against the standard cyan.
			double[] dStd = Spectra.Cyan, dSmp = Spectra.Band(560, 750, 0.1, 0.75);
			Assert.Equal(0, ColorLib.Metamerism(dStd, dStd, EIllumObs.D65_10, EIllumObs.A_10), 9);
			Assert.Equal(0, ColorLib.ReflToDIN6172(dStd, dStd, EIllumObs.D65_10, EIllumObs.A_10), 9);

			ColorStructs.CIELABCOORD std1 = ColorLib.ReflToCIELab(dStd, EIllumObs.D65_10), smp1 = ColorLib.ReflToCIELab(dSmp, EIllumObs.D65_10);
			ColorStructs.CIELABCOORD std2 = ColorLib.ReflToCIELab(dStd, EIllumObs.A_10), smp2 = ColorLib.ReflToCIELab(dSmp, EIllumObs.A_10);
			// The sample under the second illuminant is shifted by the standard-minus-sample
			// difference under the first. For example, if the sample is 2 L* lighter under D65, 2
			// is taken off its L* under A. Metamerism must then equal the plain ΔE*ab from the
			// standard under the second illuminant.
			ColorStructs.CIELABCOORD corrected = Lab(smp2.L + std1.L - smp1.L, smp2.a + std1.a - smp1.a, smp2.b + std1.b - smp1.b);
			double dMetamerism = ColorLib.Metamerism(dStd, dSmp, EIllumObs.D65_10, EIllumObs.A_10);
			Assert.True(dMetamerism > 0.1);
			Assert.Equal(ColorLib.LabToDELab(ref corrected, ref std2), dMetamerism, 9);
			// The DIN 6172 index is only checked to be above 0.1 for this pair.
			Assert.True(ColorLib.ReflToDIN6172(dStd, dSmp, EIllumObs.D65_10, EIllumObs.A_10) > 0.1);
		}
	}
}
