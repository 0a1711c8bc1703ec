/*
 * Declares the native Swiss Ephemeris entry points used by the chart code, all bound with the C
 * calling convention, and adds one managed helper built on them. The Julian-day, sidereal-mode,
 * planet and house calls are the raw path that the VedicUtil wrappers in the other files reach.
 * Because the sidereal mode set here holds for the whole process, callers reset it before each
 * sidereal calculation.
 */
#pragma warning disable 109

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// The Swiss Ephemeris library; with no ephemeris files it uses its built-in Moshier ephemeris.
	/// </summary>
	private const string SweLibrary = "swe";

	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void swe_set_sid_mode(int p0, double p1, double p2);

	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double swe_get_ayanamsa_ut(double p0);

	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern double swe_julday(int p0, int p1, int p2, double p3, int p4);

	/// <summary>
	/// Writes year, month, day and decimal hour through the four pointers; each must point at
	/// writable storage.
	/// </summary>
	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void swe_revjul(double p0, int p1, int* p2, int* p3, int* p4, double* p5);

	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern int swe_day_of_week(double p0);

	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int swe_houses_ex(double p0, int p1, double p2, double p3, int p4, double* p5, double* p6);

	/// <summary>
	/// p3 receives six doubles (longitude, latitude, distance and their speeds); p4 is the
	/// library's error-message buffer.
	/// </summary>
	[DllImport(SweLibrary, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int swe_calc_ut(double p0, int p1, int p2, double* p3, sbyte* p4);

	/// <summary>
	/// Not a library function: the ascendant is ascmc[0] of swe_houses_ex, here with Placidus houses.
	/// </summary>
	internal unsafe static int swe_ascendant(double julDayUT, int iFlag, double geoLat, double geoLong, double* asc)
	{
		// Thirteen slots because the library fills cusps 1 to 12 and leaves index 0 unused.
		double* cusps = stackalloc double[13];
		double* ascmc = stackalloc double[10];
		// The char 'P' widens to its int code, which the library reads as the Placidus house
		// system.
		int result = swe_houses_ex(julDayUT, iFlag, geoLat, geoLong, 'P', cusps, ascmc);
		*asc = ascmc[0];
		// Passes the library's status through, so callers can test it for a negative error result.
		return result;
	}
}
