/*
 * Native-layout struct of one ushort and sixteen byte fields, with some values split across _low
 * and shared _high bytes by name. It is used as a fixed block of raw fields rather than as decoded
 * values.
 */
using System.Runtime.InteropServices;

namespace ML.CommonLibrary.Model.Display
{
	/// <summary>
	/// Sequential layout keeps the fields in declaration order when marshalled, so reordering or
	/// inserting fields changes the binary layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DTDMODE_STRUCTURE
	{
		public ushort wPixelClock;
		public byte ucHA_low;
		public byte ucHBL_low;
		public byte ucHAHBL_high;
		public byte ucVA_low;
		public byte ucVBL_low;
		public byte ucVAVBL_high;
		public byte ucHSO_low;
		public byte ucHSPW_low;
		public byte ucVSOVSPW_low;
		public byte ucHSVS_high;
		public byte ucHIS_low;
		public byte ucVIS_low;
		public byte ucHISVIS_high;
		public byte ucHBorder;
		public byte ucVBorder;
		public byte ucFlags;

		/// <summary>
		/// The int parameter is unused; it lets callers write an explicit all-zero constructor, and
		/// the result equals default(DTDMODE_STRUCTURE).
		/// </summary>
		public DTDMODE_STRUCTURE(int i)
		{
			wPixelClock = 0;
			ucHA_low = 0;
			ucHBL_low = 0;
			ucHAHBL_high = 0;
			ucVA_low = 0;
			ucVBL_low = 0;
			ucVAVBL_high = 0;
			ucHSO_low = 0;
			ucHSPW_low = 0;
			ucVSOVSPW_low = 0;
			ucHSVS_high = 0;
			ucHIS_low = 0;
			ucVIS_low = 0;
			ucHISVIS_high = 0;
			ucHBorder = 0;
			ucVBorder = 0;
			ucFlags = 0;
		}
	}
}
