/*
 * Stand-in for the native ColorLibIII colour engine, which can't be had. It exports the entry
 * points that ColorLib.cs calls, with the parameters of its DllImports, and computes each result
 * from the inputs with textbook formulas on analytic data (Planck illuminants, Gaussian fits of
 * the CIE observers, Gaussian density filters). Bad input returns 0 (false).
 * Build: gcc -shared -fPIC -O2 -o libColorLibIII.so ColorLibIII.c -lm
 */
#include <math.h>
#include <stddef.h>

#define NUM_WL 31
#define NUM_IO 18
#define FIRST_WL 360.0
#define STEP_WL 13.0

typedef struct { double X, Y, Z; } XYZCOORD;
typedef struct { double L, a, b; } CIELABCOORD;
typedef struct { double L, C, h; } CIELCHCOORD;
typedef struct { double L, u, v; } CIELUVCOORD;
typedef struct { double Y, x, y; } YXYCOORD;
typedef struct { double Visual, Cyan, Magenta, Yellow; } DENSITYSTRUCT;
typedef struct { int iWavelengthIndex; double dDensity; } MAXDENINFO;

enum { VISUAL, CYAN, MAGENTA, YELLOW, NUM_RESPONSES };
enum { NUM_STATUS = 4, D50_2 = 4 };

static const double g_dCct[9] = { 2856, 6774, 5003, 6504, 4230, 6500, 4000, 3000, 7504 };
/* red, green, blue peaks and sigma of Status T, E, I and A */
static const double g_dFilters[NUM_STATUS][4] = {
	{ 610, 540, 440, 25 }, { 610, 540, 430, 25 }, { 625, 535, 455, 8 }, { 610, 530, 440, 15 } };

static double g_dMinTolerance = 0.0001, g_dChromaticCTolerance = 5, g_dBandFactor[3] = { 1, 1, 1 };
static double g_dLHi = 90, g_dLLo = 10, g_dCHi = 10, g_dCLo = 3;
static double g_dHiFi[4][NUM_WL], g_dHexachrome[3][NUM_WL];

static double Wavelen(int i) { return FIRST_WL + STEP_WL * i; }

static double Gauss(double l, double m, double s1, double s2)
{
	double s = l < m ? s1 : s2;
	return exp(-0.5 * ((l - m) / s) * ((l - m) / s));
}

/* The colour matching functions of the observer (0: 2 degree, 1: 10 degree) at l nm. */
static void Observer(int iObs, double l, double *x, double *y, double *z)
{
	if (iObs == 0)
	{
		*x = 1.056 * Gauss(l, 599.8, 37.9, 31.0) + 0.362 * Gauss(l, 442.0, 16.0, 26.7) - 0.065 * Gauss(l, 501.1, 20.4, 26.2);
		*y = 0.821 * Gauss(l, 568.8, 46.9, 40.5) + 0.286 * Gauss(l, 530.9, 16.3, 31.1);
		*z = 1.217 * Gauss(l, 437.0, 11.8, 36.0) + 0.681 * Gauss(l, 459.0, 26.0, 13.8);
	}
	else
	{
		double d1 = log((l + 570.1) / 1014), d2 = log((1338 - l) / 743.5), d3 = log((l - 265.8) / 180.4);
		*x = 0.398 * exp(-1250 * d1 * d1) + 1.132 * exp(-234 * d2 * d2);
		*y = 1.011 * Gauss(l, 556.1, 46.14, 46.14);
		*z = 2.060 * exp(-32 * d3 * d3);
	}
}

/* Relative spectral power of the pair's illuminant: Planck's law at its colour temperature. */
static double Illuminant(int iIllumObs, double l)
{
	double dMetres = l * 1e-9;
	return 1.0 / (pow(dMetres, 5) * (exp(1.4388e-2 / (dMetres * g_dCct[iIllumObs / 2])) - 1.0));
}

/* Spectrum to XYZ under the pair; a null spectrum gives the white of the pair. */
static int Tristimulus(const double *pdRefls, int iIllumObs, XYZCOORD *pXYZ)
{
	double dX = 0, dY = 0, dZ = 0, dNorm = 0, x, y, z;
	int i;
	if (iIllumObs < 0 || iIllumObs >= NUM_IO)
		return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		double dS = Illuminant(iIllumObs, Wavelen(i)), dR = pdRefls ? pdRefls[i] : 1.0;
		Observer(iIllumObs % 2, Wavelen(i), &x, &y, &z);
		dX += dR * dS * x;
		dY += dR * dS * y;
		dZ += dR * dS * z;
		dNorm += dS * y;
	}
	pXYZ->X = 100 * dX / dNorm;
	pXYZ->Y = 100 * dY / dNorm;
	pXYZ->Z = 100 * dZ / dNorm;
	return 1;
}

static double LabF(double t)
{
	const double d = 6.0 / 29.0;
	return t > d * d * d ? cbrt(t) : t / (3 * d * d) + 4.0 / 29.0;
}

static double LabFInverse(double f)
{
	const double d = 6.0 / 29.0;
	return f > d ? f * f * f : 3 * d * d * (f - 4.0 / 29.0);
}

static int XYZToLab(const XYZCOORD *pXYZ, int iIllumObs, CIELABCOORD *pLab)
{
	XYZCOORD w;
	double fx, fy, fz;
	if (!pXYZ || !pLab || !Tristimulus(NULL, iIllumObs, &w))
		return 0;
	fx = LabF(pXYZ->X / w.X);
	fy = LabF(pXYZ->Y / w.Y);
	fz = LabF(pXYZ->Z / w.Z);
	pLab->L = 116 * fy - 16;
	pLab->a = 500 * (fx - fy);
	pLab->b = 200 * (fy - fz);
	return 1;
}

static int LabToXYZValue(const CIELABCOORD *pLab, int iIllumObs, XYZCOORD *pXYZ)
{
	XYZCOORD w;
	double fy;
	if (!pLab || !pXYZ || !Tristimulus(NULL, iIllumObs, &w))
		return 0;
	fy = (pLab->L + 16) / 116;
	pXYZ->X = w.X * LabFInverse(fy + pLab->a / 500);
	pXYZ->Y = w.Y * LabFInverse(fy);
	pXYZ->Z = w.Z * LabFInverse(fy - pLab->b / 200);
	return 1;
}

static int LabToLCh(const CIELABCOORD *pLab, CIELCHCOORD *pLch)
{
	if (!pLab || !pLch)
		return 0;
	pLch->L = pLab->L;
	pLch->C = hypot(pLab->a, pLab->b);
	pLch->h = atan2(pLab->b, pLab->a) * 180 / M_PI;
	if (pLch->h < 0)
		pLch->h += 360;
	return 1;
}

static int ReflToLab(const double *pdRefls, int iIllumObs, CIELABCOORD *pLab)
{
	XYZCOORD xyz;
	return pdRefls && Tristimulus(pdRefls, iIllumObs, &xyz) && XYZToLab(&xyz, iIllumObs, pLab);
}

static int XYZToLuv(const XYZCOORD *pXYZ, int iIllumObs, CIELUVCOORD *pLuv)
{
	XYZCOORD w;
	double dDen, dDenW;
	if (!pXYZ || !pLuv || !Tristimulus(NULL, iIllumObs, &w))
		return 0;
	dDen = pXYZ->X + 15 * pXYZ->Y + 3 * pXYZ->Z;
	dDenW = w.X + 15 * w.Y + 3 * w.Z;
	if (dDen == 0)
		return 0;
	pLuv->L = 116 * LabF(pXYZ->Y / w.Y) - 16;
	pLuv->u = 13 * pLuv->L * (4 * pXYZ->X / dDen - 4 * w.X / dDenW);
	pLuv->v = 13 * pLuv->L * (9 * pXYZ->Y / dDen - 9 * w.Y / dDenW);
	return 1;
}

static int XYZToRGBValue(const XYZCOORD *pXYZ, unsigned int *pcr)
{
	static const double m[3][3] = {
		{ 3.2406, -1.5372, -0.4986 }, { -0.9689, 1.8758, 0.0415 }, { 0.0557, -0.2040, 1.0570 } };
	unsigned int cr = 0;
	int i;
	if (!pXYZ || !pcr)
		return 0;
	for (i = 0; i < 3; i++)
	{
		double v = (m[i][0] * pXYZ->X + m[i][1] * pXYZ->Y + m[i][2] * pXYZ->Z) / 100;
		v = v <= 0.0031308 ? 12.92 * v : 1.055 * pow(v, 1 / 2.4) - 0.055;
		v = v < 0 ? 0 : v > 1 ? 1 : v;
		cr = (cr << 8) | (unsigned int)lround(v * 255);
	}
	*pcr = cr;
	return 1;
}

static int XYZToYxy(const XYZCOORD *pXYZ, YXYCOORD *pYxy)
{
	double dSum = pXYZ->X + pXYZ->Y + pXYZ->Z;
	if (dSum == 0)
		return 0;
	pYxy->Y = pXYZ->Y;
	pYxy->x = pXYZ->X / dSum;
	pYxy->y = pXYZ->Y / dSum;
	return 1;
}

static double DELab(const CIELABCOORD *p1, const CIELABCOORD *p2)
{
	return sqrt((p1->L - p2->L) * (p1->L - p2->L) + (p1->a - p2->a) * (p1->a - p2->a) + (p1->b - p2->b) * (p1->b - p2->b));
}

/* Squared hue difference, Delta a^2 + Delta b^2 - Delta C^2, kept from going negative. */
static double DHSquared(const CIELABCOORD *pTrial, const CIELABCOORD *pStd)
{
	double dC = hypot(pTrial->a, pTrial->b) - hypot(pStd->a, pStd->b);
	double dH2 = (pTrial->a - pStd->a) * (pTrial->a - pStd->a) + (pTrial->b - pStd->b) * (pTrial->b - pStd->b) - dC * dC;
	return dH2 > 0 ? dH2 : 0;
}

static int DE94(const CIELABCOORD *pTrial, const CIELABCOORD *pStd, double dKl, double dKc, double *pdDE)
{
	double dCStd = hypot(pStd->a, pStd->b), dC = hypot(pTrial->a, pTrial->b) - dCStd;
	double dSC = 1 + 0.045 * dCStd, dSH = 1 + 0.015 * dCStd, dL = pTrial->L - pStd->L;
	if (!pdDE || dKl == 0 || dKc == 0)
		return 0;
	*pdDE = sqrt((dL / dKl) * (dL / dKl) + (dC / (dKc * dSC)) * (dC / (dKc * dSC)) + DHSquared(pTrial, pStd) / (dSH * dSH));
	return 1;
}

static int ValidStatus(int iStatus) { return iStatus >= 0 && iStatus < NUM_STATUS; }
static int ValidResponse(int iResponse) { return iResponse >= 0 && iResponse < NUM_RESPONSES; }

/* The (unnormalised) weight of a response under a status at wavelength index i. */
static double DensityWeight(int iStatus, int iResponse, int i)
{
	double x, y, z;
	if (iResponse == VISUAL)
	{
		Observer(0, Wavelen(i), &x, &y, &z);
		return y;
	}
	return Gauss(Wavelen(i), g_dFilters[iStatus][iResponse - 1], g_dFilters[iStatus][3], g_dFilters[iStatus][3]);
}

static double AbsoluteDensity(const double *pdRefls, int iStatus, int iResponse)
{
	double dSum = 0, dWeights = 0;
	int i;
	for (i = 0; i < NUM_WL; i++)
	{
		double w = DensityWeight(iStatus, iResponse, i);
		dSum += w * (pdRefls[i] > g_dMinTolerance ? pdRefls[i] : g_dMinTolerance);
		dWeights += w;
	}
	return -log10(dSum / dWeights);
}

/* Density of a spectrum, relative to the paper when one is given. */
static int Density(const double *pdRefls, const double *pdPaper, int iStatus, int iResponse, double *pdDensity)
{
	if (!pdRefls || !pdDensity || !ValidStatus(iStatus) || !ValidResponse(iResponse))
		return 0;
	*pdDensity = AbsoluteDensity(pdRefls, iStatus, iResponse) - (pdPaper ? AbsoluteDensity(pdPaper, iStatus, iResponse) : 0);
	return 1;
}

static int Densities(const double *pdRefls, const double *pdPaper, int iStatus, DENSITYSTRUCT *pDens)
{
	return pDens && Density(pdRefls, pdPaper, iStatus, VISUAL, &pDens->Visual)
		&& Density(pdRefls, pdPaper, iStatus, CYAN, &pDens->Cyan)
		&& Density(pdRefls, pdPaper, iStatus, MAGENTA, &pDens->Magenta)
		&& Density(pdRefls, pdPaper, iStatus, YELLOW, &pDens->Yellow);
}

static double SpectralDensity(const double *pdRefls, int i)
{
	return -log10(pdRefls[i] > g_dMinTolerance ? pdRefls[i] : g_dMinTolerance);
}

static int IsChromaticValue(const CIELCHCOORD *pLch)
{
	if (pLch->C <= g_dCLo)
		return 0;
	return !(pLch->C <= g_dCHi && (pLch->L >= g_dLHi || pLch->L <= g_dLLo));
}

/* Colorimetry */

int ReflToXYZ(const double *pdRefls, int iIllumObs, XYZCOORD *pXYZ)
{
	return pdRefls && pXYZ && Tristimulus(pdRefls, iIllumObs, pXYZ);
}

int ReflToCIELAB(const double *pdRefls, int iIllumObs, CIELABCOORD *pLab)
{
	return ReflToLab(pdRefls, iIllumObs, pLab);
}

int ReflToHunterLAB(const double *pdRefls, int iIllumObs, CIELABCOORD *pLab)
{
	XYZCOORD xyz, w;
	double dY;
	if (!pdRefls || !pLab || !Tristimulus(pdRefls, iIllumObs, &xyz) || !Tristimulus(NULL, iIllumObs, &w) || xyz.Y <= 0)
		return 0;
	dY = sqrt(xyz.Y / w.Y);
	pLab->L = 100 * dY;
	pLab->a = 175.0 / 198.04 * (w.X + w.Y) * (xyz.X / w.X - xyz.Y / w.Y) / dY;
	pLab->b = 70.0 / 218.11 * (w.Y + w.Z) * (xyz.Y / w.Y - xyz.Z / w.Z) / dY;
	return 1;
}

int ReflToCIELCH(const double *pdRefls, int iIllumObs, CIELCHCOORD *pLch)
{
	CIELABCOORD lab;
	return ReflToLab(pdRefls, iIllumObs, &lab) && LabToLCh(&lab, pLch);
}

int ReflToCIELUV(const double *pdRefls, int iIllumObs, CIELUVCOORD *pLuv)
{
	XYZCOORD xyz;
	return pdRefls && Tristimulus(pdRefls, iIllumObs, &xyz) && XYZToLuv(&xyz, iIllumObs, pLuv);
}

int ReflToCIEYxy(const double *pdRefls, int iIllumObs, YXYCOORD *pYxy)
{
	XYZCOORD xyz;
	return pdRefls && pYxy && Tristimulus(pdRefls, iIllumObs, &xyz) && XYZToYxy(&xyz, pYxy);
}

int ReflToRGB(const double *pdRefls, int iIllumObs, unsigned int *pcr)
{
	XYZCOORD xyz;
	return pdRefls && Tristimulus(pdRefls, iIllumObs, &xyz) && XYZToRGBValue(&xyz, pcr);
}

int XYZToCIELab(const XYZCOORD *pXYZ, int iIllumObs, CIELABCOORD *pLab)
{
	return XYZToLab(pXYZ, iIllumObs, pLab);
}

int XYZToCIELCH(const XYZCOORD *pXYZ, int iIllumObs, CIELCHCOORD *pLch)
{
	CIELABCOORD lab;
	return XYZToLab(pXYZ, iIllumObs, &lab) && LabToLCh(&lab, pLch);
}

int XYZToCIELUV(const XYZCOORD *pXYZ, int iIllumObs, CIELUVCOORD *pLuv)
{
	return XYZToLuv(pXYZ, iIllumObs, pLuv);
}

int XYZtoRGB(const XYZCOORD *pXYZ, unsigned int *pcr)
{
	return XYZToRGBValue(pXYZ, pcr);
}

int CIELabToCIELCH(const CIELABCOORD *pLab, CIELCHCOORD *pLch)
{
	return LabToLCh(pLab, pLch);
}

int LabToXYZ(const CIELABCOORD *pLab, int iIllumObs, XYZCOORD *pXYZ)
{
	return LabToXYZValue(pLab, iIllumObs, pXYZ);
}

/* Colour differences */

int LabToDElab(const CIELABCOORD *pTrial, const CIELABCOORD *pStd, double *pdDE)
{
	if (!pTrial || !pStd || !pdDE)
		return 0;
	*pdDE = DELab(pTrial, pStd);
	return 1;
}

int LabToDEcmc(const CIELABCOORD *pTrial, const CIELABCOORD *pStd, double l, double c, double *pdDE)
{
	CIELCHCOORD lch;
	double dSL, dSC, dF, dT, dSH, dL, dC;
	if (!pTrial || !pStd || !pdDE || l == 0 || c == 0)
		return 0;
	LabToLCh(pStd, &lch);
	dSL = pStd->L < 16 ? 0.511 : 0.040975 * pStd->L / (1 + 0.01765 * pStd->L);
	dSC = 0.0638 * lch.C / (1 + 0.0131 * lch.C) + 0.638;
	dF = sqrt(pow(lch.C, 4) / (pow(lch.C, 4) + 1900));
	dT = lch.h >= 164 && lch.h <= 345 ? 0.56 + fabs(0.2 * cos((lch.h + 168) * M_PI / 180))
		: 0.36 + fabs(0.4 * cos((lch.h + 35) * M_PI / 180));
	dSH = dSC * (dF * dT + 1 - dF);
	dL = (pTrial->L - pStd->L) / (l * dSL);
	dC = (hypot(pTrial->a, pTrial->b) - lch.C) / (c * dSC);
	*pdDE = sqrt(dL * dL + dC * dC + DHSquared(pTrial, pStd) / (dSH * dSH));
	return 1;
}

int LabToDE94(const CIELABCOORD *pTrial, const CIELABCOORD *pStd, double dKl, double dKc, double *pdDE)
{
	return pTrial && pStd && DE94(pTrial, pStd, dKl, dKc, pdDE);
}

int CIELChToDE94(const CIELCHCOORD *pTrial, const CIELCHCOORD *pStd, double dKl, double dKc, double *pdDE)
{
	CIELABCOORD trial, std;
	if (!pTrial || !pStd)
		return 0;
	trial.L = pTrial->L;
	trial.a = pTrial->C * cos(pTrial->h * M_PI / 180);
	trial.b = pTrial->C * sin(pTrial->h * M_PI / 180);
	std.L = pStd->L;
	std.a = pStd->C * cos(pStd->h * M_PI / 180);
	std.b = pStd->C * sin(pStd->h * M_PI / 180);
	return DE94(&trial, &std, dKl, dKc, pdDE);
}

int LabToDH(const CIELABCOORD *pStd, const CIELABCOORD *pSample, double *pdDH)
{
	double dTurn;
	if (!pStd || !pSample || !pdDH)
		return 0;
	dTurn = pStd->a * pSample->b - pStd->b * pSample->a;
	*pdDH = (dTurn < 0 ? -1 : 1) * sqrt(DHSquared(pSample, pStd));
	return 1;
}

/* Metamerism: the sample's Lab under the second pair is corrected by the difference under the first. */
int Metamerism(const double *pdStd, const double *pdSmp, int iIllObs1, int iIllObs2, double *pdMetamerism)
{
	CIELABCOORD std1, smp1, std2, smp2;
	if (!pdMetamerism || !ReflToLab(pdStd, iIllObs1, &std1) || !ReflToLab(pdSmp, iIllObs1, &smp1)
		|| !ReflToLab(pdStd, iIllObs2, &std2) || !ReflToLab(pdSmp, iIllObs2, &smp2))
		return 0;
	smp2.L += std1.L - smp1.L;
	smp2.a += std1.a - smp1.a;
	smp2.b += std1.b - smp1.b;
	*pdMetamerism = DELab(&smp2, &std2);
	return 1;
}

int ReflToDIN6172(const double *pdStd, const double *pdSmp, int iIllObs1, int iIllObs2, double *pdMetamerism)
{
	XYZCOORD std1, smp1, smp2;
	CIELABCOORD labStd2, labSmp2;
	if (!pdStd || !pdSmp || !pdMetamerism || !Tristimulus(pdStd, iIllObs1, &std1) || !Tristimulus(pdSmp, iIllObs1, &smp1)
		|| !Tristimulus(pdSmp, iIllObs2, &smp2) || !ReflToLab(pdStd, iIllObs2, &labStd2)
		|| smp1.X == 0 || smp1.Y == 0 || smp1.Z == 0)
		return 0;
	smp2.X *= std1.X / smp1.X;
	smp2.Y *= std1.Y / smp1.Y;
	smp2.Z *= std1.Z / smp1.Z;
	XYZToLab(&smp2, iIllObs2, &labSmp2);
	*pdMetamerism = DELab(&labSmp2, &labStd2);
	return 1;
}

/* Paper measures */

int ReflToBrightness(const double *pdRefls, double *pdBrightness)
{
	double dSum = 0, dWeights = 0;
	int i;
	if (!pdRefls || !pdBrightness)
		return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		double w = Gauss(Wavelen(i), 457, 19, 19);
		dSum += w * pdRefls[i];
		dWeights += w;
	}
	*pdBrightness = 100 * dSum / dWeights;
	return 1;
}

int CIEYxyToWhiteE313_98(const YXYCOORD *pYxy, int iIllumObs, double *pdWhite)
{
	XYZCOORD w;
	YXYCOORD white;
	if (!pYxy || !pdWhite || !Tristimulus(NULL, iIllumObs, &w) || !XYZToYxy(&w, &white))
		return 0;
	*pdWhite = pYxy->Y + 800 * (white.x - pYxy->x) + 1700 * (white.y - pYxy->y);
	return 1;
}

int ReflToWhiteE313_98(const double *pdRefls, int iIllumObs, double *pdWhite)
{
	YXYCOORD yxy;
	return ReflToCIEYxy(pdRefls, iIllumObs, &yxy) && CIEYxyToWhiteE313_98(&yxy, iIllumObs, pdWhite);
}

/* Chromatic test */

int IsChromaticLCH(const CIELCHCOORD *pLch)
{
	return pLch && IsChromaticValue(pLch);
}

int IsChromatic(const double *pdRefls, signed char iIllumObs)
{
	CIELCHCOORD lch;
	return ReflToCIELCH(pdRefls, iIllumObs, &lch) && IsChromaticValue(&lch);
}

void SetAChromaticConstants(const double *pdLHi, const double *pdLLo, const double *pdCHi, const double *pdCLo)
{
	if (pdLHi && pdLLo && pdCHi && pdCLo)
	{
		g_dLHi = *pdLHi;
		g_dLLo = *pdLLo;
		g_dCHi = *pdCHi;
		g_dCLo = *pdCLo;
	}
}

void GetAChromaticConstants(double *pdLHi, double *pdLLo, double *pdCHi, double *pdCLo)
{
	if (pdLHi && pdLLo && pdCHi && pdCLo)
	{
		*pdLHi = g_dLHi;
		*pdLLo = g_dLLo;
		*pdCHi = g_dCHi;
		*pdCLo = g_dCLo;
	}
}

/* Inks */

int CombineInkColors(const double *pdInk1, const double *pdInk2, double *pdRefls)
{
	int i;
	if (!pdInk1 || !pdInk2 || !pdRefls)
		return 0;
	for (i = 0; i < NUM_WL; i++)
		pdRefls[i] = pdInk1[i] * pdInk2[i];
	return 1;
}

int Combine3InkColors(const double *pdInk1, const double *pdInk2, const double *pdInk3, double *pdRefls)
{
	int i;
	if (!pdInk3 || !CombineInkColors(pdInk1, pdInk2, pdRefls))
		return 0;
	for (i = 0; i < NUM_WL; i++)
		pdRefls[i] *= pdInk3[i];
	return 1;
}

/* Percent of ink i that counts, limited to 95 for one ink and 50 for more; 0 leaves it out. */
static double TintFactor(int iNumberOfInks, const int *piPercent, int i)
{
	double dLimit = iNumberOfInks == 1 ? 95 : 50;
	return (piPercent[i] > dLimit ? dLimit : piPercent[i]) / 100.0;
}

/* paper x product of (ink / paper)^p over the inks in use, one value at a time. */
static int TintValue(int iNumberOfInks, const double *pdInks, const int *piPercent, double dPaper, double *pdTint)
{
	int i;
	*pdTint = dPaper;
	for (i = 0; i < iNumberOfInks; i++)
	{
		if (piPercent[i] <= 0)
			continue;
		if (dPaper == 0)
			return 0;
		*pdTint *= pow(pdInks[i] / dPaper, TintFactor(iNumberOfInks, piPercent, i));
	}
	return 1;
}

int EstimateReflsEx(int iNumberOfInks, const double *pdInk0, const double *pdInk1, const double *pdInk2,
					const int *piPercent, const double *pdPaper, double *pdTint)
{
	const double *pdInks[3] = { pdInk0, pdInk1, pdInk2 };
	double dInks[3] = { 0, 0, 0 };
	int i, k;
	if (iNumberOfInks < 1 || iNumberOfInks > 3 || !piPercent || !pdPaper || !pdTint)
		return 0;
	for (k = 0; k < iNumberOfInks; k++)
		if (piPercent[k] > 0 && !pdInks[k])
			return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		for (k = 0; k < iNumberOfInks; k++)
			dInks[k] = piPercent[k] > 0 ? pdInks[k][i] : 0;
		if (!TintValue(iNumberOfInks, dInks, piPercent, pdPaper[i], &pdTint[i]))
			return 0;
	}
	return 1;
}

int EstimateReflsExForBestVisualColor(int iNumberOfInks, const double *pdInk0, const double *pdInk1, const double *pdInk2,
									  const int *piPercent, const double *pdPaper, double *pdTint)
{
	const double *pdInks[3] = { pdInk0, pdInk1, pdInk2 };
	double dMix[NUM_WL], dScale;
	XYZCOORD estimate, mix;
	int i, k;
	if (!EstimateReflsEx(iNumberOfInks, pdInk0, pdInk1, pdInk2, piPercent, pdPaper, pdTint))
		return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		dMix[i] = pdPaper[i];
		for (k = 0; k < iNumberOfInks; k++)
			if (piPercent[k] > 0)
				dMix[i] += TintFactor(iNumberOfInks, piPercent, k) * (pdInks[k][i] - pdPaper[i]);
	}
	Tristimulus(pdTint, D50_2, &estimate);
	Tristimulus(dMix, D50_2, &mix);
	if (estimate.Y == 0)
		return 0;
	dScale = mix.Y / estimate.Y;
	for (i = 0; i < NUM_WL; i++)
	{
		pdTint[i] *= dScale;
		pdTint[i] = pdTint[i] < 0 ? 0 : pdTint[i] > 1 ? 1 : pdTint[i];
	}
	return 1;
}

int EstimateColor(int iNumberOfInks, const CIELABCOORD *pLabInks, const int *piPercent,
				  const CIELABCOORD *pLabPaper, CIELABCOORD *pLabEstimate)
{
	XYZCOORD inks[3], paper, tint;
	double dX[3], dY[3], dZ[3];
	int k;
	if (iNumberOfInks < 1 || iNumberOfInks > 3 || !pLabInks || !piPercent || !pLabEstimate
		|| !LabToXYZValue(pLabPaper, D50_2, &paper))
		return 0;
	for (k = 0; k < iNumberOfInks; k++)
	{
		inks[k].X = inks[k].Y = inks[k].Z = 0;
		if (piPercent[k] > 0)
			LabToXYZValue(&pLabInks[k], D50_2, &inks[k]);
		dX[k] = inks[k].X;
		dY[k] = inks[k].Y;
		dZ[k] = inks[k].Z;
	}
	if (!TintValue(iNumberOfInks, dX, piPercent, paper.X, &tint.X) || !TintValue(iNumberOfInks, dY, piPercent, paper.Y, &tint.Y)
		|| !TintValue(iNumberOfInks, dZ, piPercent, paper.Z, &tint.Z))
		return 0;
	return XYZToLab(&tint, D50_2, pLabEstimate);
}

/* Densities */

int ReflToReflDensity(const double *pdRefls, int iStatus, int iResponse, double *pdDensity)
{
	return Density(pdRefls, NULL, iStatus, iResponse, pdDensity);
}

int ReflToDensity(const double *pdRefls, const double *pdPaper, int iStatus, int iResponse, double *pdDensity)
{
	return Density(pdRefls, pdPaper, iStatus, iResponse, pdDensity);
}

int ReflToDensities(const double *pdRefls, const double *pdPaper, int iStatus, DENSITYSTRUCT *pDens)
{
	return Densities(pdRefls, pdPaper, iStatus, pDens);
}

int CalculateCCRDensities(const double *pdRefls, const double *pdPaper, int iStatus, DENSITYSTRUCT *pDens)
{
	double dGray;
	if (!Densities(pdRefls, pdPaper, iStatus, pDens))
		return 0;
	dGray = fmin(pDens->Cyan, fmin(pDens->Magenta, pDens->Yellow));
	pDens->Cyan -= dGray;
	pDens->Magenta -= dGray;
	pDens->Yellow -= dGray;
	return 1;
}

int DetermineDensityResponse(const double *pdRefls, int iStatus, const double *pdPaper)
{
	DENSITYSTRUCT dens;
	if (!Densities(pdRefls, pdPaper, iStatus, &dens))
		return -1;
	if (dens.Cyan >= dens.Magenta && dens.Cyan >= dens.Yellow)
		return CYAN;
	return dens.Magenta >= dens.Yellow ? MAGENTA : YELLOW;
}

int DensitytoIntegratedRefl(double dDensity, int iStatus, int iResponse, double *pdRefl)
{
	if (!pdRefl || !ValidStatus(iStatus) || !ValidResponse(iResponse))
		return 0;
	*pdRefl = pow(10, -dDensity);
	return 1;
}

int GetNormalizedDensityWeights(int iStatus, int iResponse, double *pdWeights, double *pdStart, double *pdPeak, double *pdEnd)
{
	double dSum = 0;
	int i, iPeak = 0, iStart = -1, iEnd = 0;
	if (!pdWeights || !pdStart || !pdPeak || !pdEnd || !ValidStatus(iStatus) || !ValidResponse(iResponse))
		return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		pdWeights[i] = DensityWeight(iStatus, iResponse, i);
		dSum += pdWeights[i];
		if (pdWeights[i] > pdWeights[iPeak])
			iPeak = i;
	}
	for (i = 0; i < NUM_WL; i++)
	{
		if (pdWeights[i] >= 0.01 * pdWeights[iPeak])
		{
			iStart = iStart < 0 ? i : iStart;
			iEnd = i;
		}
	}
	for (i = 0; i < NUM_WL; i++)
		pdWeights[i] /= dSum;
	*pdStart = Wavelen(iStart);
	*pdPeak = Wavelen(iPeak);
	*pdEnd = Wavelen(iEnd);
	return 1;
}

/* Print measures */

int DensityToDotArea(double dDenSolid, double dDenTint, double dFactor, double *pdDotArea)
{
	if (!pdDotArea || dFactor <= 0 || dDenSolid <= 0)
		return 0;
	*pdDotArea = 100 * (1 - pow(10, -dDenTint / dFactor)) / (1 - pow(10, -dDenSolid / dFactor));
	return 1;
}

int DensityFromDotArea(double dDenSolid, double dDotArea, double dFactor, double *pdTint)
{
	double dRest;
	if (!pdTint || dFactor <= 0 || dDenSolid <= 0)
		return 0;
	dRest = 1 - dDotArea / 100 * (1 - pow(10, -dDenSolid / dFactor));
	if (dRest <= 0)
		return 0;
	*pdTint = -dFactor * log10(dRest);
	return 1;
}

int ReflToDotArea(const double *pdSolid, const double *pdTint, const double *pdPaper, int iStatus, int iResponse,
				  double dFactor, double *pdDotArea)
{
	double dSolid, dTint;
	return Density(pdSolid, pdPaper, iStatus, iResponse, &dSolid) && Density(pdTint, pdPaper, iStatus, iResponse, &dTint)
		&& DensityToDotArea(dSolid, dTint, dFactor, pdDotArea);
}

int ReflToDotGain(const double *pdSolid, const double *pdTint, const double *pdPaper, int iStatus, int iResponse,
				  double dFactor, int iScreenPercentage, double *pdDotGain)
{
	if (!ReflToDotArea(pdSolid, pdTint, pdPaper, iStatus, iResponse, dFactor, pdDotGain))
		return 0;
	*pdDotGain -= iScreenPercentage;
	return 1;
}

int DensityToPrintContrast(double dDenSolid, double dDenTint, double *pdContrast)
{
	if (!pdContrast || dDenSolid == 0)
		return 0;
	*pdContrast = 100 * (dDenSolid - dDenTint) / dDenSolid;
	return 1;
}

int ReflToPrintContrast(const double *pdSolid, const double *pdTint, const double *pdPaper, int iStatus, int iResponse,
						double *pdContrast)
{
	double dSolid, dTint;
	return Density(pdSolid, pdPaper, iStatus, iResponse, &dSolid) && Density(pdTint, pdPaper, iStatus, iResponse, &dTint)
		&& DensityToPrintContrast(dSolid, dTint, pdContrast);
}

int DensityToTrap(double dDenOverprint, double dDenOver, double dDenUnder, double *pdTrap)
{
	if (!pdTrap || dDenOver == 0)
		return 0;
	*pdTrap = 100 * (dDenOverprint - dDenUnder) / dDenOver;
	return 1;
}

int ReflToTrap(const double *pdTop, const double *pdBottom, const double *pdOverprint, const double *pdPaper,
			   int iStatus, int iResponse, double *pdTrap)
{
	double dOver, dUnder, dOverprint;
	return Density(pdTop, pdPaper, iStatus, iResponse, &dOver) && Density(pdBottom, pdPaper, iStatus, iResponse, &dUnder)
		&& Density(pdOverprint, pdPaper, iStatus, iResponse, &dOverprint) && DensityToTrap(dOverprint, dOver, dUnder, pdTrap);
}

int DensityToHueGray(double dCyan, double dMagenta, double dYellow, double *pdGrayness, double *pdHueError)
{
	double dHigh = fmax(dCyan, fmax(dMagenta, dYellow)), dLow = fmin(dCyan, fmin(dMagenta, dYellow));
	double dMiddle = dCyan + dMagenta + dYellow - dHigh - dLow;
	if (!pdGrayness || !pdHueError || dHigh == dLow || dHigh == 0)
		return 0;
	*pdHueError = 100 * (dMiddle - dLow) / (dHigh - dLow);
	*pdGrayness = 100 * dLow / dHigh;
	return 1;
}

int ReflToHueGray(const double *pdRefls, const double *pdPaper, int iStatus, double *pdGrayness, double *pdHueError)
{
	DENSITYSTRUCT dens;
	return Densities(pdRefls, pdPaper, iStatus, &dens)
		&& DensityToHueGray(dens.Cyan, dens.Magenta, dens.Yellow, pdGrayness, pdHueError);
}

/* Spectral density tools */

void SetSpectralXConstants(double dMinTolerance, double dChromaticCTolerance, double dBand0, double dBand1, double dBand2)
{
	g_dMinTolerance = dMinTolerance;
	g_dChromaticCTolerance = dChromaticCTolerance;
	g_dBandFactor[0] = dBand0;
	g_dBandFactor[1] = dBand1;
	g_dBandFactor[2] = dBand2;
}

void GetSpectralXConstants(double *pdMinTolerance, double *pdChromaticCTolerance, double *pdBand0, double *pdBand1, double *pdBand2)
{
	if (pdMinTolerance && pdChromaticCTolerance && pdBand0 && pdBand1 && pdBand2)
	{
		*pdMinTolerance = g_dMinTolerance;
		*pdChromaticCTolerance = g_dChromaticCTolerance;
		*pdBand0 = g_dBandFactor[0];
		*pdBand1 = g_dBandFactor[1];
		*pdBand2 = g_dBandFactor[2];
	}
}

int CalculateSpectralXDensity(const double *pdRefls, const double *pdPaper, int iResponse, double *pdDensity, int *piIndex)
{
	double dBest = -HUGE_VAL;
	int i, iBest = -1;
	if (!pdRefls || !pdDensity || !piIndex || !ValidResponse(iResponse))
		return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		double d = SpectralDensity(pdRefls, i) - (pdPaper ? SpectralDensity(pdPaper, i) : 0);
		if (iResponse != VISUAL && fabs(Wavelen(i) - g_dFilters[0][iResponse - 1]) > 2 * g_dFilters[0][3])
			continue;
		if (d > dBest)
		{
			dBest = d;
			iBest = i;
		}
	}
	*pdDensity = dBest * (iResponse == VISUAL ? 1 : g_dBandFactor[iResponse - 1]);
	*piIndex = iBest;
	return 1;
}

int FindMaxDensityPoints(const double *pdRefls, MAXDENINFO **ppInfos, int iNum)
{
	MAXDENINFO found[NUM_WL], swap;
	int i, k, iFound = 0;
	if (!pdRefls || !ppInfos || !*ppInfos || iNum < 0)
		return 0;
	for (i = 0; i < NUM_WL; i++)
	{
		double d = SpectralDensity(pdRefls, i);
		if ((i > 0 && d <= SpectralDensity(pdRefls, i - 1)) || (i < NUM_WL - 1 && d <= SpectralDensity(pdRefls, i + 1)))
			continue;
		found[iFound].iWavelengthIndex = i;
		found[iFound].dDensity = d;
		/* keep the list strongest first */
		for (k = iFound++; k > 0 && found[k - 1].dDensity < found[k].dDensity; k--)
		{
			swap = found[k - 1];
			found[k - 1] = found[k];
			found[k] = swap;
		}
	}
	for (k = 0; k < iNum; k++)
	{
		(*ppInfos)[k].iWavelengthIndex = k < iFound ? found[k].iWavelengthIndex : 0;
		(*ppInfos)[k].dDensity = k < iFound ? found[k].dDensity : 0;
	}
	return 1;
}

int ChooseBPWavelen(const double *pdRefls, const MAXDENINFO *pInfos, int iNumMaxs)
{
	int k, iBest = 0;
	if (!pdRefls || !pInfos || iNumMaxs <= 0)
		return -1;
	for (k = 1; k < iNumMaxs; k++)
		if (pInfos[k].dDensity > pInfos[iBest].dDensity)
			iBest = k;
	return (int)Wavelen(pInfos[iBest].iWavelengthIndex);
}

int ColorAtEquivalentDensity(const double *pdStd, const double *pdSmp, int iResponse, double *pdAdjusted)
{
	double dStd, dSmp;
	int i;
	if (!pdAdjusted || !Density(pdStd, NULL, 0, iResponse, &dStd) || !Density(pdSmp, NULL, 0, iResponse, &dSmp) || dSmp == 0)
		return 0;
	for (i = 0; i < NUM_WL; i++)
		pdAdjusted[i] = pow(pdSmp[i], dStd / dSmp);
	return 1;
}

int ReflToPolIntercept(const double *pdRefls, double dRed, double dGreen, double dBlue, double *pdIntercept)
{
	double x[3], y[3] = { dRed, dGreen, dBlue }, dMeanX, dMeanY, dSxy = 0, dSxx = 0;
	int k;
	if (!pdRefls || !pdIntercept)
		return 0;
	for (k = 0; k < 3; k++)
		Density(pdRefls, NULL, 0, CYAN + k, &x[k]);
	dMeanX = (x[0] + x[1] + x[2]) / 3;
	dMeanY = (y[0] + y[1] + y[2]) / 3;
	for (k = 0; k < 3; k++)
	{
		dSxy += (x[k] - dMeanX) * (y[k] - dMeanY);
		dSxx += (x[k] - dMeanX) * (x[k] - dMeanX);
	}
	if (dSxx == 0)
		return 0;
	*pdIntercept = dMeanY - dSxy / dSxx * dMeanX;
	return 1;
}

/* Engine constants: Set copies the given arrays in, Get writes them into the caller's arrays. */

static void StoreArrays(double (*pdStore)[NUM_WL], const double **ppdFrom, int iCount)
{
	int k;
	for (k = 0; k < iCount; k++)
		if (!ppdFrom[k])
			return;
	for (k = 0; k < iCount * NUM_WL; k++)
		pdStore[k / NUM_WL][k % NUM_WL] = ppdFrom[k / NUM_WL][k % NUM_WL];
}

static void LoadArrays(double (*pdStore)[NUM_WL], double ***pppdTo, int iCount)
{
	int k;
	for (k = 0; k < iCount; k++)
		if (!pppdTo[k] || !*pppdTo[k])
			return;
	for (k = 0; k < iCount * NUM_WL; k++)
		(*pppdTo[k / NUM_WL])[k % NUM_WL] = pdStore[k / NUM_WL][k % NUM_WL];
}

void SetHiFiConstants(const double *pdCenter, const double *pdRed, const double *pdGreen, const double *pdBlue)
{
	const double *ppd[4] = { pdCenter, pdRed, pdGreen, pdBlue };
	StoreArrays(g_dHiFi, ppd, 4);
}

void GetHiFiConstants(double **ppdCenter, double **ppdRed, double **ppdGreen, double **ppdBlue)
{
	double **pppd[4] = { ppdCenter, ppdRed, ppdGreen, ppdBlue };
	LoadArrays(g_dHiFi, pppd, 4);
}

void SetHexachromeConstants(const double *pdCenter, const double *pdWeight1, const double *pdWeight2)
{
	const double *ppd[3] = { pdCenter, pdWeight1, pdWeight2 };
	StoreArrays(g_dHexachrome, ppd, 3);
}

void GetHexachromeConstants(double **ppdCenter, double **ppdWeight1, double **ppdWeight2)
{
	double **pppd[3] = { ppdCenter, ppdWeight1, ppdWeight2 };
	LoadArrays(g_dHexachrome, pppd, 3);
}
