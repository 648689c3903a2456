/*
 * Enumerations and coordinate structs shared by ColorLib and the native engine. The structs are
 * laid out sequentially so that they cross to the engine as its C structs.
 */
using System;
using System.Runtime.InteropServices;

namespace AlraLio.ColorEnumerations
{
	/// <summary>
	/// Illuminant-observer pairs, in the order of ColorLib's name table: each illuminant with the
	/// 2 degree observer first and the 10 degree observer second.
	/// </summary>
	public enum EIllumObs
	{
		A_2,
		A_10,
		C_2,
		C_10,
		D50_2,
		D50_10,
		D65_2,
		D65_10,
		F2_2,
		F2_10,
		F7_2,
		F7_10,
		F11_2,
		F11_10,
		F12_2,
		F12_10,
		D75_2,
		D75_10,
		NUM_OF_ILLUMOBSVS
	}

	/// <summary>
	/// The colour difference formulas that CalculateDE chooses from; DE_CIELAB is the plain CIE
	/// 1976 difference.
	/// </summary>
	public enum EDEType
	{
		DE_CIELAB,
		DE_CMC,
		DE94,
		DE2000
	}

	/// <summary>
	/// Densitometer status: T, E, I and A.
	/// </summary>
	public enum EDensityStatus
	{
		STATUS_T,
		STATUS_E,
		STATUS_I,
		STATUS_A
	}

	/// <summary>
	/// Density response (filter): visual, cyan, magenta and yellow.
	/// </summary>
	public enum EDensityResponse
	{
		VISUAL,
		CYAN,
		MAGENTA,
		YELLOW
	}

	/// <summary>
	/// Groups the coordinate structs that ColorLib takes and returns.
	/// </summary>
	public class ColorStructs
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct XYZCOORD
		{
			public double X;
			public double Y;
			public double Z;

			public XYZCOORD(double dX, double dY, double dZ)
			{
				X = dX;
				Y = dY;
				Z = dZ;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CIELABCOORD
		{
			public double L;
			public double a;
			public double b;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CIELCHCOORD
		{
			public double L;
			public double C;
			public double h;

			public CIELCHCOORD(double dL, double dC, double dh)
			{
				L = dL;
				C = dC;
				h = dh;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CIELUVCOORD
		{
			public double L;
			public double u;
			public double v;

			public CIELUVCOORD(double dL, double du, double dv)
			{
				L = dL;
				u = du;
				v = dv;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct YXYCOORD
		{
			public double Y;
			public double x;
			public double y;
		}

		/// <summary>
		/// One density for each EDensityResponse, in the enum's order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DENSITYSTRUCT
		{
			public double Visual;
			public double Cyan;
			public double Magenta;
			public double Yellow;
		}

		/// <summary>
		/// A local maximum of the spectral density: where it lies (0 to 30) and how high it is.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MAXDENINFO
		{
			public int iWavelengthIndex;
			public double dDensity;
		}
	}
}
