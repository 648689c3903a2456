/*
 * Example: turns a few made-up sample spectra (31 values, 360 nm to 750 nm) into CIELAB values,
 * a colour difference and densities through ColorLib.
 */
using System;

using AlraLio.ColorEnumerations;
using AlraLio.ColorMath;

// Three sample reflectance curves, one value per 13 nm step: a flat paper at 0.9, a cyan that is
// high in the short wavelengths and low in the long ones, and a red that does the opposite.
double[] dPaperRefls = new double[31];
double[] dCyanRefls = new double[31];
double[] dRedRefls = new double[31];
for (int i = 0; i < 31; i++)
{
	// i = 0 gives 360 nm and i = 30 gives 360 + 390 = 750 nm, so the 31 entries cover 360 to 750
	// nm.
	double dWavelength = 360 + 13 * i;
	dPaperRefls[i] = 0.9;
	// Index 15 is 555 nm and index 16 is 568 nm, so the cyan sample switches from 0.7 to 0.05
	// between those two indexes.
	dCyanRefls[i] = dWavelength < 560 ? 0.7 : 0.05;
	dRedRefls[i] = dWavelength < 580 ? 0.08 : 0.85;
}

foreach (var (sName, dRefls) in new[] { ("paper", dPaperRefls), ("cyan", dCyanRefls), ("red", dRedRefls) })
{
	ColorStructs.CIELABCOORD lab = ColorLib.ReflToCIELab(dRefls, EIllumObs.D50_2);
	// The paper curve is passed as the reference, so these densities are relative to the paper.
	ColorStructs.DENSITYSTRUCT densities = ColorLib.ReflToDensities(dRefls, dPaperRefls, EDensityStatus.STATUS_T);
	Console.WriteLine($"{sName}: L* {lab.L:F2} a* {lab.a:F2} b* {lab.b:F2}; densities V {densities.Visual:F2} C {densities.Cyan:F2} M {densities.Magenta:F2} Y {densities.Yellow:F2}");
}

// With spectra, CalculateDE treats the first argument as the standard and the second as the trial,
// and works in CIELAB under the given illuminant and observer.
double dDE = ColorLib.CalculateDE(dCyanRefls, dRedRefls, EIllumObs.D50_2, EDEType.DE2000, 1, 1);
Console.WriteLine($"CIEDE2000 between cyan and red: {dDE:F2}");
