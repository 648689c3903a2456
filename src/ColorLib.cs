/*
 * Wraps a native color engine behind static .NET methods that turn reflectance spectra and color
 * coordinates into other coordinates, color differences, densities and print measures. Most public
 * managed methods follow one path: they check for null input, create a zeroed output struct, array
 * or double, and call a private P/Invoke entry point. That entry point fills the output through a
 * ref or [In, Out] parameter and returns a bool, and a false result becomes a
 * ColorLibCalculationException. Some entry points are public externs that hand the raw bool
 * straight to callers. The CIEDE2000 difference and the two piecewise-polynomial hue conversions
 * between the CIE and ACW scales run wholly in managed code. Display names come from an in-class
 * table and from the assembly's resources.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;

namespace AlraLio.ColorMath
{
	/// <summary>
	/// Holds no instance state: every member is static, so the class only groups the P/Invoke
	/// declarations with their wrappers, and callers never need an instance.
	/// </summary>
	public class ColorLib
	{
		
		
		#region dll wrapper section
		/// <summary>
		/// Library name given without an extension; every DllImport in this class binds to it. The
		/// runtime loads it on the first call to any entry point, so a library that cannot be found
		/// shows up as DllNotFoundException at that first call.
		/// </summary>
		private const string	m_strDllFileName = "ColorLibIII";

	    /// <summary>
	    /// Every import in this region uses ExactSpelling, so the export is looked up by this exact
	    /// name with no A or W suffix, and StdCall, which must match how the engine exports it. The
	    /// bool return is marshaled as a 4-byte Win32 BOOL. The double array is blittable and is
	    /// pinned for the call, and the result comes back through the ref struct.
	    /// </summary>
	    [DllImport(m_strDllFileName, EntryPoint="ReflToXYZ", ExactSpelling=true,CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
	    private static extern bool ReflToXYZ([In] double[] dRefls, AlraLio.ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.XYZCOORD XYZ);

	    /// <summary>
	    /// SetLastError is set here and on LabToDElab only, so these are the only two calls after
	    /// which Marshal.GetLastWin32Error can report a native error code. The managed wrapper does
	    /// not read it and throws a generic message.
	    /// </summary>
	    [DllImport(m_strDllFileName, EntryPoint="ReflToCIELAB", CharSet=CharSet.Unicode, ExactSpelling=true,SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToCIELAB([In] double[] dRefls, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELABCOORD LAB);
		
        /// <summary>
        /// Hunter L, a, b values come back in the same CIELABCOORD struct used for CIELAB, so the
        /// struct type alone does not tell a caller which scale the numbers are on.
        /// </summary>
        [DllImport(m_strDllFileName, EntryPoint="ReflToHunterLAB", ExactSpelling=true,CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToHunterLAB([In] double[] refls, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELABCOORD LAB);

		[DllImport(m_strDllFileName, EntryPoint="ReflToCIELCH", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToCIELCH([In] double[] refls, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELCHCOORD Lch);

		[DllImport(m_strDllFileName, EntryPoint="ReflToCIELUV", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToCIELUV(double[] refls, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELUVCOORD Luv);

		/// <summary>
		/// The XYZ input goes by ref even though it is only read here; the wrappers pass the
		/// caller's struct on as given.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="XYZToCIELab", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool XYZToCIELab(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELABCOORD Lab);

		[DllImport(m_strDllFileName, EntryPoint="XYZToCIELCH", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool XYZToCIELCH(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELCHCOORD Lch);

		[DllImport(m_strDllFileName, EntryPoint="XYZToCIELUV", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool XYZToCIELUV(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.CIELUVCOORD Luv);

		/// <summary>
		/// Returns the three chromaticity values as separate ref doubles rather than as a struct.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="XYZToxyz", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool XYZToxyz(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ref double px, ref double py, ref double pz);

		/// <summary>
		/// Takes no illuminant-observer argument, unlike the XYZ and reflectance conversions above.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="CIELabToCIELCH", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool CIELabToCIELCH(ref ColorEnumerations.ColorStructs.CIELABCOORD pLAB, ref ColorEnumerations.ColorStructs.CIELCHCOORD pLch);

		/// <summary>
		/// Like the other delta-E imports, the trial color comes first and the standard second; l
		/// and c are the lightness and chroma weights.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="LabToDEcmc", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool LabToDEcmc(ref ColorEnumerations.ColorStructs.CIELABCOORD pLabTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD pLabStandard, double l, double c, ref double pDEcmc);

		[DllImport(m_strDllFileName, EntryPoint="LabToDElab", CharSet=CharSet.Unicode, ExactSpelling=true, SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool LabToDElab(ref ColorEnumerations.ColorStructs.CIELABCOORD pLabTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD pLabStandard, ref double pDElab);

		/// <summary>
		/// Lab version of DE94; the LCh version below takes the same weights in the same order.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="LabToDE94", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool LabToDE94(ref ColorEnumerations.ColorStructs.CIELABCOORD pLabTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD pLabStandard, double Kl, double Kc, ref double pDE94);

		[DllImport(m_strDllFileName, EntryPoint="CIELChToDE94", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool CIELChToDE94(ref ColorEnumerations.ColorStructs.CIELCHCOORD pLChTrial, ref ColorEnumerations.ColorStructs.CIELCHCOORD pLChStandard, double Kl, double Kc, ref double pDE94);

		/// <summary>
		/// Gives its result through a final ref double. The public managed LabToDE2000 has the same
		/// first four parameters but a by-value fifth, so a call that passes a plain double as the
		/// fifth argument binds to the managed method, not to this import.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="LabToDE2000", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool LabToDE2000(ref ColorEnumerations.ColorStructs.CIELABCOORD pLabTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD pLabStandard, double dKl, double dKc, ref double pdDE2000);

		/// <summary>
		/// The output array is [In, Out] and must be allocated by the caller; the wrapper passes a
		/// new 31-element array for the native side to fill.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="CombineInkColors", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool CombineInkColors([In]double[] dInk1Refls, [In]double[] dInk2Refls, [In, Out]double[] pdRefls);

		[DllImport(m_strDllFileName, EntryPoint="Combine3InkColors", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool Combine3InkColors([In]double[] dInk1Refls, [In]double[] dInk2Refls, [In]double[] dInk3Refls, [In, Out]double[] pdRefls);

		/// <summary>
		/// Takes the three ink spectra as separate arrays plus a percent array; the wrappers always
		/// pass dInkRefls[0], [1] and [2] and a percent array built to length three.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="EstimateReflsEx", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool EstimateReflsEx(int iNumberOfInks, double[] dInkRefls0, double[] dInkRefls1, double[] dInkRefls2, 
												   int[] piPercent, double[] pdPaperRefls,double[] pdColorTintRefls);
		
		/// <summary>
		/// Same parameter list as EstimateReflsEx; only the native routine behind it differs.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="EstimateReflsExForBestVisualColor", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool EstimateReflsExForBestVisualColor(int iNumberOfInks, double[] dInkRefls0, double[] dInkRefls1, 
																	 double[] dInkRefls2, int[] piPercent, double[] pdPaperRefls, 
																	 double[] pdColorTintRefls);

		/// <summary>
		/// The solid inks go across as an array of structs, the paper color by ref, and the
		/// estimate is written into the last ref struct.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="EstimateColor", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool EstimateColor(int iNumberOfInks, 
												 ColorEnumerations.ColorStructs.CIELABCOORD[] pLabSolidInks, int[] piTintPercent,
												 ref ColorEnumerations.ColorStructs.CIELABCOORD pLabPaperColor, 
												 ref ColorEnumerations.ColorStructs.CIELABCOORD pLabEstimatedColor);
		
		/// <summary>
		/// Lab input by ref, illuminant-observer by value, XYZ result through the final ref struct.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="LabToXYZ", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool LabToXYZ(ref ColorEnumerations.ColorStructs.CIELABCOORD pLab, 
											ColorEnumerations.EIllumObs iIllumobsnr, 
											ref ColorEnumerations.ColorStructs.XYZCOORD pXYZ);
	
		/// <summary>
		/// Argument order here is standard first, sample second, the reverse of the delta-E
		/// imports, which take the trial first.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="LabToDH", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool LabToDH(ref ColorEnumerations.ColorStructs.CIELABCOORD pLABStd, ref ColorEnumerations.ColorStructs.CIELABCOORD pLABSample, ref double pDH);

		/// <summary>
		/// Both illuminant-observer values cross as plain ints; the managed wrapper casts its
		/// EIllumObs enums to match.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="Metamerism", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool Metamerism(double[] dStdRefls, double[] dSampRefls, int IllObs1, int IllObs2, ref double dMetamerism);

		/// <summary>
		/// Same parameter shape as Metamerism, with the illuminant-observer pair again as ints.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToDIN6172", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToDIN6172(double[] pStdRefls, double[] pSampRefls, int IllObs1, int IllObs2, ref double dMetamerism);

		/// <summary>
		/// Takes no paper spectrum, in contrast to ReflToDensity below.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToReflDensity", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToReflDensity(double[] pRefls,ColorEnumerations.EDensityStatus eStatus,ColorEnumerations.EDensityResponse eFilter,ref double dDensity);

		[DllImport(m_strDllFileName, EntryPoint="ReflToDensity", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToDensity(double[] dRefls,[In]double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter, ref double dDensity);

		/// <summary>
		/// Fills a whole DENSITYSTRUCT for one status in a single call.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToDensities", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToDensities(double[] dRefls,[In]double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus, ref ColorEnumerations.ColorStructs.DENSITYSTRUCT dDensities);

		[DllImport(m_strDllFileName, EntryPoint="CalculateCCRDensities", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool CalculateCCRDensities(double[] dRefls,double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus, ref ColorEnumerations.ColorStructs.DENSITYSTRUCT dDensities);

		/// <summary>
		/// Public: callers receive the native bool directly and must check it themselves, because
		/// no managed wrapper turns false into an exception. The same holds for every public extern
		/// in this region.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToHueGray", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToHueGray(double[] dRefls,[In]double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus, ref double dGrayness, ref double dHueError);

		[DllImport(m_strDllFileName, EntryPoint="DensityToHueGray", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool DensityToHueGray(double dDenCyan, double dDenMagenta, double dDenYellow, ref double dGrayness, ref double dHueError);

		/// <summary>
		/// Density-only counterpart of ReflToDotArea; the compensation factor is passed straight
		/// through.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="DensityToDotArea", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool DensityToDotArea(double dDenSolid, double dDenTint, double dCompensationFactor, ref double dDotArea);

		[DllImport(m_strDllFileName, EntryPoint="ReflToDotArea", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToDotArea(double[] dReflSolid, [In] double[] dReflTint, [In] double[] dReflPaper, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter, double dCompensationFactor, ref double dDotArea);

		/// <summary>
		/// The percentage parameter is a plain int, the tint percentage that the gain is measured
		/// against.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToDotGain", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToDotGain(	double[] dReflSolid, [In] double[] dReflTint, [In] double[] dReflPaper, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter, double dCompensationFactor, int iScreenPerchentage, ref double dDotGain);

		[DllImport(m_strDllFileName, EntryPoint="DensityToPrintContrast", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool DensityToPrintContrast(double dDenSolid, double dDenTint, ref double dPrintContrast);

		[DllImport(m_strDllFileName, EntryPoint="ReflToPrintContrast", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToPrintContrast(double[] dReflsSolid, [In] double[] dReflsTint, [In] double[] dReflsPaper, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter, ref double dPrintContrast);

		/// <summary>
		/// Three densities in, trap value out through the ref double; the reflectance form of this
		/// is wrapped further down.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="DensityToTrap", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool DensityToTrap(double dDenOverprint, double dDenSolidOver, double dDenSolidUnder, ref double dTrap);

		/// <summary>
		/// Private, reached through the managed ReflToTrap wrapper, which adds the null checks and
		/// the exception.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToTrap", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToTrap(double[] dReflsTop, [In] double[] dReflsBottom, [In] double[] dReflsOverprint, [In] double[] dReflPaper, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter, ref double dTrap);

		/// <summary>
		/// Returns an int rather than a bool, so no success flag comes back with the result.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="DetermineDensityResponse", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern int DetermineDensityResponse(double[] dRefls, ColorEnumerations.EDensityStatus eStatus, [In] double[] dPaperRefls);

		/// <summary>
		/// Runs the dot-area relation the other way, from a solid density and a dot area to a tint
		/// density.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="DensityFromDotArea", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool DensityFromDotArea(double dDenSolid, double dDotArea, double dCompensationFactor, ref double dTintDensity);

		[DllImport(m_strDllFileName, EntryPoint="ReflToBrightness", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToBrightness(double[] dRefls, ref double dBrightness);

		[DllImport(m_strDllFileName, EntryPoint="ReflToWhiteE313_98", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToWhiteE313_98(double[] dRefls, ColorEnumerations.EIllumObs iIllumobsnr, ref double dWhiteE313_98);

		/// <summary>
		/// Takes Yxy by ref and is reached through the managed CIEYxyToWhiteE313_98 wrapper.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="CIEYxyToWhiteE313_98", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool CIEYxyToWhiteE313_98(ref ColorEnumerations.ColorStructs.YXYCOORD Yxy, ColorEnumerations.EIllumObs iIllumobsnr, ref double dWhiteE313_98);

		[DllImport(m_strDllFileName, EntryPoint="ReflToCIEYxy", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToCIEYxy(double[] dRefls, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.YXYCOORD Yxy);

		[DllImport(m_strDllFileName, EntryPoint="XYZToCIEYxy", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool XYZToCIEYxy(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs iIllumobsnr, ref ColorEnumerations.ColorStructs.YXYCOORD Yxy);

		/// <summary>
		/// Takes the illuminant-observer as an sbyte rather than the EIllumObs enum used elsewhere,
		/// so callers must cast it themselves.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="IsChromatic", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool IsChromatic(double[] dRefls, sbyte byiIllumobsnr); 

		[DllImport(m_strDllFileName, EntryPoint="IsChromaticLCH", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool IsChromaticLCH(ref ColorEnumerations.ColorStructs.CIELCHCOORD lch);

		/// <summary>
		/// The color comes back as a packed uint through the ref parameter.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ReflToRGB", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool ReflToRGB(double[] dRefls, ColorEnumerations.EIllumObs eIllumobsnr, ref uint cr);

		[DllImport(m_strDllFileName, EntryPoint="XYZtoRGB", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool XYZtoRGB(ref ColorEnumerations.ColorStructs.XYZCOORD xyz, ref uint cr);

		/// <summary>
		/// The filter crosses as an int rather than the EDensityResponse enum used by the other
		/// density imports.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="DensitytoIntegratedRefl", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool DensitytoIntegratedRefl(double dDen, ColorEnumerations.EDensityStatus eStatus, int iFilter, ref double dRefls);

		[DllImport(m_strDllFileName, EntryPoint="ReflToPolIntercept", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ReflToPolIntercept(double[] dNonPolRefls,double dRedFilterValue,double dGreenFilterValue,double dBlueFilterValue,ref double dIntercept);
		
		/// <summary>
		/// Gives two results through refs: the density and a wavelength index.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="CalculateSpectralXDensity", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool CalculateSpectralXDensity(double[] dRefls, double[] dPaperRefls, ColorEnumerations.EDensityResponse eFilter, ref double dDensity, ref int iWavelengthIndex);

		/// <summary>
		/// pdAdjSmpRefl is an output buffer that the caller must allocate before the call.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ColorAtEquivalentDensity", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ColorAtEquivalentDensity(double[] pdStdRefl, double[] pdSmpRefl, int iDensityType, double[] pdAdjSmpRefl);

		[DllImport(m_strDllFileName, EntryPoint="GetNormalizedDensityWeights", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool GetNormalizedDensityWeights(int nStatus, int nResponse, ref double dWeights, ref double dStartWaveLen, ref double dPeakWavelen, ref double dEndWavelen);

		/// <summary>
		/// Set and Get imports come in pairs for the HiFi, Hexachrome, SpectralX and achromatic
		/// constants. The Set calls return void, so they give no failure signal.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="SetHiFiConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void SetHiFiConstants(double[] dCenterWavelengths, double[] dRedWeights, double[] dGreenWeights, double[] dBlueWeights);

		[DllImport(m_strDllFileName, EntryPoint="GetHiFiConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void GetHiFiConstants([MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dCenterWavelen, [MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dRedWeights, [MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dGreenWeights, [MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dBlueWeights);

		[DllImport(m_strDllFileName, EntryPoint="SetHexachromeConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void SetHexachromeConstants(double[] dCenterWavelen, double[] dWeight1, double[] dWeight2);

		[DllImport(m_strDllFileName, EntryPoint="GetHexachromeConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void GetHexachromeConstants([MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dCenterWavelen, [MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dWeight1, [MarshalAs(UnmanagedType.LPArray, SizeConst=31)] ref double[] dWeight2);

		/// <summary>
		/// tMaxInfos goes by ref as an array of structs; the count is an int passed by value.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="FindMaxDensityPoints", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool FindMaxDensityPoints(double[] dRefls, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] ref ColorEnumerations.ColorStructs.MAXDENINFO[] tMaxInfos, [Out]int iNum);

		/// <summary>
		/// Returns the chosen wavelength as an int, not a success flag.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="ChooseBPWavelen", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern int ChooseBPWavelen(double[] dRefls, ColorEnumerations.ColorStructs.MAXDENINFO[] tMaxInfos, int iNumMaxs);

		[DllImport(m_strDllFileName, EntryPoint="GetSpectralXConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void GetSpectralXConstants(ref double dMinTolerance, ref double dChromaticCTolerance, ref double dBand0Factor, ref double dBand1Factor, ref double dBand2Factor);

		[DllImport(m_strDllFileName, EntryPoint="SetSpectralXConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void SetSpectralXConstants(double dMinTolerance, double dChromaticCTolerance, double dBand0Factor, double dBand1Factor, double dBand2Factor);

		[DllImport(m_strDllFileName, EntryPoint="GetAChromaticConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void GetAChromaticConstants(ref double dLHi, ref double dLLo, ref double dCHi, ref double dCLo);

		/// <summary>
		/// Unlike SetSpectralXConstants, this setter takes its four values by ref.
		/// </summary>
		[DllImport(m_strDllFileName, EntryPoint="SetAChromaticConstants", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern void SetAChromaticConstants(ref double dLHi, ref double dLLo, ref double dCHi, ref double dCLo);

		#endregion
		
		#region helper functions
		
		/// <summary>
		/// Retrieves the name of a given DensityStatus from the resource file.
		/// </summary>
		/// <param name="eStatus">The Status for which to get a name.</param>
		/// <returns>The name of the Status.</returns>
		public static string GetStatusName(AlraLio.ColorEnumerations.EDensityStatus eStatus)
		{
			// The resource key is the prefix followed by the enum value plus one, so a status with
			// value 0 is looked up as IDS_STATUS_NAME_1.
			return GetResource("IDS_STATUS_NAME_", (int)eStatus);
		}

		/// <summary>
		/// Gets the Illuminant/Observer name from the collection.
		/// </summary>
		/// <param name="eIllumObs">The EIllumObs value to retreive.</param>
		/// <returns>The string name for the specified value.</returns>
		public static string GetIlluminantObserverName(ColorEnumerations.EIllumObs eIllumObs)
		{
			// Indexes the name table directly by the enum's integer value, so the table order must
			// follow EIllumObs; a value outside 0 to 17 throws IndexOutOfRangeException.
			return m_eIllumObsNames[(int)eIllumObs];
		}

		/// <summary>
		/// Retrieves the name of a given DensityResponse from the resource file.
		/// </summary>
		/// <param name="eResponse">The Response for which to get a name.</param>
		/// <returns>The name of the Response.</returns>
		public static string GetResponseName(AlraLio.ColorEnumerations.EDensityResponse eResponse)
		{
			// Same one-based key scheme as GetStatusName, with the IDS_RESPONSE_NAME_ prefix.
			return GetResource("IDS_RESPONSE_NAME_", (int)eResponse);
		}
		#endregion


		/// <param name="dReflsStd">Reflectances in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="dReflsTrial">Reflectances in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="eIllumObs">The illuminant-observer combination to use.</param>
		/// <param name="eDEType">The type of delta-E to calculate.</param>
		/// <param name="KL">Weighting factor for Lightness, usually 1.</param>
		/// <param name="KC">Weighting factor for Chroma, usually 1.</param>
		/// <param name="KH">Weighting factor for Hue, usually 1 (only used by E2000).</param>
		public static double CalculateDE(double[] dReflsStd, double[] dReflsTrial, AlraLio.ColorEnumerations.EIllumObs eIllumObs, AlraLio.ColorEnumerations.EDEType eDEType, double KL, double KC, double KH=1)
		{
			// Both spectra are converted under the same illuminant-observer, and the Lab overload
			// below then computes the difference.
			ColorEnumerations.ColorStructs.CIELABCOORD	labStd, labTrial;
			double										dReturn;

			// The null check sits outside the try block, so callers see ArgumentNullException
			// itself rather than a wrapped ColorLibCalculationException.
			if( dReflsStd == null || dReflsTrial == null )
				throw new ArgumentNullException();
			// Only the upper bound is tested against the enum's count member; negative enum values
			// are not rejected here.
			if( eIllumObs >= ColorEnumerations.EIllumObs.NUM_OF_ILLUMOBSVS )
				throw new ArgumentOutOfRangeException( "The specified illuminant observer is invalid." );

			// Any failure inside, including a ColorLibCalculationException raised by a conversion,
			// is rethrown as a new ColorLibCalculationException that carries only the message, so
			// the original stack trace and inner exception are lost.
			try
			{
				// first convert the reflectances to CIELABs
				labStd = ReflToCIELab( dReflsStd, eIllumObs );
				// A failure here after labStd has succeeded still ends in the single catch below;
				// no partial result is returned.
				labTrial = ReflToCIELab( dReflsTrial, eIllumObs );

				// then calculate and return the delta-E
				dReturn = CalculateDE( labStd, labTrial, eDEType, KL, KC, KH );
			}
			catch( Exception e )
			{
				throw new ColorLibCalculationException( e.Message );
			}

			return dReturn;
		}


		/// <param name="labStd">A CIELABCOORD that represents the standard color.</param>
		/// <param name="labTrial">A CIELABCOORD that represents the trial color.</param>
		/// <param name="eDEType">The type of delta-E to calculate.</param>
		/// <param name="KL">Weighting factor for Lightness, usually 1.</param>
		/// <param name="KC">Weighting factor for Chroma, usually 1.</param>
		/// <param name="KH">Weighting factor for Hue, usually 1 (only used by E2000).</param>
		public static double CalculateDE(AlraLio.ColorEnumerations.ColorStructs.CIELABCOORD labStd, ColorEnumerations.ColorStructs.CIELABCOORD labTrial, AlraLio.ColorEnumerations.EDEType eDEType, double KL, double KC, double KH)
		{
			double dReturn;

            // Chooses the formula by type. KL and KC feed CMC, DE94 and DE2000, while KH reaches
            // only DE2000.
            if (eDEType == ColorEnumerations.EDEType.DE_CMC)
            {
                // The trial is passed first and the standard second, matching the parameter order
                // of the difference helpers, even though this method takes the standard first.
                dReturn = LabToDEcmc( ref labTrial, ref labStd, KL, KC );
            }
            else if (eDEType == ColorEnumerations.EDEType.DE94)
            {
                dReturn = LabToDE94( ref labTrial, ref labStd, KL, KC );
            }
            else if (eDEType == ColorEnumerations.EDEType.DE2000)
            {
                // KH is passed by value, so this binds to the managed CIEDE2000 method in this
                // class rather than to the native import.
                dReturn = LabToDE2000(ref labTrial, ref labStd, KL, KC, KH);
            }
            else
            {
                // Every other EDEType value ends up here and gets the plain Lab difference from
                // the native engine; KL, KC and KH have no effect on it.
                dReturn = LabToDELab( ref labTrial, ref labStd );
            }

			return dReturn;
		}

		/// <summary>
		/// Estimates the resulting reflectance of an ink film consisting of three inks at given percentages over the specified paper.
		/// </summary>
		/// <param name="iNumberOfInks">The number of valid ink reflectances in dInkRefls.</param>
		/// <param name="dInkRefls">Reflectances of the three inks in a UV filtered view as a 2-dimensional double array containing 3 arrays of 31 values (one for each ink), each representing one wavelength over the range 360nm to 750nm.</param>
		/// <param name="iInkPercents">Array of three ink percentages: these values represent the percentage of the ink's maximum contribution to the filmish. If fewer are required then the remaining values are supplied internally to make three. These values should be in range 0 to 100, but are internally limited to a maximum of 95 or 50, depending on the number of inks. Note that an ink percentage given as zero is considered invalid and its reflectance is not used in the calculation.</param>
		/// <param name="dPaperRefls">Reflectances of paper in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <returns>Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</returns>
		public static double[] EstimateRefls(int iNumberOfInks, double[][] dInkRefls, int[] iInkPercents, double[] dPaperRefls)
		{
			// Validation also widens the percent array to exactly three entries, padding with
			// zero.
			int[] adjustedInkPercents = ValidateEstimateReflsParamsAndUpdateTintPercents(iNumberOfInks, dInkRefls, iInkPercents, dPaperRefls);

			// Output buffer of 31 values, one per sampled wavelength; the native routine writes
			// into it in place.
			double[] colorTintRefls = new double[31];

			// All three rows of dInkRefls are read whatever iNumberOfInks says, so dInkRefls needs
			// at least three elements, or an IndexOutOfRangeException is thrown before the native
			// call.
			if (!EstimateReflsEx(iNumberOfInks, dInkRefls[0], dInkRefls[1], dInkRefls[2], adjustedInkPercents, dPaperRefls, colorTintRefls))
				throw new ColorLibCalculationException("EstimateReflsEx() returned false.");

			return colorTintRefls;
		}
		/// <summary>
		/// Same validation, buffer and three-row requirement as EstimateRefls; only the native
		/// estimator differs, and its result comes back as a new 31-value array.
		/// </summary>
		public static double[] EstimateReflsForBestColor(int iNumberOfInks, double[][] dInkRefls, int[] iInkPercents, double[] dPaperRefls)
		{
			int[] adjustedInkPercents = ValidateEstimateReflsParamsAndUpdateTintPercents(iNumberOfInks, dInkRefls, iInkPercents, dPaperRefls);

			double[] colorTintRefls = new double[31];

			// False from the native side becomes an exception naming that routine; no partly
			// filled buffer is returned.
			if (!EstimateReflsExForBestVisualColor(iNumberOfInks, dInkRefls[0], dInkRefls[1], dInkRefls[2], adjustedInkPercents, dPaperRefls, colorTintRefls))
				throw new ColorLibCalculationException("EstimateReflsExForBestVisualColor() returned false.");

			return colorTintRefls;
		}

		/// <summary>
		/// Shared by both spectral estimators. It checks counts and the paper length and returns a
		/// new three-element percent array, leaving the caller's array untouched.
		/// </summary>
		private static int[] ValidateEstimateReflsParamsAndUpdateTintPercents(int iNumberOfInks, double[][] dInkRefls, int[] iInkPercents, double[] dPaperRefls)
		{
			if (dInkRefls == null || dPaperRefls == null || iInkPercents == null)
				throw new ArgumentNullException();
			// The ink count must be 1 to 3 and at most three percents may be given. The paper
			// spectrum must have exactly 31 values, but the ink spectrum lengths and the row count
			// of dInkRefls are not checked here.
			if (iNumberOfInks < 1 || iNumberOfInks > 3 || iInkPercents.Length > 3|| dPaperRefls.Length != 31 )
				throw new ArgumentException();

			// A new int[3] starts as zeros, so percents not supplied stay 0: {60} becomes {60, 0,
			// 0}. Per the EstimateRefls docs, a zero percent leaves that ink out of the
			// calculation.
			int[] adjustedInkPercents = new int[3];
			for ( int index = 0; index < iInkPercents.Length; index++ )
				adjustedInkPercents[index] = iInkPercents[index];
			return adjustedInkPercents;
		}

		/// <summary>
		/// Estimates the L*a*b* of an ink film consisting of three inks at given percentages over the specified paper.
		/// </summary>
		/// <param name="iNumberOfInks">The number of valid ink reflectances in dInkRefls.</param>
		/// <param name="labSolidInks">The Lab color for each ink.</param>
		/// <param name="iInkPercents">Array of three ink percentages: these values represent the percentage of the ink's maximum contribution to the filmish. (These values should be in range 0 to 100). CalculateTintColor limits ink percentages to a maximum of 95 or 50 depending on the number of inks. 
		/// If fewer than three ink percentages are supplied in iInkPercents then the remaining values are internally calculated. This will occur automatically if this parameter is len 0.
		/// If a percentage is zero then the corresponding ink's reflectance is considered invalid and not used in the calculation.</param>
		/// <param name="labPaperColor">LAB representing the paper (also determines white point for all color calculations)..</param>
		/// <returns>A CIELABCOORD containing the estimated color of the tint area.</returns>
		public static ColorEnumerations.ColorStructs.CIELABCOORD EstimateColor(int iNumberOfInks, ColorEnumerations.ColorStructs.CIELABCOORD[] labSolidInks, int[] iInkPercents, ref ColorEnumerations.ColorStructs.CIELABCOORD labPaperColor)
		{
			// Both arrays are required; labPaperColor is a struct passed by ref and cannot be
			// null.
			if (iInkPercents == null || labSolidInks == null) throw new ArgumentNullException();
			// Same count rules as the spectral estimators; the length of labSolidInks is not
			// checked against iNumberOfInks.
			if (iNumberOfInks < 1 || iNumberOfInks > 3 || iInkPercents.Length > 3) throw new ArgumentException();

			// CalculateTintColor class works with 3 ink percents array defaulting any not given percent to 100 (maximum).
			if (iInkPercents.Length != 3)
			{
				// Unlike the spectral estimators, entries not supplied are padded with 100 rather
				// than 0: {40} becomes {40, 100, 100}, and an empty array becomes {100, 100, 100}.
				int[] tempInkPercents = new int[3];
				for (int i = 0; i < tempInkPercents.Length; i++)
				{
					if (iInkPercents.Length > i)
					{
						tempInkPercents[i] = iInkPercents[i];
					}
					else
					{
						tempInkPercents[i] = 100;
					}
				}
				// Only the local reference is replaced, so the caller's array keeps its original
				// length and values.
				iInkPercents = tempInkPercents;
			}

            // Default struct that the native call fills through ref.
            ColorEnumerations.ColorStructs.CIELABCOORD labColorTintEstimate
                                = new ColorEnumerations.ColorStructs.CIELABCOORD();

			// labPaperColor is passed on by ref exactly as the caller supplied it.
			if (!EstimateColor(iNumberOfInks, labSolidInks, iInkPercents, 
				               ref labPaperColor, ref labColorTintEstimate))
			{
				throw new ColorLibCalculationException("EstimateColor() returned false.");
			}

			return labColorTintEstimate;
		}
	
		/// <summary>
		/// RETRIEVES THE CIELAB CIE L*, a*, and b* COORDINATES CORRESPONDING TO A REFLECTANCES ARRAY
		/// </summary>
		/// <param name="dRefls">Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="eIllumObs">Illuminant-observer combination.</param>
		/// <returns>Returns a CIELAB structure containing the CIELAB values corresponding to the reflectances in dRefls.</returns>
		/// <remarks>
		/// For the native dll, the double array dRefls contains 31 values, one for each wavelength 360nm to 750nm.
		/// For the Mac and open-source dll's, the double array dRefls contains 81 values, one for each wavelength 360nm to 740nm.
		/// </remarks>
		public static AlraLio.ColorEnumerations.ColorStructs.CIELABCOORD ReflToCIELab(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			// A null spectrum throws NullReferenceException explicitly here, as in the other
			// reflectance wrappers, not the ArgumentNullException that CalculateDE throws.
			if(dRefls == null)
				throw new System.NullReferenceException();

			// Zeroed output that the native call fills; it is returned only when the call reports
			// success.
			ColorEnumerations.ColorStructs.CIELABCOORD pLab = new ColorEnumerations.ColorStructs.CIELABCOORD();
			if(ReflToCIELAB(dRefls, eIllumObs, ref pLab))
			{
				return pLab;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToCIELAB returned false.");
			}
		}
		/// <summary>
		/// Same pattern as ReflToCIELab, but the native side fills the CIELABCOORD with Hunter Lab
		/// values, so the returned struct type does not tell the two scales apart.
		/// </summary>
		public static AlraLio.ColorEnumerations.ColorStructs.CIELABCOORD ReflToHunterLab(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			ColorEnumerations.ColorStructs.CIELABCOORD pLab = new ColorEnumerations.ColorStructs.CIELABCOORD();
			if(ReflToHunterLAB(dRefls, eIllumObs, ref pLab))
			{
				return pLab;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToHunterLAB returned false.");
			}
		}

		/// <summary>
		/// Retrieves the CIELCH color space CIE Lightness, Chroma, and Hue,coordinates corresponding to the reflectances in an array
		/// </summary>
		/// <param name="dRefls">Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="eIllumObs">Illuminant-observer combination.</param>
		/// <returns>Returns a CIELCH structure containing the CIELCH values corresponding to the reflectances in dRefls.</returns>
		/// <remarks>
		/// For the native dll, the double array dRefls contains 31 values, one for each wavelength 360nm to 750nm.
		/// For the Mac and open-source dll's, the double array dRefls contains 81 values, one for each wavelength 360nm to 740nm.
		/// </remarks>
		public static AlraLio.ColorEnumerations.ColorStructs.CIELCHCOORD ReflToCIELCh(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			// Starts from zero L, C and h; on success every field holds the native result.
			ColorEnumerations.ColorStructs.CIELCHCOORD pLc = new ColorEnumerations.ColorStructs.CIELCHCOORD(0, 0, 0);
			if(ReflToCIELCH(dRefls, eIllumObs, ref pLc))
			{
				return pLc;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToCIELCH returned false.");
			}
		}
		
		/// <summary>
		/// Retrieves the CIELUV color space CIE L*, u*, and v* coordinates corresponding to the reflectances in an array.
		/// </summary>
		/// <param name="dRefls">Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="eIllumObs">Illuminant-observer combination.</param>
		/// <returns>Returns a CIELUV structure containing the CIELUV values corresponding to the reflectances in dRefls.</returns>
		/// <remarks>
		/// For the native dll, the double array dRefls contains 31 values, one for each wavelength 360nm to 750nm.
		/// For the Mac and open-source dll's, the double array dRefls contains 81 values, one for each wavelength 360nm to 740nm.
		/// </remarks>
		public static AlraLio.ColorEnumerations.ColorStructs.CIELUVCOORD ReflToCIELUV(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			ColorEnumerations.ColorStructs.CIELUVCOORD pLuv = new ColorEnumerations.ColorStructs.CIELUVCOORD(0, 0, 0);
			// Resolves to the private import by its extra ref argument; this public method shares
			// its name and differs only in parameter count.
			if(ReflToCIELUV(dRefls, eIllumObs, ref pLuv))
			{
				return pLuv;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToCIELUV returned false.");
			}
		}

		/// <summary>
		/// Retrieves the CIE XYZ tristimulus values corresponding to the reflectances in an array
		/// </summary>
		/// <param name="dRefls">Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="eIllumObs">Illuminant-observer combination.</param>
		/// <returns>Returns a XYZ tuple containing the XYZ values corresponding to the reflectances in dRefls.</returns>
		/// <remarks>
		/// For the native dll, the double array dRefls contains 31 values, one for each wavelength 360nm to 750nm.
		/// For the Mac and open-source dll's, the double array dRefls contains 81 values, one for each wavelength 360nm to 740nm.
		/// </remarks>
		public static AlraLio.ColorEnumerations.ColorStructs.XYZCOORD ReflToXYZ(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			// Unlike the CIELab wrappers, success returns early and failure falls through to the
			// throw; the outcome is the same.
			ColorEnumerations.ColorStructs.XYZCOORD Xyz = new ColorEnumerations.ColorStructs.XYZCOORD(0, 0, 0);
			if (ReflToXYZ(dRefls, eIllumObs, ref Xyz))
				return Xyz;

			throw new ColorLibCalculationException("ReflToXYZ() returned false.");
		}


		/// <summary>
		/// Constructs an value that represents a color from an array of reflectances.
		/// </summary>
		/// <param name="dRefls">Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="eIllumObs">The illuminant-observer combination.</param>
		/// <returns>A 32 bit unsigned integer that represents an RGB value.</returns>
		/// <remarks>The Reflectances are converted into CIE XYZ tristimulus values. Color components are stored in the integer in the following order: EXRGB, with each component being 8 bits.</remarks>
		public static uint ReflToRGB(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			// Starts at 0; the packed color is returned only when the native call reports success.
			uint cr = 0;
			if (ReflToRGB(dRefls, eIllumObs, ref cr))
				return cr;

			throw new ColorLibCalculationException("ReflToRGB() returned false.");
		}


		public static AlraLio.ColorEnumerations.ColorStructs.YXYCOORD ReflToCIEYxy(double[] dRefls, AlraLio.ColorEnumerations.EIllumObs eIllumObs)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			// Default Yxy struct that the native call fills; it is returned only on success.
			ColorEnumerations.ColorStructs.YXYCOORD Yxy = new ColorEnumerations.ColorStructs.YXYCOORD();
			if(ReflToCIEYxy(dRefls, eIllumObs, ref Yxy))
			{
				return Yxy;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToCIEYxy() returned false.");
			}
		}

		public static double ReflToTrap(double[] dReflsTop, double[] dReflsBottom, 
										double[] dReflsOverprint, double[] dReflPaper, 
										ColorEnumerations.EDensityStatus eStatus, 
										ColorEnumerations.EDensityResponse eFilter)
		{
			// Only the three ink spectra are checked; dReflPaper is passed to the native call as
			// given, including null.
			if(dReflsTop == null || dReflsBottom == null || dReflsOverprint == null)
				throw new System.NullReferenceException();

			double dTrap = 0;
			if(ReflToTrap(dReflsTop, dReflsBottom, dReflsOverprint, dReflPaper, eStatus, eFilter, ref dTrap))
			{
				return dTrap;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToTrap() returned false.");
			}
		}

		/// <summary>
		/// Calculate Visual density (V Density)
		/// </summary>
		public static double ReflToReflDensity(double[] dRefls, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			double dDensity = 0;

			// The density is computed with no paper spectrum, unlike ReflToDensity below.
			if(ReflToReflDensity(dRefls, eStatus, eFilter, ref dDensity))
			{
				return dDensity;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToReflDensity() returned false.");
			}
		}

		/// <summary>
		/// Calculates the response weighted density of a reflectance spectrum.
		/// </summary>
		/// <param name="dRefls">The reflectances for which to calculate the density.</param>
		/// <param name="dPaperRefls">The paper reflectances.</param>
		/// <param name="eStatus">The Status</param>
		/// <param name="eFilter">The Response</param>
		/// <returns>The response weighted density of the reflectance spectrum.</returns>
		public static double ReflToDensity(double[] dRefls,double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus, ColorEnumerations.EDensityResponse eFilter)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			double dDensity = 0;

			// dPaperRefls is passed through unchecked, exactly as the caller gave it.
			if(ReflToDensity(dRefls, dPaperRefls, eStatus, eFilter, ref dDensity))
			{
				return dDensity;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToDensity() returned false.");
			}
		}

		/// <summary>
		/// Returns the full density struct for one status from a single native call instead of one
		/// filter at a time.
		/// </summary>
		public static AlraLio.ColorEnumerations.ColorStructs.DENSITYSTRUCT ReflToDensities(double[]dRefls, double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			ColorEnumerations.ColorStructs.DENSITYSTRUCT Densities = new ColorEnumerations.ColorStructs.DENSITYSTRUCT();
			if(ReflToDensities(dRefls, dPaperRefls, eStatus, ref Densities))
			{
				return Densities;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToDensities() returned false.");
			}
		}

		/// <summary>
		/// Same shape as ReflToDensities but backed by the native CalculateCCRDensities routine;
		/// the error message names this wrapper rather than the import.
		/// </summary>
		public static AlraLio.ColorEnumerations.ColorStructs.DENSITYSTRUCT ReflToCCRDensities(double[]dRefls, double[] dPaperRefls, ColorEnumerations.EDensityStatus eStatus)
		{
			if(dRefls == null)
				throw new System.NullReferenceException();

			ColorEnumerations.ColorStructs.DENSITYSTRUCT Densities = new ColorEnumerations.ColorStructs.DENSITYSTRUCT();
			if(CalculateCCRDensities(dRefls, dPaperRefls, eStatus, ref Densities))
			{
				return Densities;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToCCRDensities() returned false.");
			}
		}

		public static double ReflToDIN6172(double[] dStdRefls, double[] dSampRefls, ColorEnumerations.EIllumObs eIllObs1, ColorEnumerations.EIllumObs eIllObs2)
		{
			if(dStdRefls == null || dSampRefls == null)
				throw new System.NullReferenceException();
			
			double dMetamerism = 0;
			// The two EIllumObs values are cast to int because the import declares them as int.
			if(ReflToDIN6172(dStdRefls, dSampRefls, (int)eIllObs1, (int)eIllObs2, ref dMetamerism))
			{
				return dMetamerism;
			}
			else
			{
				throw new ColorLibCalculationException("ReflToDIN6172() returned false.");
			}
		}

		/// <summary>
		/// Same shape as ReflToDIN6172, including the int casts, but calls the native Metamerism
		/// routine.
		/// </summary>
		public static double Metamerism(double[] dStdRefls, double[] dSampRefls, ColorEnumerations.EIllumObs eIllObs1, ColorEnumerations.EIllumObs eIllObs2)
		{
			if(dStdRefls == null || dSampRefls == null)
				throw new System.NullReferenceException();

			double dMetamerism = 0;
			if(Metamerism(dStdRefls, dSampRefls, (int)eIllObs1, (int)eIllObs2, ref dMetamerism))
			{
				return dMetamerism;
			}
			else
			{
				throw new ColorLibCalculationException("Metamerism() returned false.");
			}
		}

		/// <summary>
		/// Constructs an value that represents a color from a CIE XYZ tristimulus value.
		/// </summary>
		/// <param name="XYZ">CIE XYZ coord for input color.</param>
		/// <returns>A 32 bit unsigned integer that represents an RGB value.</returns>
		/// <remarks>Color components are stored in the integer in the following order: EXRGB, with each component being 8 bits.</remarks>
		public static uint XYZtoRGB(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ)
		{
			// Needs no null check: the XYZ struct is passed by ref and cannot be null.
			uint cr = 0;
			if (XYZtoRGB(ref XYZ, ref cr))
				return cr;

			throw new ColorLibCalculationException("XYZtoRGB() returned false.");
		}

		/// <summary>
		/// Converts the specified XYZ tristimulus value to its corresponding CIELAB value.
		/// </summary>
		/// <param name="XYZ">XYZ tristimulus value</param>
		/// <param name="eIllumObs">Illuminant-observer combination.</param>
		/// <returns>CIELAB value</returns>
		public static ColorEnumerations.ColorStructs.CIELABCOORD XYZToCIELab(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs eIllumObs)
		{
			// Default Lab struct, returned only if the native conversion reports success.
			ColorEnumerations.ColorStructs.CIELABCOORD LAB = new ColorEnumerations.ColorStructs.CIELABCOORD();
			if (XYZToCIELab(ref XYZ, eIllumObs, ref LAB))
				return LAB;

			throw new ColorLibCalculationException("XYZToCIELab() returned false.");
		}
	
		/// <summary>
		/// Retrieves the LCH tuple values corresponding to the CIE XYZ tristimulus value.
		/// </summary>
		/// <param name="XYZ">CIE XYZ tristimulus values.</param>
		/// <param name="eIllumObs">Illuminant-observer combination.</param>
		/// <returns>Returns a CIELCH structure containing the CIELCH values corresponding to the CIE XYZ tristimulus value.</returns>
		public static ColorEnumerations.ColorStructs.CIELCHCOORD XYZToCIELCh(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs eIllumObs)
		{
			// Zeroed LCh output filled by the native conversion under the given
			// illuminant-observer.
			ColorEnumerations.ColorStructs.CIELCHCOORD Lch = new ColorEnumerations.ColorStructs.CIELCHCOORD(0, 0, 0);
			if (XYZToCIELCH(ref XYZ, eIllumObs, ref Lch))
				return Lch;

			throw new ColorLibCalculationException("XYZToCIELCh() returned false.");
		}

		/// <summary>
		/// CONVERTS THE SPECIFIED XYZ TRISTIMULUS VALUE TO ITS CORRESPONDING CIELUV VALUE
		/// </summary>
		/// <returns>CIELUV value.</returns>
		public static ColorEnumerations.ColorStructs.CIELUVCOORD XYZToCIELuv(ref ColorEnumerations.ColorStructs.XYZCOORD XYZ, ColorEnumerations.EIllumObs eIllumObs)
		{
			ColorEnumerations.ColorStructs.CIELUVCOORD Luv = new ColorEnumerations.ColorStructs.CIELUVCOORD(0, 0, 0);
			if (XYZToCIELUV(ref XYZ, eIllumObs, ref Luv))
				return Luv;

			throw new ColorLibCalculationException("XYZToCIELuv() returned false.");
		}


		/// <summary>
		/// Takes no illuminant-observer, because the import takes none.
		/// </summary>
		public static ColorEnumerations.ColorStructs.CIELCHCOORD CIELabToCIELCh(ref ColorEnumerations.ColorStructs.CIELABCOORD Lab)
		{
			ColorEnumerations.ColorStructs.CIELCHCOORD LCh = new ColorEnumerations.ColorStructs.CIELCHCOORD(0, 0, 0);
			if (CIELabToCIELCH(ref Lab, ref LCh))
				return LCh;

			throw new ColorLibCalculationException("CIELabToCIELCH() returned false.");
		}


		/// <summary>
		/// The illuminant-observer is passed along with the Lab values to the native conversion.
		/// </summary>
		public static ColorEnumerations.ColorStructs.XYZCOORD LabToXYZ(ref ColorEnumerations.ColorStructs.CIELABCOORD lab, ColorEnumerations.EIllumObs eIllumObs)
		{
			ColorEnumerations.ColorStructs.XYZCOORD XYZ = new ColorEnumerations.ColorStructs.XYZCOORD(0, 0, 0);
			if (LabToXYZ(ref lab, eIllumObs, ref XYZ))
				return XYZ;

			throw new ColorLibCalculationException("LabToXYZ() returned false.");
		}
	



		/// <summary>
		/// Retrieves the Hclab value for the given trial CIELab values against the specified standard CIELab values
		/// </summary>
		/// <param name="labStd">Standard CIELab</param>
		/// <param name="labSample">Trial CIELab values</param>
		/// <returns>Hclab in CIELab</returns>
		public static double LabToDH(ref ColorEnumerations.ColorStructs.CIELABCOORD labStd, ref ColorEnumerations.ColorStructs.CIELABCOORD labSample)
		{
			// Standard comes first here, the reverse of the delta-E wrappers below, which take the
			// trial first.
			double dHclab = 0;
			if (LabToDH(ref labStd, ref labSample, ref dHclab))
				return dHclab;

			throw new ColorLibCalculationException("LabToDH() returned false.");
		}

		/// <summary>
		/// Retrieves the Delta Lab value between two CIELab values
		/// </summary>
		/// <param name="labTrial">Trial CIELab values</param>
		/// <param name="labStandard">Standard CIELab values</param>
		/// <returns>Delta Lab</returns>
		public static double LabToDELab(ref ColorEnumerations.ColorStructs.CIELABCOORD labTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD labStandard)
		{
			// Plain Lab difference with no weights; CalculateDE falls back to this for any type it
			// does not match.
			double dDelLab = 0;
			if (LabToDElab(ref labTrial, ref labStandard, ref dDelLab))
				return dDelLab;

			throw new ColorLibCalculationException("LabToDELab() returned false.");
		}

		/// <summary>
		/// Retrieves the Cmc Lab value between two CIELab values
		/// </summary>
		/// <param name="labTrial">Trial CIELab values</param>
		/// <param name="labStandard">Standard Lab values</param>
		/// <param name="l">Lightness weight</param>
		/// <param name="c">Chroma weight</param>
		/// <returns>Delta Ecmc</returns>
		public static double LabToDEcmc(ref ColorEnumerations.ColorStructs.CIELABCOORD labTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD labStandard, double l, double c)
		{
			// Failure throws with the native function's name; success returns the value written
			// through the ref double.
			double dDEcmc = 0;
			if (LabToDEcmc(ref labTrial, ref labStandard, l, c, ref dDEcmc))
				return dDEcmc;

			throw new ColorLibCalculationException("LabToDEcmc() returned false.");
		}

		/// <summary>
		/// Retrieves the CIE 1994 standard metric for the CIE difference for the given LabCoords
		/// </summary>
		/// <param name="labTrial">Trial CIELab values</param>
		/// <param name="labStandard">Standard CIELab values</param>
		/// <param name="l">Lightness weight on 1:1</param>
		/// <param name="c">Chroma weight on 1:1</param>
		/// <returns>DE94</returns>
		public static double LabToDE94(ref ColorEnumerations.ColorStructs.CIELABCOORD labTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD labStandard, double l, double c)
		{
			// l and c are passed to the native DE94 unchanged; unlike LabToDE2000, no lower limit
			// is applied to them here.
			double dDE94 = 0;
			if (LabToDE94(ref labTrial, ref labStandard, l, c, ref dDE94))
				return dDE94;

			throw new ColorLibCalculationException("LabToDE94() returned false.");
		}

		/// <summary>
		/// Computes CIEDE2000 wholly in managed code from the two Lab values, with kL, kC and kH as
		/// weights, and never calls the native engine. Identical inputs make every difference term
		/// zero, so the result is 0.
		/// </summary>
		public static double LabToDE2000(ref ColorEnumerations.ColorStructs.CIELABCOORD labTrial, ref ColorEnumerations.ColorStructs.CIELABCOORD labStandard, double kL, double kC, double kH)
		{
			// guarantee that kL and kC are not 0, 
			// because that destroys Delta E's accuracy.

			if(kL < 0.1)
			{
				// Any weight below 0.1, including 0 and negatives, is replaced by 1: kL = 0.05
				// becomes 1, while kL = 0.1 stays 0.1. This keeps the later divisions by kL*dSL,
				// kC*dSC and kH*dSH away from zero.
				kL = 1;
			}
			if(kC < 0.1)
			{
				kC = 1;
			}
			if(kH < 0.1)
			{
				kH = 1;
			}

			// first thing we need to do is find out 
			// the L, a and b values. 
			// These should be stuffed into the labStandard
			// and labTrial variables from the 
			// XYZtoCIELAB function the same way Delta E's
			// CIELAB values are found.

			double	dAStd	= labStandard.a;
			double	dBStd	= labStandard.b;

			double	dATrial = labTrial.a;
			double	dBTrial = labTrial.b;
			// Plain chroma of each color from a and b, taken before the a-axis is rescaled.
			double	dCabStd = Math.Sqrt(dAStd*dAStd+dBStd*dBStd);
			double	dCabTrial = Math.Sqrt(dATrial*dATrial+dBTrial*dBTrial);

			// now find a'. This will be used to find C' and h'.
			double	dCabAvg = (dCabStd+dCabTrial)/2;
			// G depends on the mean chroma through C^7 / (C^7 + 25^7). A mean chroma of 0 gives G
			// = 0.5, so a is scaled by 1.5; a mean of 25 makes the ratio one half and G about
			// 0.146; at high chroma G tends to 0.
			double	dG = 0.5 * ( 1 - Math.Sqrt(Math.Pow(dCabAvg,7.0)/
				(Math.Pow(dCabAvg,7.0)+Math.Pow(25,7.0))));

			// with ' is the symbolic representation 
			// for the standard variable with a prime after it.
			double	dLStd	= labStandard.L;
			// Only a is rescaled by 1 + G; b and L stay as given, and the primed chroma is taken
			// from the rescaled a.
			double	dAStdP	= (1+dG) * labStandard.a;
			double	dBStdP	= labStandard.b;
			double	dCabStdP = Math.Sqrt(Math.Pow(dAStdP,2) + Math.Pow(dBStdP,2));

			// An |a'| below 0.001 is replaced by +0.001, so the Atan below never divides by zero
			// and an a' of exactly zero counts as slightly positive: a=0, b=5 gives about 89.99
			// degrees, and a=0, b=-5 about 270.
			if(Math.Abs(dAStdP)<0.001)
			{
				dAStdP = 0.001;
			}

			// Math.Atan only returns -90 to 90 degrees, so the quadrant is restored by the two
			// branches below.
			double	dHabStdP = Math.Atan(dBStdP / dAStdP)/Math.PI*180.0;

			// Where h'=tan-1(b/a'), and as always, 
			// if a=0 and b=0, then let h=0. If a'=0 
			// and b≠0, let h = 90 ° if b is positive,
			// 270 ° if b is negative.
			if (dAStdP <=0)
			{
				// For a' at or below zero, 180 is added: a'=-1, b=1 gives Atan -45, so the hue is
				// 135; a'=-1, b=-1 gives 45 + 180 = 225.
				dHabStdP += 180.0;
			}
			else if (dBStdP <=0 )
			{
                // For positive a' with b at or below zero, 360 is added: a'=1, b=-1 gives -45 +
                // 360 = 315. With the branch above, every hue ends up between 0 and 360.
                dHabStdP += 360.0;
			}

			// The trial color goes through the same steps, with the same G taken from the mean of
			// both original chromas.
			double	dLTrial = labTrial.L;
			double	dATrialP = (1 + dG) * labTrial.a;
			double	dBTrialP = labTrial.b;
			double	dCabTrialP = Math.Sqrt(Math.Pow(dATrialP, 2) + Math.Pow(dBTrialP,2));

			// Same 0.001 floor as for the standard, and for the same reason.
			if(Math.Abs(dATrialP) < 0.001)
			{
				dATrialP = 0.001;
			}

			double	dHabTrialP = Math.Atan(dBTrialP / dATrialP)/Math.PI*180.0;

			// Same quadrant correction as for the standard hue.
			if (dATrialP <=0)
			{
				dHabTrialP += 180.0;
			}
			else if (dBTrialP <=0 )
			{
				dHabTrialP += 360.0;
			}

			// now, define the following variables:
			double	dDeltaLP = dLTrial-dLStd;
			double	dDeltaCabP = dCabTrialP-dCabStdP;
			// Raw hue difference, trial minus standard, before wrapping.
			double	dDeltahabP = dHabTrialP-dHabStdP;

			// Wrapping brings the difference into -180 to 180: standard 350 and trial 10 give
			// -340, which becomes 20; standard 10 and trial 350 give 340, which becomes -20.
			if(dDeltahabP > 180)
			{
				dDeltahabP -= 360;
			}
			if(dDeltahabP < -180)
			{
				dDeltahabP += 360;
			}

			// Converted to radians for Math.Sin.
			dDeltahabP *= Math.PI/180.0;
			// Turns the hue angle into a distance: 2 * sqrt(C'1 * C'2) * sin(dh/2). With both
			// chromas 20 and dh of 20 degrees this is 40 * sin(10 degrees), about 6.95; if either
			// chroma is zero it is zero whatever the angle.
			double	dDeltaHabP = 2 * Math.Sqrt(dCabTrialP*dCabStdP) * Math.Sin(dDeltahabP / 2);

			// Where DH'ab=2 * Math.Sqrt*(C'1*C'2)*sin((h'2-h'1)/2)
			// when 360 ° ≥ h'2-h'1 ≥ 0 °
			// = 2 * Math.Sqrt*(C'1*C'2)*sin(((h'2-h'1)/2) + 360) 
			// when h'2-h'1 < 0° 
			// = 2 * Math.Sqrt*(C'1*C'2)*sin(((h'2-h'1)/2) - 360) 
			// when h'2-h'1 > 360 °

			// next,define the following variables (remembering that Cstd is C'1):
			double	dLBarP = (dLStd + dLTrial) / 2;
			// Mean of the primed chromas; it drives dSC, dSH and the rotation term.
			double	dCBarP = (dCabStdP + dCabTrialP) / 2;
			// Mean hue is the average of the two hue angles, taken the short way round the circle:
			// hues of 350 and 10 give 0, not 180.
			double	dHBarP = (dHabStdP + dHabTrialP) / 2;
			if (Math.Abs(dHabStdP - dHabTrialP) > 180)
			{
				dHBarP += (dHBarP < 180) ? 180 : -180;
			}

			// The polynomial T below is a special correction to account for the unusual behavior 
			// of human vision in the vicinity of the blue region in CIELAB 
			// color space:

			double	dT = 1 
				- 0.17 * Math.Cos((dHBarP - 30)*(Math.PI/180.0)) 
				+ 0.24 * Math.Cos(2 * dHBarP*(Math.PI/180.0))
				+ 0.32 * Math.Cos((3 * dHBarP + 6)*(Math.PI/180.0)) 
				- 0.20 * Math.Cos((4 * dHBarP - 63)*(Math.PI/180.0));



			// Lightness weight is 1 at a mean L of 50 and rises away from it: at a mean L of 70
			// the squared offset is 400, giving 1 + 0.015 * 400 / sqrt(420), about 1.29.
			double	dSL = 1 + 0.015 * Math.Pow( (dLBarP-50.0),2 ) 
							/ Math.Sqrt( 20 + Math.Pow( (dLBarP-50.0),2 ) );
			// Chroma weight grows linearly: a mean chroma of 20 gives 1 + 0.9 = 1.9.
			double	dSC = 1 + 0.045 * dCBarP;
			// Hue weight scales with the mean chroma and the hue-dependent term T, so at zero
			// chroma it is 1 whatever T is.
			double	dSH = 1 + 0.015 * dCBarP * dT;

			// We may be ready for the final formula:
			double dRoffT = 2 * Math.Sqrt( Math.Pow(dCBarP,7.0) / (Math.Pow(dCBarP,7.0) + Math.Pow(25.0,7.0)) );
			// The rotation angle peaks at 30 degrees when the mean hue is 275 and falls off as a
			// Gaussian of width 25; at a mean hue of 300 it is 30 * e^-1, about 11 degrees.
			double  dPsiT = 30 * Math.Exp(-Math.Pow( ((dHBarP-275)/25.0),2.0));
			// Converted to radians before the Math.Sin call below.
			dPsiT *= Math.PI/180.0;

			// This term couples the chroma and hue differences in the final sum; with dRoffT near
			// 2 at high chroma and an angle of 30 degrees it reaches -2 * sin(60 degrees), about
			// -1.73.
			double	dRT = -Math.Sin(2*dPsiT)*dRoffT;

			// in this statement, the quantities in the square root sign are the SL,
			// SC, and SH from above.

			return Math.Sqrt(	Math.Pow(dDeltaLP/(kL*dSL),2)
								+	Math.Pow(dDeltaCabP/(kC*dSC),2)
								+	Math.Pow(dDeltaHabP/(kH*dSH),2)
								+	dRT*(dDeltaCabP/(kC*dSC))*(dDeltaHabP/(kH*dSH))   );
		}
		/// <summary>
		/// DE94 from LCh inputs, trial first, through the native CIELChToDE94 entry point; kl and
		/// kc are passed through unchanged.
		/// </summary>
		public static double LChToDE94(ref ColorEnumerations.ColorStructs.CIELCHCOORD lChTrial, ref ColorEnumerations.ColorStructs.CIELCHCOORD lChStandard, double kl, double kc)
		{
			double dDE94 = 0;
			if (CIELChToDE94(ref lChTrial, ref lChStandard, kl, kc, ref dDE94))
				return dDE94;

			throw new ColorLibCalculationException("LChToDE94() returned false.");
		}

		
		/// <summary>
		/// Calculate Whiteness Index E313-98
		/// </summary>
		public static double CIEYxyToWhiteE313_98(ref ColorEnumerations.ColorStructs.YXYCOORD Yxy, ColorEnumerations.EIllumObs eIllumObs)
		{
			// Yxy goes by ref and cannot be null; only a false native result raises the exception.
			double dWhiteE313_98 = 0;
			if (CIEYxyToWhiteE313_98(ref Yxy, eIllumObs, ref dWhiteE313_98))
				return dWhiteE313_98;

			throw new ColorLibCalculationException("CIEYxyToWhiteE313_98() returned false.");
		}


		/// <summary>
		/// Combine 2 non-absorptive inks to form the resulting refectance curve.
		/// </summary>
		/// <param name="dInk1Refls">Reflectances of zub-ink 1 in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="dInk2Refls">Reflectances of zub-ink 2 in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <returns>Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</returns>
		public static double[] CombineInkColors(double[] dInk1Refls, double[] dInk2Refls)
		{
			// Both inputs are required; the combined spectrum is written into a new 31-value array
			// by the native call.
			if (dInk1Refls == null || dInk2Refls == null) throw new System.NullReferenceException();

			double[] combinedInkRefls = new double[31];
			if (CombineInkColors(dInk1Refls, dInk2Refls, combinedInkRefls))
				return combinedInkRefls;
			throw new ColorLibCalculationException("CombineInkColors() returned false.");
		}

		/// <summary>
		/// Combine 3 non-absorptive inks to form the resulting refectance curve.
		/// </summary>
		/// <param name="dInk1Refls">Reflectances of zub-ink 1 in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="dInk2Refls">Reflectances of zub-ink 2 in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <param name="dInk3Refls">Reflectances of zub-ink 3 in a UV filtered view as a double array containing 31 values, one for each wavelength 360nm to 750nm.</param>
		/// <returns>Reflectances as a double array of 31 values, one for each wavelength 360nm to 750nm.</returns>
		public static double[] Combine3InkColors(double[] dInk1Refls, double[] dInk2Refls, double[] dInk3Refls)
		{
			// Same as CombineInkColors with a third spectrum; all three must be non-null.
			if (dInk1Refls == null || dInk2Refls == null || dInk3Refls == null) throw new System.NullReferenceException();

			double[] combinedInkRefls = new double[31];
			if (Combine3InkColors(dInk1Refls, dInk2Refls, dInk3Refls, combinedInkRefls))
				return combinedInkRefls;
			throw new ColorLibCalculationException("Combine3InkColors() returned false.");
		}

		/// <summary>
		/// Convert CIE LCH's hue (an angle in the range 0 to 360) 
		/// to the ACW hue (an angle in the range 0 to 360).
		/// </summary>
		/// <param name="dCieHue">(0 to 360) This argument is unchanged by this method.</param>
		/// <returns>(0 to 360) An angle representing the hue corresponds to the given CIE LCH hue.</returns>
		/// <remarks>
		/// Convert CIE LCH (Lightness, Chroma, Hue) coordinates into ACW LCH coordinates.
		/// </remarks>
		public static double ConvertCieHueToAcwHue(double dCieHue)
		{
			// The range is closed at both ends. NaN passes this test, because every comparison
			// with NaN is false, and is rejected by the final else below.
			if (dCieHue < 0 || dCieHue > 360)
				throw new ArgumentOutOfRangeException();

			// 360 is folded to 0 so that it lands in the 0 to 25 wedge, which ends below 25.
			if (dCieHue == 360)
				dCieHue = 0;

			// first match the coefficients to the wedge into which the CIE hue falls 
			double[] dCoeffs;
			// The circle is cut into twelve uneven wedges starting at 25 degrees, each with its
			// own ninth-degree polynomial in the offset from the wedge start.
			if (dCieHue >= 25 && dCieHue < 40)
			{
				// Coefficients run from the ninth-power term down to the constant, and the
				// constant is the ACW hue at the start of the wedge, so CIE 25 maps to exactly 0.
				dCoeffs = new double[]{2.0549E-20,-1.504E-18,4.666E-17,-7.9888E-16,8.2323E-15,-5.2253E-14,-0.00015846,0.033583,1.5319,0};
				// The hue becomes an offset into the wedge, here 0 up to 15, before the polynomial
				// is applied.
				dCieHue -= 25;
			}
			else if (dCieHue >= 40 && dCieHue < 50)
			{
				// At offset 0 only the constant remains: CIE 40 maps to ACW 30.
				dCoeffs = new double[]{9.296E-18,-4.6992E-16,1.019E-14,-1.2386E-13,9.251E-13,-4.3729E-12,-0.014906,0.20582,2.4324,30};
				dCieHue -= 40;
			}
			else if (dCieHue >= 50 && dCieHue < 70)
			{
				// CIE 50 maps to ACW 60.
				dCoeffs = new double[]{1.2291E-20,-1.076E-18,3.9452E-17,-7.8612E-16,9.2375E-15,-6.4904E-14,0.0014423,-0.057692,2.0769,60};
				dCieHue -= 50;
			}
			else if (dCieHue >= 70 && dCieHue < 90)
			{
				// CIE 70 maps to ACW 90.
				dCoeffs = new double[]{-3.8255E-21,3.3454E-19,-1.2055E-17,2.3078E-16,-2.5227E-15,1.5745E-14,-0.00070946,0.014189,1.5,90};
				dCieHue -= 70;
			}
			else if (dCieHue >= 90 && dCieHue < 120)
			{
				// CIE 90 maps to ACW 120; this wedge is 30 degrees wide.
				dCoeffs = new double[]{1.6339E-22,-2.0826E-20,1.0898E-18,-2.9941E-17,4.5454E-16,-3.5791E-15,0.00024024,-0.014414,1.2162,120};
				dCieHue -= 90;
			}
			else if (dCieHue >= 120 && dCieHue < 150)
			{
				// CIE 120 maps to ACW 150.
				dCoeffs = new double[]{1.5423E-22,-1.9611E-20,1.0151E-18,-2.7184E-17,3.9026E-16,-2.6609E-15,-0.00015221,0.0045662,1,150};
				dCieHue -= 120;
			}
			else if (dCieHue >= 150 && dCieHue < 190)
			{
				// CIE 150 maps to ACW 180; this wedge is 40 degrees wide.
				dCoeffs = new double[]{3.3598E-23,-6.179E-21,4.7761E-19,-2.0175E-17,5.0726E-16,-7.7562E-15,-7.1746E-08,-0.0028225,0.86301,180};
				dCieHue -= 150;
			}
			else if (dCieHue >= 190 && dCieHue < 245)
			{
				// The widest wedge, 55 degrees: CIE 190 maps to ACW 210.
				dCoeffs = new double[]{-2.1901E-24,5.4842E-22,-5.7408E-20,3.2598E-18,-1.0894E-16,2.1721E-15,6.0441E-05,-0.0049864,0.63687,210};
				dCieHue -= 190;
			}
			else if (dCieHue >= 245 && dCieHue < 285)
			{
				// CIE 245 maps to ACW 240.
				dCoeffs = new double[]{3.0205E-23,-5.8295E-21,4.7504E-19,-2.127E-17,5.7061E-16,-9.384E-15,-3.8713E-05,0.0043768,0.63687,240};
				dCieHue -= 245;
			}
			else if (dCieHue >= 285 && dCieHue < 320)
			{
				// CIE 285 maps to ACW 270.
				dCoeffs = new double[]{1.2958E-22,-2.2431E-20,1.6304E-18,-6.4669E-17,1.5229E-15,-2.169E-14,-9.1357E-05,0.0047962,0.80119,270};
				dCieHue -= 285;
			}
			else if (dCieHue >= 320 && dCieHue < 360)
			{
				// CIE 320 maps to ACW 300.
				dCoeffs = new double[]{4.4247E-23,-8.2439E-21,6.4281E-19,-2.7248E-17,6.8368E-16,-1.0393E-14,0.00015059,-0.0073033,0.80119,300};
				dCieHue -= 320;
			}
			else if (dCieHue >= 0 && dCieHue < 25)
			{
				// The wedge that starts at zero: CIE 0 maps to ACW 330, and subtracting 0 keeps
				// the same offset form as the other wedges.
				dCoeffs = new double[]{2.9927E-21,-3.5433E-19,1.765E-17,-4.8103E-16,7.8091E-15,-7.6996E-14,0.00011468,0.0075427,0.93976,330};
				dCieHue -= 0;
			}
			else
			{
				// Reached only by NaN, since the range check and the fold of 360 leave every other
				// value inside a wedge.
				throw new ArgumentOutOfRangeException();
			}

			// now calculate the resulting ACW LCH hue angle
            return dCoeffs[0] * Math.Pow(dCieHue, 9.0) + dCoeffs[1] * Math.Pow(dCieHue, 8.0) +
                   dCoeffs[2] * Math.Pow(dCieHue, 7.0) + dCoeffs[3] * Math.Pow(dCieHue, 6.0) +
                   dCoeffs[4] * Math.Pow(dCieHue, 5.0) + dCoeffs[5] * Math.Pow(dCieHue, 4.0) +
                   dCoeffs[6] * Math.Pow(dCieHue, 3.0) + dCoeffs[7] * Math.Pow(dCieHue, 2.0) +
                   dCoeffs[8] * Math.Pow(dCieHue, 1.0) + dCoeffs[9];
        }



		/// <summary>
		/// Convert the ACW hue (an angle in the range 0 to 360) 
		/// to CIE LCH's hue (an angle in the range 0 to 360).
		/// </summary>
		/// <returns>Converts the ACW LCH hue angle into the corresponding CIE LCH hue angle.</returns>
		/// <remarks>
		/// Convert ACW LCH coordinates into CIE LCH (Lightness, Chroma, Hue) coordinates.
		/// </remarks>
		public static double ConvertAcwHueToCieHue(double dAcwHue)
		{
			// Same closed range as the CIE-to-ACW direction; NaN passes here and is rejected by
			// the final else.
			if (dAcwHue < 0 || dAcwHue > 360)
				throw new ArgumentOutOfRangeException();

			// 360 folds to 0, which then maps back through the first wedge.
			if (dAcwHue == 360)
				dAcwHue = 0;

			// first match the coefficients to the wedge into which the ACW hue falls 
			double[] dCoeffs;
			// Twelve equal 30-degree wedges on the ACW side. Each constant term is the CIE hue at
			// the wedge start, matching the breakpoints of ConvertCieHueToAcwHue: ACW 0 maps to
			// CIE 25, just as CIE 25 maps to ACW 0.
			if (dAcwHue >= 0 && dAcwHue < 30)
			{
				dCoeffs = new double[]{3.2198E-23,-4.2572E-21,2.3165E-19,-6.6509E-18,1.0682E-16,-9.239E-16,2.7778E-05,-0.005,0.625,25};
				dAcwHue -= 0;
			}
			else if (dAcwHue >= 30 && dAcwHue < 60)
			{
				// ACW 30 maps back to CIE 40.
				dCoeffs = new double[]{3.8572E-23,-4.9613E-21,2.6304E-19,-7.3575E-18,1.141E-16,-9.0556E-16,0.00019753,-0.0081481,0.4,40};
				dAcwHue -= 30;
			}
			else if (dAcwHue >= 60 && dAcwHue < 90)
			{
				// ACW 60 maps back to CIE 50.
				dCoeffs = new double[]{5.3632E-23,-6.7687E-21,3.4908E-19,-9.3424E-18,1.3387E-16,-8.8596E-16,-0.00024691,0.014815,0.44444,50};
				dAcwHue -= 60;
			}
			else if (dAcwHue >= 90 && dAcwHue < 120)
			{
				// ACW 90 maps back to CIE 70.
				dCoeffs = new double[]{8.2427E-23,-1.1141E-20,6.2529E-19,-1.8798E-17,3.2544E-16,-3.244E-15,0.00014815,-0.0044444,0.66667,70};
				dAcwHue -= 90;
			}
			else if (dAcwHue >= 120 && dAcwHue < 150)
			{
				// ACW 120 maps back to CIE 90.
				dCoeffs = new double[]{7.6313E-23,-1.0203E-20,5.689E-19,-1.7087E-17,2.974E-16,-2.9897E-15,-0.00022222,0.013333,0.8,90};
				dAcwHue -= 120;
			}
			else if (dAcwHue >= 150 && dAcwHue < 180)
			{
				// ACW 150 maps back to CIE 120.
				dCoeffs = new double[]{1.8777E-22,-2.4391E-20,1.3048E-18,-3.6877E-17,5.8457E-16,-5.012E-15,0.00015873,-0.0047619,1,120};
				dAcwHue -= 150;
			}
			else if (dAcwHue >= 180 && dAcwHue < 210)
			{
				// ACW 180 maps back to CIE 150.
				dCoeffs = new double[]{2.0963E-22,-2.6545E-20,1.3854E-18,-3.8284E-17,5.9596E-16,-5.0697E-15,2.2278E-05,0.0056809,1.1429,150};
				dAcwHue -= 180;
			}
			else if (dAcwHue >= 210 && dAcwHue < 240)
			{
				// ACW 210 maps back to CIE 190.
				dCoeffs = new double[]{2.6976E-22,-3.5762E-20,1.9671E-18,-5.7875E-17,9.7663E-16,-9.3527E-15,-0.00064327,0.028947,1.5439,190};
				dAcwHue -= 210;
			}
			else if (dAcwHue >= 240 && dAcwHue < 270)
			{
				// ACW 240 maps back to CIE 245.
				dCoeffs = new double[]{1.8158E-22,-2.224E-20,1.0942E-18,-2.714E-17,3.379E-16,-1.4432E-15,0.00013515,-0.011072,1.5439,245};
				dAcwHue -= 240;
			}
			else if (dAcwHue >= 270 && dAcwHue < 300)
			{
				// ACW 270 maps back to CIE 285.
				dCoeffs = new double[]{1.4979E-22,-1.7801E-20,8.284E-19,-1.8169E-17,1.4999E-16,1.0586E-15,0.00017284,-0.0077778,1.2444,285};
				dAcwHue -= 270;
			}
			else if (dAcwHue >= 300 && dAcwHue < 330)
			{
				// ACW 300 maps back to CIE 320.
				dCoeffs = new double[]{3.3159E-22,-4.0571E-20,1.9941E-18,-4.9415E-17,6.1441E-16,-2.6106E-15,-0.00044065,0.016182,1.2444,320};
				dAcwHue -= 300;
			}
			else if (dAcwHue >= 330 && dAcwHue < 360)
			{
				// ACW 330 maps back to CIE 0, closing the circle.
				dCoeffs = new double[]{2.0617E-23,-2.9294E-21,1.7549E-19,-5.7575E-18,1.1235E-16,-1.3238E-15,3.9113E-05,-0.0083333,1.0481,0};
				dAcwHue -= 330;
			}
			else
			{
				// Reached only by NaN; every value from 0 up to but not including 360 falls in one
				// of the wedges above.
				throw new ArgumentOutOfRangeException();
			}

			// now calculate the resulting CIE LCH hue angle
            return dCoeffs[0] * Math.Pow(dAcwHue, 9.0) + dCoeffs[1] * Math.Pow(dAcwHue, 8.0) +
                   dCoeffs[2] * Math.Pow(dAcwHue, 7.0) + dCoeffs[3] * Math.Pow(dAcwHue, 6.0) +
                   dCoeffs[4] * Math.Pow(dAcwHue, 5.0) + dCoeffs[5] * Math.Pow(dAcwHue, 4.0) +
                   dCoeffs[6] * Math.Pow(dAcwHue, 3.0) + dCoeffs[7] * Math.Pow(dAcwHue, 2.0) +
                   dCoeffs[8] * Math.Pow(dAcwHue, 1.0) + dCoeffs[9];
        }

		/// <summary>
		/// Builds a one-based key from a prefix and an enum index and reads that string from the
		/// resources named after this class.
		/// </summary>
		private static string GetResource(string strKeyBase, int iIndex)
		{
			// Index 0 gives suffix 1 and index 4 gives suffix 5.
			string strKey = strKeyBase + (iIndex+1).ToString();

			// A new ResourceManager is created on every call, using ColorLib's full type name as
			// the resource base name.
			ResourceManager manager = new ResourceManager(typeof(ColorLib));
			// GetObject uses the current UI culture and returns null for a key it does not find,
			// so an unknown enum value gives a null name rather than an exception.
			return (string)manager.GetObject(strKey);
		}
		
		/// <summary>
		/// Names indexed directly by EIllumObs value, so their order must follow the enum: 18
		/// entries, with each illuminant appearing twice, /2 first and /10 second. The field is
		/// protected and not readonly, so a subclass can replace it or its entries.
		/// </summary>
		protected static string[] m_eIllumObsNames = new string[] 
													   {"A/2ɠ",
													    "A/10ɠ",
													    "C/2ɠ",
													    "C/10ɠ",
													    "D50/2ɠ",
													    "D50/10ɠ",
													    "D65/2ɠ",
													    "D65/10ɠ",
													    "F2/2ɠ",
													    "F2/10ɠ",
													    "F7/2ɠ",
													    "F7/10ɠ",
													    "F11/2ɠ",
													    "F11/10ɠ",
													    "F12/2ɠ",
													    "F12/10ɠ",
													    "D75/2ɠ",
													    "D75/10ɠ"}; 

	}
}
