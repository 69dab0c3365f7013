/*
 * Bridges native price-list importer structures and managed importer objects. The declarations at
 * the top bind to unmanaged string, array, map, archive, CRT memory and MFC application routines.
 * The helper methods read and write native structures at fixed byte offsets, map native integer
 * codes to managed enums, and keep managed objects reachable from native memory through GCHandle
 * slots (Init allocates, Get reads, Set and Reset retarget, Free releases). Importer objects are
 * shared through a reference count at offset 912. Trees are walked through a CCjpTreeHandler whose
 * sibling index at 20, current element at 24, root at 28 and index stack at 0 change together, so
 * CjpTreeGoToRoot must establish a position before the other moves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using ATL;
using Native.NativeContainer;
using Valneza.Ceny.DB;
using Valneza.Ceny.Importer;
using Valneza.Ceny.Importer.RekordyDanych;

internal unsafe partial class Module1
{
	/// <summary>
	/// Every declaration from here to ListaImporterowAdd is marked Unmanaged with
	/// SuppressUnmanagedCodeSecurity, so calls go straight to native code without a stack security
	/// walk; this one also marshals its bool result as a single byte.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool StrIsEmpty(CSimpleStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int StrRemove(CStringA* p0, sbyte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int StrFind(CStringA* p0, sbyte* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrMakeUpper(CStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrMakeLower(CStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrAssign(CStringA* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrAssignChar(CStringA* p0, sbyte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrLeft(CStringA* p0, CStringA* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrRight(CStringA* p0, CStringA* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void StrConcatenate(CSimpleStringA* p0, sbyte* p1, int p2, sbyte* p3, int p4);

	/// <summary>
	/// StrConstruct has four overloads taking a string manager, a C string, another CStringA or
	/// nothing; the one bound depends on the pointer type of the second argument.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrConstruct(CStringA* p0, IAtlStringMgr* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern IAtlStringMgr* StrGetManager(CStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial CPlex* PlexCreate(CPlex** p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void free(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* strstr(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial int lstrcmpiA(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void* calloc(uint p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* lstrcpyA(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* AllocateMemory(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void StrSetLength(CSimpleStringA* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _localtime64_s(tm* p0, long* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial long _time64(long* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrAppendChar(CStringA* p0, sbyte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isdigit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int lstrlenA(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrAppend(CStringA* p0, CStringA* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void* @new(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial sbyte* lstrcpynA(sbyte* p0, sbyte* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void MapWordToPtrDestroy(CMapWordToPtr* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial CMapWordToPtr* MapWordToPtrConstruct(CMapWordToPtr* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial sbyte* StrGetString(CSimpleStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial CPtrArray* PtrArrayConstruct(CPtrArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void AfxThrowInvalidArgException();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void PtrArraySetAtGrow(CPtrArray* p0, int p1, void* p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void PtrArrayDestroy(CPtrArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void DeleteArray(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int StrLoadString(CStringA* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void StrEmpty(CSimpleStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int StrGetLength(CSimpleStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* StrGetBuffer(CSimpleStringA* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int ParseInt(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrAppend(CStringA* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial CStringA* StrConstruct(CStringA* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial int memcpy_s(void* p0, uint p1, void* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrConstruct(CStringA* p0, CStringA* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void StrDestroy(CStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void AfxThrowMemoryException();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern CStringA* StrConstruct(CStringA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void PtrArraySetSize(CPtrArray* p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial int memmove_s(void* p0, uint p1, void* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void PlexFreeDataChain(CPlex* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial uint ArchiveRead(CArchive* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void AfxThrowArchiveException(int p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void ArchiveWrite(CArchive* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial uint ArchiveReadCount(CArchive* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void ArchiveWriteCount(CArchive* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* lstrcatA(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void MapWordToPtrRemoveAll(CMapWordToPtr* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void** MapWordToPtrAt(CMapWordToPtr* p0, ushort p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int MapWordToPtrLookup(CMapWordToPtr* p0, ushort p1, void** p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void MapWordToPtrGetNextAssoc(CMapWordToPtr* p0, __POSITION** p1, ushort* p2, void** p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void StringArraySetAtGrow(CStringArray* p0, int p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void StringArrayDestroy(CStringArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial CStringArray* StringArrayConstruct(CStringArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void AfxTryCleanup();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern AFX_EXCEPTION_LINK* ExceptionLinkConstruct(AFX_EXCEPTION_LINK* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void MaintainStateDestroy(AFX_MAINTAIN_STATE2* p0);

	/// <summary>
	/// PreserveSig keeps the native return value as is, with no HRESULT-to-exception translation.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern AFX_MODULE_STATE* AfxGetStaticModuleState();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern AFX_MAINTAIN_STATE2* MaintainStateConstruct(AFX_MAINTAIN_STATE2* p0, AFX_MODULE_STATE* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial int WinAppInitInstance(CWinApp* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial void WinAppDestroy(CWinApp* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static partial CWinApp* WinAppConstruct(CWinApp* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Appends by writing at index equal to the current element count (offset 8 of the CPtrArray
	/// layout). MFC SetAtGrow enlarges the array when the index equals its size, so a list holding
	/// 3 importers stores the new one at index 3, grows to 4 and returns 3.
	/// </summary>
	internal static int ListaImporterowAdd(CListaImporterowCennikow* p, CImporterCennika* pImporter)
	{
		int index = *(int*)((int)p + 8);
		// The list pointer is passed as a CPtrArray, so the list object must begin with a
		// CPtrArray.
		PtrArraySetAtGrow((CPtrArray*)p, index, pImporter);
		return index;
	}

	internal static int ListaImporterowGetCount(CListaImporterowCennikow* p)
	{
		return *(int*)((int)p + 8);
	}

	/// <summary>
	/// The three text getters read CStringA members that sit 4 bytes apart (offsets 0, 4 and 8),
	/// each being a single pointer wide.
	/// </summary>
	internal static sbyte* ImporterDyskowGetPierwszyTekst(CImporterDyskowCenowych* p)
	{
		return StrGetString((CSimpleStringA*)p);
	}

	internal static sbyte* ImporterDyskowGetDrugiTekst(CImporterDyskowCenowych* p)
	{
		return StrGetString((CSimpleStringA*)((int)p + 4));
	}

	internal static sbyte* ImporterDyskowGetTrzeciTekst(CImporterDyskowCenowych* p)
	{
		return StrGetString((CSimpleStringA*)((int)p + 8));
	}

	/// <summary>
	/// The two integer getters read offsets 20 and 32 of the same object.
	/// </summary>
	internal static int ImporterDyskowGetPierwszaLiczba(CImporterDyskowCenowych* p)
	{
		return *(int*)((int)p + 20);
	}

	internal static int ImporterDyskowGetDrugaLiczba(CImporterDyskowCenowych* p)
	{
		return *(int*)((int)p + 32);
	}

	/// <summary>
	/// The count is the int at offset 12 of CTabRecRMSKART.
	/// </summary>
	internal static int TabRecRmsKartGetCount(CTabRecRMSKART* p)
	{
		return *(int*)((int)p + 12);
	}

	/// <summary>
	/// Mirrors the MFC map convention: an empty table gives a null position, which ends enumeration
	/// at once, and a non-empty one gives (POSITION)-1, the value MFC uses for "before the first
	/// entry".
	/// </summary>
	internal static __POSITION* TabRecRmsKartGetStartPosition(CTabRecRMSKART* p)
	{
		int position = 0;
		if (*(int*)((int)p + 12) != 0)
		{
			position = -1;
		}
		return (__POSITION*)position;
	}

	/// <summary>
	/// The format code at offset 1712 is cast directly to FPBC with no range check, so any stored
	/// integer comes back as an FPBC value.
	/// </summary>
	internal static FPBC ImporterGetFormatPliku(CImporterCennika* p)
	{
		return (FPBC)(*(int*)((int)p + 1712));
	}

	/// <summary>
	/// Any nonzero byte at offset 1708 is normalized to 1; a stored 0x02 yields 1, not 2.
	/// </summary>
	internal static int ImporterMaCenyBazowe(CImporterCennika* p)
	{
		int result;
		if (*(byte*)((int)p + 1708) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same normalization as ImporterMaCenyBazowe for the byte at offset 1709.
	/// </summary>
	internal static int ImporterMaCenyNarzutowe(CImporterCennika* p)
	{
		int result;
		if (*(byte*)((int)p + 1709) == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Returns the address of an embedded REC_INFCEN at offset 920, not a copy; writes through it
	/// change the importer itself.
	/// </summary>
	internal static REC_INFCEN* ImporterGetInfoCennika(CImporterCennika* p)
	{
		return (REC_INFCEN*)((int)p + 920);
	}

	/// <summary>
	/// The name is a CStringA at offset 916 and the last error one at 1716; the returned buffer
	/// belongs to that string and stays valid only while the string is unchanged.
	/// </summary>
	internal static sbyte* ImporterGetNazwaCennika(CImporterCennika* p)
	{
		return StrGetString((CSimpleStringA*)((int)p + 916));
	}

	internal static sbyte* ImporterGetOstatniBlad(CImporterCennika* p)
	{
		return StrGetString((CSimpleStringA*)((int)p + 1716));
	}

	/// <summary>
	/// The table is embedded at offset 80, so the returned pointer lives only as long as the
	/// importer.
	/// </summary>
	internal static CTabRecRMSKART* ImporterGetTabRecRmsKart(CImporterCennika* p)
	{
		return (CTabRecRMSKART*)((int)p + 80);
	}

	/// <summary>
	/// Reads the same counter that ImporterAddRef, ImporterRelease, NeXCenyCloneImporterCennika and
	/// NeXCenyDeleteImporterCennika change.
	/// </summary>
	internal static int ImporterGetRefCount(CImporterCennika* p)
	{
		return *(int*)((int)p + 912);
	}

	/// <summary>
	/// Several native codes collapse onto one managed value: 4, 7 and 9 all give BrakPliku, while
	/// 5, 10 and every unlisted code give ZłyPlik. The mapping therefore cannot be reversed
	/// exactly.
	/// </summary>
	internal static DbRes KonwertujDbRes(int dbResNex)
	{
		switch (dbResNex)
		{
		case 0:
			return DbRes.OK;
		case 1:
			return DbRes.ZłyFormatWyjątek;
		case 2:
			return DbRes.ZłyKatalog;
		case 3:
			return DbRes.ZłyCiąg;
		case 4:
			return DbRes.BrakPliku;
		case 5:
			return DbRes.ZłyPlik;
		case 6:
			return DbRes.PrzerwanyNarzut;
		case 7:
			return DbRes.BrakPliku;
		case 8:
			return DbRes.NieZnalezionoJmNarzut;
		case 9:
			return DbRes.BrakPliku;
		case 10:
			return DbRes.ZłyPlik;
		default:
			return DbRes.ZłyPlik;
		}
	}

	/// <summary>
	/// Code 21 has no case and falls to cfNone like any other unlisted code, so cfNone can stand
	/// for 0, 21 or an unknown value.
	/// </summary>
	internal static DBKOMA.FDBC KonwertujFDBC(int fdNeX)
	{
		switch (fdNeX)
		{
		case 0:
			return DBKOMA.FDBC.cfNone;
		case 1:
			return DBKOMA.FDBC.cfAxon;
		case 2:
			return DBKOMA.FDBC.cfBazaM;
		case 3:
			return DBKOMA.FDBC.cfCenBazM;
		case 4:
			return DBKOMA.FDBC.cfCenBazRm;
		case 5:
			return DBKOMA.FDBC.cfDbfBaza;
		case 6:
			return DBKOMA.FDBC.cfExcelBaza;
		case 7:
			return DBKOMA.FDBC.cfRmsBaza;
		case 8:
			return DBKOMA.FDBC.cfSimBaza;
		case 9:
			return DBKOMA.FDBC.cfWinBaza;
		case 10:
			return DBKOMA.FDBC.cfTableGdi;
		case 11:
			return DBKOMA.FDBC.cfTableImExport;
		case 12:
			return DBKOMA.FDBC.cfTablePlusExport;
		case 13:
			return DBKOMA.FDBC.cfTableDiady;
		case 14:
			return DBKOMA.FDBC.cfTableTxt;
		case 15:
			return DBKOMA.FDBC.cfTableDbf;
		case 16:
			return DBKOMA.FDBC.cfTableWin;
		case 17:
			return DBKOMA.FDBC.cfTableM;
		case 18:
			return DBKOMA.FDBC.cfTableIoM;
		case 19:
			return DBKOMA.FDBC.cfDiadyPlu;
		case 20:
			return DBKOMA.FDBC.cfDiadyM;
		case 22:
			return DBKOMA.FDBC.cfBazaTextowa;
		default:
			return DBKOMA.FDBC.cfNone;
		}
	}

	/// <summary>
	/// Codes 0, 41, 42 and every unlisted code all give cfbNone; the other listed codes map one to
	/// one.
	/// </summary>
	internal static FPBC KonwertujFPBC(int formatPlikuNex)
	{
		switch (formatPlikuNex)
		{
		case 0:
			return FPBC.cfbNone;
		case 1:
			return FPBC.cfbBazaArkusz;
		case 2:
			return FPBC.cfbBazaDbf;
		case 3:
			return FPBC.cfbBazaExce;
		case 4:
			return FPBC.cfbBazaM;
		case 5:
			return FPBC.cfbBazaSimple;
		case 6:
			return FPBC.cfbBazaText;
		case 7:
			return FPBC.cfbBazaTIoM;
		case 8:
			return FPBC.cfbBazaWin;
		case 9:
			return FPBC.cfbCennikBazM;
		case 10:
			return FPBC.cfbCennikBazRm;
		case 11:
			return FPBC.cfbCennikExcel;
		case 12:
			return FPBC.cfbCennikGIB;
		case 13:
			return FPBC.cfbCennikGmw;
		case 14:
			return FPBC.cfbCennikGrosik;
		case 15:
			return FPBC.cfbCennikGrosikFormat;
		case 16:
			return FPBC.cfbCennikHTMLtable;
		case 17:
			return FPBC.cfbCennikIXbase;
		case 18:
			return FPBC.cfbCennikKatis;
		case 19:
			return FPBC.cfbCennikNeXTEL;
		case 20:
			return FPBC.cfbCennikNeXTEL_XML;
		case 21:
			return FPBC.cfbCennikP2Me;
		case 22:
			return FPBC.cfbCennikP2Pl;
		case 23:
			return FPBC.cfbCennikPmg;
		case 24:
			return FPBC.cfbCennikSHK;
		case 25:
			return FPBC.cfbCennikStdmag;
		case 26:
			return FPBC.cfbCennikSubiekt;
		case 27:
			return FPBC.cfbCenikPlus;
		case 28:
			return FPBC.cfbAxon;
		case 29:
			return FPBC.cfbTabelaM;
		case 30:
			return FPBC.cfbTabelaTxt;
		case 31:
			return FPBC.cfbTabelaDbf;
		case 32:
			return FPBC.cfbTabelaWin;
		case 33:
			return FPBC.cfbTabelaImEx;
		case 34:
			return FPBC.cfbTablePlusExport;
		case 35:
			return FPBC.cfbTabelaDIADY;
		case 36:
			return FPBC.cfbTabelaIoM;
		case 37:
			return FPBC.cfbDIADY_PLU;
		case 38:
			return FPBC.cfbDiadyM;
		case 39:
			return FPBC.cfbAtService;
		case 40:
			return FPBC.cfbBazaSpecjalna;
		// 41 and 42 are mapped explicitly to cfbNone, giving the same result as the default
		// branch.
		case 41:
			return FPBC.cfbNone;
		case 42:
			return FPBC.cfbNone;
		case 43:
			return FPBC.cfbDIHI;
		case 44:
			return FPBC.cfbDIHI_DB6;
		case 45:
			return FPBC.cfbUstDraledorPLU;
		case 46:
			return FPBC.cfbUstDraledorZPX;
		case 47:
			return FPBC.cfbTestoAgent;
		case 48:
			return FPBC.cfbHomAgent;
		case 49:
			return FPBC.cfbSantPlus;
		case 50:
			return FPBC.cfbTabelaFixedLengthWindows1250;
		case 51:
			return FPBC.cfbTabelaFixedLengthUnicode;
		default:
			return FPBC.cfbNone;
		}
	}

	/// <summary>
	/// Maps 0 to 'E', 1 to 'P' and everything else, including negatives, to 'A'; for example 2
	/// gives 'A'.
	/// </summary>
	internal static sbyte KonwertujTypCen(int tcNeX)
	{
		sbyte typCeny = (sbyte)'A';
		if (tcNeX != 0)
		{
			if (tcNeX == 1)
			{
				typCeny = (sbyte)'P';
			}
		}
		else
		{
			typCeny = (sbyte)'E';
		}
		return typCeny;
	}

	/// <summary>
	/// Follows the MFC scalar-deleting-destructor pattern: the fields are always released, and the
	/// memory itself is freed only when bit 0 of s is set. The address is returned in both cases,
	/// so with bit 0 set the caller must not use it afterwards.
	/// </summary>
	internal static void* RecInfoCennikaDelete(CRecInfoCennika* p, uint s)
	{
		RecInfoCennikaDestroy(p);
		if ((s & 1) != 0)
		{
			delete(p);
		}
		return p;
	}

	/// <summary>
	/// Size of a POZ_UPR_TREE_NODE with room for childsCnt child pointers. The 540-byte base
	/// already holds one 4-byte slot at offset 536, so each child beyond the first adds 4 bytes: 3
	/// children give 540 + 8 = 548. A count of 0, 1 or any negative value gives 540.
	/// </summary>
	internal static int TreeNodeSize(int childsCnt)
	{
		int extra;
		if (childsCnt > 1)
		{
			extra = childsCnt * 4 - 4;
		}
		else
		{
			extra = 0;
		}
		int size = extra + 540;
		// Rounding to a 4-byte multiple is applied only when at least one child is requested.
		if (childsCnt > 0)
		{
			int remainder = size % 4;
			if (remainder != 0)
			{
				size = 4 - remainder + size;
			}
		}
		return size;
	}

	/// <summary>
	/// Only CenaPierwszegoZakresu, CenaZWzorca and CenaWgRabatu have native counterparts; every
	/// other managed code becomes KZC_BRAK_CENY.
	/// </summary>
	internal static KOD_ZAKRESU_CENY KonwertujKodZakresuCeny(Valneza.Definitions.DbCeny.KodZakresuCeny kodZakresuN5)
	{
		KOD_ZAKRESU_CENY result;
		if (kodZakresuN5 == Valneza.Definitions.DbCeny.KodZakresuCeny.CenaPierwszegoZakresu)
		{
			result = KOD_ZAKRESU_CENY.KZC_POKAZ_CENE_DOLNEGO_ZAKRESU;
		}
		else if (kodZakresuN5 == Valneza.Definitions.DbCeny.KodZakresuCeny.CenaZWzorca)
		{
			result = KOD_ZAKRESU_CENY.KZC_CENA_Z_WZORCA;
		}
		else if (kodZakresuN5 == Valneza.Definitions.DbCeny.KodZakresuCeny.CenaWgRabatu)
		{
			result = KOD_ZAKRESU_CENY.KZC_CENA_WG_RABATU;
		}
		else
		{
			result = KOD_ZAKRESU_CENY.KZC_BRAK_CENY;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TakeFromManagedFolder(REC_POZ_UPR* pFolder, RecCenForlderCJP folder)
	{
		return default(bool);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TakeFromManagedPozycja(CListaRecPozUpr* pListaPozycji, RecCenPozycjaCJP pozycja)
	{
		return default(bool);
	}

	/// <summary>
	/// Copies one unit-of-measure price record into the position record. Each string goes through
	/// lstrcpynA, which copies at most n-1 characters and always terminates, so a longer source is
	/// cut short rather than overrunning the field.
	/// </summary>
	internal static void UstawCenyDlaJm(REC_POZ_UPR* recPozUpr, TAB_CJP_DLA_JM* pCenyDlaJm)
	{
		// Up to 20 characters from offset 0 of the source land at offset 189.
		lstrcpynA((sbyte*)((int)recPozUpr + 189), (sbyte*)pCenyDlaJm, 21);
		// Up to 3 characters from offset 21 land at offset 210.
		lstrcpynA((sbyte*)((int)recPozUpr + 210), (sbyte*)((int)pCenyDlaJm + 21), 4);
		*(double*)((int)recPozUpr + 476) = *(double*)((int)pCenyDlaJm + 28);
		*(double*)((int)recPozUpr + 492) = *(double*)((int)pCenyDlaJm + 44);
		*(double*)((int)recPozUpr + 484) = *(double*)((int)pCenyDlaJm + 36);
		*(double*)((int)recPozUpr + 500) = *(double*)((int)pCenyDlaJm + 52);
		// The four doubles above keep their order: source offsets 28, 36, 44 and 52 go to 476,
		// 484, 492 and 500, each 448 bytes higher. This string takes up to 4 characters from
		// offset 60 to offset 508.
		lstrcpynA((sbyte*)((int)recPozUpr + 508), (sbyte*)((int)pCenyDlaJm + 60), 5);
	}

	/// <summary>
	/// Frees a chain of range nodes (linked through the pointer at offset 136), and for each node
	/// its chain of price nodes (head at 132, linked through offset 68). A null head does nothing.
	/// Every node is released with free, so all of them must come from the CRT allocator.
	/// </summary>
	internal static void FreeListeCenCjpZakresow(TAB_CEN_CJP_ZAKRESOW* pCjpCenyZakresow)
	{
		TAB_CEN_CJP_ZAKRESOW* zakres = pCjpCenyZakresow;
		if (pCjpCenyZakresow != null)
		{
			TAB_CEN_CJP_ZAKRESOW* nastepnyZakres;
			do
			{
				// The next link is read before free so the loop never touches released memory.
				nastepnyZakres = *(TAB_CEN_CJP_ZAKRESOW**)((int)zakres + 136);
				// The inner head is cleared after its chain is released, before the range node
				// itself is freed.
				uint listaJm = (uint)(*(int*)((int)zakres + 132));
				if (listaJm != 0)
				{
					TAB_CJP_DLA_JM* cena = (TAB_CJP_DLA_JM*)listaJm;
					TAB_CJP_DLA_JM* nastepnaCena;
					do
					{
						nastepnaCena = *(TAB_CJP_DLA_JM**)((int)cena + 68);
						free(cena);
						cena = nastepnaCena;
					}while (nastepnaCena != null);
					*(int*)((int)zakres + 132) = 0;
				}
				free(zakres);
				zakres = nastepnyZakres;
			}while (nastepnyZakres != null);
		}
	}

	/// <summary>
	/// Releases a single price chain linked through offset 68, in the same order as the inner loop
	/// of FreeListeCenCjpZakresow; null does nothing.
	/// </summary>
	internal static void FreeListeCenCJP(TAB_CJP_DLA_JM* pTabCjpJm)
	{
		TAB_CJP_DLA_JM* cena = pTabCjpJm;
		if (pTabCjpJm != null)
		{
			TAB_CJP_DLA_JM* nastepnaCena;
			do
			{
				nastepnaCena = *(TAB_CJP_DLA_JM**)((int)cena + 68);
				free(cena);
				cena = nastepnaCena;
			}while (nastepnaCena != null);
		}
	}

	internal static ImpBazaPakiet AutoGcRootImpBazaPakietGet(msclr.AutoGcRootImpBazaPakiet* p)
	{
		return GcRootImpBazaPakietGet((GcRootImpBazaPakiet*)p);
	}

	/// <summary>
	/// Allocates a normal (non-pinned) GCHandle and stores its IntPtr in the first pointer-sized
	/// slot. This keeps the managed object alive while native memory refers to it, and the handle
	/// must later be released through the matching Free.
	/// </summary>
	internal static msclr.AutoGcRootImpBazaInfo* AutoGcRootImpBazaInfoInit(msclr.AutoGcRootImpBazaInfo* p, ImpBazaInfo _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	/// <summary>
	/// Transfers ownership: the object is read from _right, _right's handle is retargeted to null,
	/// and a fresh handle is allocated for p. _right keeps its own handle (now empty), which still
	/// needs freeing.
	/// </summary>
	internal static msclr.AutoGcRootImpBazaInfo* AutoGcRootImpBazaInfoInit(msclr.AutoGcRootImpBazaInfo* p, msclr.AutoGcRootImpBazaInfo* _right)
	{
		ImpBazaInfo impBazaInfo = GcRootImpBazaInfoGet((GcRootImpBazaInfo*)_right);
		GcRootImpBazaInfoSet((GcRootImpBazaInfo*)_right, null);
		IntPtr handle = (IntPtr)GCHandle.Alloc(impBazaInfo);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static msclr.AutoGcRootImporterCennikow* AutoGcRootImporterCennikowInit(msclr.AutoGcRootImporterCennikow* p, ImporterCennikow _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static msclr.AutoGcRootImporterCennikow* AutoGcRootImporterCennikowInit(msclr.AutoGcRootImporterCennikow* p, msclr.AutoGcRootImporterCennikow* _right)
	{
		ImporterCennikow importerCennikow = GcRootImporterCennikowGet((GcRootImporterCennikow*)_right);
		GcRootImporterCennikowSet((GcRootImporterCennikow*)_right, null);
		IntPtr handle = (IntPtr)GCHandle.Alloc(importerCennikow);
		*(void**)p = handle.ToPointer();
		return p;
	}

	/// <summary>
	/// The AutoGcRoot Get and Value helpers only reinterpret the slot as the plain GcRoot and read
	/// its target; they neither copy nor take ownership.
	/// </summary>
	internal static ImporterCennikow AutoGcRootImporterCennikowGet(msclr.AutoGcRootImporterCennikow* p)
	{
		return GcRootImporterCennikowGet((GcRootImporterCennikow*)p);
	}

	internal static msclr.AutoGcRootListaImporterow* AutoGcRootListaImporterowInit(msclr.AutoGcRootListaImporterow* p, List<ImporterCennikow> _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static List<ImporterCennikow> AutoGcRootListaImporterowGet(msclr.AutoGcRootListaImporterow* p)
	{
		return GcRootListaImporterowGet((GcRootListaImporterow*)p);
	}

	/// <summary>
	/// Same result as AutoGcRootListaImporterowGet; both read the handle target.
	/// </summary>
	internal static List<ImporterCennikow> AutoGcRootListaImporterowValue(msclr.AutoGcRootListaImporterow* p)
	{
		return GcRootListaImporterowGet((GcRootListaImporterow*)p);
	}

	internal static msclr.AutoGcRootDataPoziomy* AutoGcRootDataPoziomyInit(msclr.AutoGcRootDataPoziomy* p, Valneza.Definitions.DbTypes.DataPoziomy _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static msclr.AutoGcRootListaStringow* AutoGcRootListaStringowInit(msclr.AutoGcRootListaStringow* p, List<string> _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static msclr.AutoGcRootListaKolumnCen* AutoGcRootListaKolumnCenInit(msclr.AutoGcRootListaKolumnCen* p, List<ImpBazaKolumnaCenEx> _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static List<ImpBazaKolumnaCenEx> AutoGcRootListaKolumnCenGet(msclr.AutoGcRootListaKolumnCen* p)
	{
		return GcRootListaKolumnCenGet((GcRootListaKolumnCen*)p);
	}

	internal static List<ImpBazaKolumnaCenEx> AutoGcRootListaKolumnCenValue(msclr.AutoGcRootListaKolumnCen* p)
	{
		return GcRootListaKolumnCenGet((GcRootListaKolumnCen*)p);
	}

	/// <summary>
	/// Every GcRoot...Free helper in this class releases the handle named by the slot and zeroes
	/// the slot. A freed slot no longer names any handle, so Get, Set and Reset need a new Init
	/// before they can use it again.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootImpBazaPakietFree(GcRootImpBazaPakiet* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	/// <summary>
	/// Every GcRoot...Get helper rebuilds the GCHandle from the stored IntPtr and casts its target,
	/// so a slot retargeted to null yields null.
	/// </summary>
	[SecuritySafeCritical]
	internal static ImpBazaPakiet GcRootImpBazaPakietGet(GcRootImpBazaPakiet* p)
	{
		return (ImpBazaPakiet)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootImpBazaInfoFree(GcRootImpBazaInfo* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static ImpBazaInfo GcRootImpBazaInfoGet(GcRootImpBazaInfo* p)
	{
		return (ImpBazaInfo)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootImporterCennikowFree(GcRootImporterCennikow* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static ImporterCennikow GcRootImporterCennikowGet(GcRootImporterCennikow* p)
	{
		return (ImporterCennikow)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootListaImporterowFree(GcRootListaImporterow* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static List<ImporterCennikow> GcRootListaImporterowGet(GcRootListaImporterow* p)
	{
		return (List<ImporterCennikow>)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootDataPoziomyFree(GcRootDataPoziomy* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static Valneza.Definitions.DbTypes.DataPoziomy GcRootDataPoziomyGet(GcRootDataPoziomy* p)
	{
		return (Valneza.Definitions.DbTypes.DataPoziomy)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootListaStringowFree(GcRootListaStringow* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static List<string> GcRootListaStringowGet(GcRootListaStringow* p)
	{
		return (List<string>)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootListaKolumnCenFree(GcRootListaKolumnCen* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static List<ImpBazaKolumnaCenEx> GcRootListaKolumnCenGet(GcRootListaKolumnCen* p)
	{
		return (List<ImpBazaKolumnaCenEx>)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	/// <summary>
	/// GCHandle is a struct, but setting Target writes the handle-table entry that the stored
	/// IntPtr names. The change is therefore visible to every later Get on the same slot, even
	/// though only a local copy is modified here.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static GcRootImpBazaInfo* GcRootImpBazaInfoSet(GcRootImpBazaInfo* p, ImpBazaInfo t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
		handle.Target = t;
		return p;
	}

	/// <summary>
	/// Every AutoGcRoot...Reset helper does nothing when the new object is the one already held, so
	/// resetting to the current object never disposes it. Otherwise it disposes the old object when
	/// it implements IDisposable and then retargets the same handle without allocating a new one.
	/// Passing null disposes the old object and leaves the slot empty.
	/// </summary>
	internal static void AutoGcRootImporterCennikowReset(msclr.AutoGcRootImporterCennikow* p, ImporterCennikow _new_ptr)
	{
		if (GcRootImporterCennikowGet((GcRootImporterCennikow*)p) != _new_ptr)
		{
			if (GcRootImporterCennikowGet((GcRootImporterCennikow*)p) != null)
			{
				IDisposable disposable = GcRootImporterCennikowGet((GcRootImporterCennikow*)p) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			GcRootImporterCennikowSet((GcRootImporterCennikow*)p, _new_ptr);
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static GcRootImporterCennikow* GcRootImporterCennikowSet(GcRootImporterCennikow* p, ImporterCennikow t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
		handle.Target = t;
		return p;
	}

	internal static void ObjectDump(CObject* p, CDumpContext* dc)
	{
	}

	internal static void ObjectAssertValid(CObject* p)
	{
	}

	/// <summary>
	/// In the memcpy_s result, 0 (success) and 80 (STRUNCATE) are both accepted, 12 (ENOMEM)
	/// becomes an MFC memory exception, and any other code, such as 22 (EINVAL) or 34 (ERANGE),
	/// becomes an invalid-argument exception.
	/// </summary>
	internal static void CheckedMemcpy(void* _S1, uint _S1max, void* _S2, uint _N)
	{
		int error = memcpy_s(_S1, _S1max, _S2, _N);
		switch (error)
		{
		case 0:
		case 80:
			break;
		case 12:
			AfxThrowMemoryException();
			break;
		default:
			AfxThrowInvalidArgException();
			break;
		}
	}

	internal static void ObjectSerialize(CObject* p, CArchive* ar)
	{
	}

	/// <summary>
	/// Stores the current time as 64-bit seconds since the epoch straight into the CTime, whose
	/// only field is that value.
	/// </summary>
	internal static CTime* CTimeConstructNow(CTime* p)
	{
		*(long*)p = _time64(null);
		return p;
	}

	internal static void OperatorDelete(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Fills the parameter block: the three ints at 0, 4 and 8 become 1, the int at 12 becomes 0,
	/// and the byte at 16 becomes 7.
	/// </summary>
	internal static void SetDefault(IMPCEN5_PARAMS* impCenParams)
	{
		*(int*)impCenParams = 1;
		*(int*)((int)impCenParams + 4) = 1;
		*(int*)((int)impCenParams + 8) = 1;
		*(int*)((int)impCenParams + 12) = 0;
		*(sbyte*)((int)impCenParams + 16) = 7;
	}

	/// <summary>
	/// Releases the importer reference at offset 1052 through the reference-counted delete. The
	/// pointer is cleared afterwards so that a second destroy does not release the same reference
	/// twice.
	/// </summary>
	internal static void RecInfoCennikaDestroy(CRecInfoCennika* p)
	{
		uint importer = (uint)(*(int*)((int)p + 1052));
		if (importer != 0)
		{
			NeXCenyDeleteImporterCennika((CImporterCennika*)importer);
			*(int*)((int)p + 1052) = 0;
		}
	}

	/// <summary>
	/// Moves the elements of pTab to the end of the target. The element pointers are copied first;
	/// only then are pTab's buffer deleted and its size (8) and capacity (12) zeroed. The elements
	/// themselves are not freed, so afterwards only the target owns them.
	/// </summary>
	internal static void InfoCennikowTabMoveFrom(CInfoCennikowTab* p, CInfoCennikowTab* pTab)
	{
		RecInfoCennikaArrayAppend((CArrayRecInfoCennika*)p, (CArrayRecInfoCennika*)pTab);
		uint data = (uint)(*(int*)((int)pTab + 4));
		if (data != 0)
		{
			DeleteArray((void*)data);
			*(int*)((int)pTab + 4) = 0;
		}
		*(int*)((int)pTab + 12) = 0;
		*(int*)((int)pTab + 8) = 0;
	}

	/// <summary>
	/// Appends the element pointers of src and returns the index of the first appended slot. For
	/// example, with p holding 2 and src holding 3, p is resized to 5, slots 2 to 4 receive the
	/// copies and 2 is returned.
	/// </summary>
	internal static int RecInfoCennikaArrayAppend(CArrayRecInfoCennika* p, CArrayRecInfoCennika* src)
	{
		// Appending an array to itself is refused before any resize, because resizing p would also
		// move the buffer that src reads from.
		if (p == src)
		{
			AfxThrowInvalidArgException();
		}
		int oldSize = *(int*)((int)p + 8);
		int startIndex = oldSize;
		RecInfoCennikaArraySetSize(p, oldSize + *(int*)((int)src + 8), -1);
		int remaining = *(int*)((int)src + 8);
		// Both buffer pointers are read after SetSize, so target points into the enlarged buffer.
		// src's buffer is untouched because src differs from p.
		CRecInfoCennika** source = *(CRecInfoCennika***)((int)src + 4);
		CRecInfoCennika** target = (CRecInfoCennika**)(startIndex * 4 + *(int*)((int)p + 4));
		if (remaining != 0)
		{
			// Null buffers are rejected only when there is something to copy; appending an empty
			// array leaves everything alone.
			if (target == null || source == null)
			{
				AfxThrowInvalidArgException();
			}
			do
			{
				remaining--;
				*(int*)target = *(int*)source;
				target = (CRecInfoCennika**)((int)target + 4);
				source = (CRecInfoCennika**)((int)source + 4);
			}while (remaining != 0);
		}
		return startIndex;
	}

	/// <summary>
	/// Same error handling as CheckedMemcpy, for memmove_s, which also allows the source and
	/// destination to overlap.
	/// </summary>
	internal static void CheckedMemmove(void* _S1, uint _S1max, void* _S2, uint _N)
	{
		int error = memmove_s(_S1, _S1max, _S2, _N);
		switch (error)
		{
		case 0:
		case 80:
			break;
		case 12:
			AfxThrowMemoryException();
			break;
		default:
			AfxThrowInvalidArgException();
			break;
		}
	}

	/// <summary>
	/// Returns 1 only when the byte at offset 1194 is 'P' (the code KonwertujTypCen gives for 1)
	/// and at least one of the flags at 1708 or 1709 is set. A 'P' with both flags clear gives 0.
	/// </summary>
	internal static int ImporterMaCenyPromocyjne(CImporterCennika* p)
	{
		int result;
		if (*(sbyte*)((int)p + 1194) == (sbyte)'P' && (*(byte*)((int)p + 1708) != 0 || *(byte*)((int)p + 1709) != 0))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Offset 16 holds a pointer to the GcRoot slot, not the slot itself, hence the extra
	/// dereference. The method returns 1 at the first column that is marked for import and has no
	/// markup; an empty column list gives 0.
	/// </summary>
	internal static int ImporterMaKolumnyCenBezNarzutu(CImporterCennika* p)
	{
		List<ImpBazaKolumnaCenEx> list = GcRootImporterCennikowGet(*(GcRootImporterCennikow**)((int)p + 16)).BazaInfo.KolumnyCen;
		foreach (ImpBazaKolumnaCenEx kolumna in list)
		{
			if (kolumna.Importowac && !kolumna.BCenaZNarz)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Mirror of ImporterMaKolumnyCenBezNarzutu that looks for imported columns with a markup.
	/// </summary>
	internal static int ImporterMaKolumnyCenZNarzutem(CImporterCennika* p)
	{
		List<ImpBazaKolumnaCenEx> list = GcRootImporterCennikowGet(*(GcRootImporterCennikow**)((int)p + 16)).BazaInfo.KolumnyCen;
		foreach (ImpBazaKolumnaCenEx kolumna in list)
		{
			if (kolumna.Importowac && kolumna.BCenaZNarz)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Increments the shared count at offset 912 and returns the same pointer.
	/// </summary>
	internal static CImporterCennika* ImporterAddRef(CImporterCennika* p)
	{
		*(int*)((int)p + 912) = *(int*)((int)p + 912) + 1;
		return p;
	}

	/// <summary>
	/// Decrements the shared count and returns the new value but never frees the object, even at
	/// zero; only NeXCenyDeleteImporterCennika frees.
	/// </summary>
	internal static int ImporterRelease(CImporterCennika* p)
	{
		*(int*)((int)p + 912) = *(int*)((int)p + 912) - 1;
		return *(int*)((int)p + 912);
	}

	/// <summary>
	/// The importer starts with the progress-callback interface, so it is passed as one. A callback
	/// result of 0 means cancel: the flag at 1720 is set to 1 and 0 is returned so the caller
	/// stops. A nonzero callback result clears the flag and returns 1.
	/// </summary>
	internal static int ImporterReportProgress(CImporterCennika* p, int position, sbyte* details)
	{
		byte anulowano = (byte)((ProgressCallbackInvoke((INativeProgressCallback*)p, position, details) == 0) ? 1 : 0);
		*(byte*)((int)p + 1720) = anulowano;
		return (anulowano == 0) ? 1 : 0;
	}

	/// <summary>
	/// Uses the same flag byte at 1720 as ImporterReportProgress, so the most recent call of either
	/// method decides the stored state.
	/// </summary>
	internal static int ImporterAddError(CImporterCennika* p, sbyte* lpszErrMsg)
	{
		byte przerwano = (byte)((AddErrorCallbackInvoke((INativeAddErrorCallback*)p, lpszErrMsg) == 0) ? 1 : 0);
		*(byte*)((int)p + 1720) = przerwano;
		return (przerwano == 0) ? 1 : 0;
	}

	/// <summary>
	/// Each ImporterTree... helper below forwards to the tree handler whose pointer sits at offset
	/// 20; with no handler set, every one returns 0 (or null for ImporterGetElementTree) instead of
	/// failing.
	/// </summary>
	internal static int ImporterTreeGoToRoot(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeGoToRoot((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeGoToNextSibling(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeGoToNextSibling((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeGoToFirstChild(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeGoToFirstChild((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeGoToParent(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeGoToParent((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeIsDummyElement(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeIsDummyElement((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeIsPozycja(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeIsPozycja((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeHasChildren(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeHasChildren((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	internal static int ImporterTreeGetElementsCount(CImporterCennika* p)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeGetElementsCount((CCjpTreeHandler*)treeHandler);
		}
		return 0;
	}

	/// <summary>
	/// The output pointer is zeroed before anything else, so callers see null on every path. The
	/// return value only reports whether the handler has a current element in its slot at offset
	/// 24.
	/// </summary>
	internal static int ImporterTreeGetElement(CImporterCennika* p, POZ_UPR_TREE_NODE** ppElementTree, TDbRecKatal* pKatalog)
	{
		*(int*)ppElementTree = 0;
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0 && GcRootCjpTreeElemGet((GcRootCjpTreeElem*)(treeHandler + 24)) != null)
		{
			return 1;
		}
		return 0;
	}

	internal static POZ_UPR_TREE_NODE* ImporterGetElementTree(CImporterCennika* p, TDbRecKatal* pKatalog)
	{
		uint treeHandler = (uint)(*(int*)((int)p + 20));
		if (treeHandler != 0)
		{
			return CjpTreeGetElementTree((CCjpTreeHandler*)treeHandler, pKatalog);
		}
		return null;
	}

	/// <summary>
	/// Releases a POZ_UPR_TREE_NODE tree depth first: the array at 524 goes through DeleteArray,
	/// the price chain at 528 (linked through 68) through delete, each child slot from 536
	/// recursively, and the node itself through free. Recursion depth equals the tree depth. A null
	/// node does nothing.
	/// </summary>
	internal static void ImporterFreeElementTree(CImporterCennika* p, POZ_UPR_TREE_NODE* pElementTree)
	{
		if (pElementTree != null)
		{
			uint data = (uint)(*(int*)((int)pElementTree + 524));
			if (data != 0)
			{
				DeleteArray((void*)data);
				*(int*)((int)pElementTree + 524) = 0;
			}
			TAB_CJP_DLA_JM* cena = *(TAB_CJP_DLA_JM**)((int)pElementTree + 528);
			if (cena != null)
			{
				TAB_CJP_DLA_JM* nastepnaCena;
				do
				{
					nastepnaCena = *(TAB_CJP_DLA_JM**)((int)cena + 68);
					delete(cena);
					cena = nastepnaCena;
				}while (nastepnaCena != null);
			}
			int index = 0;
			// The child count at 532 is read again on every pass, and each slot is zeroed after
			// its subtree is released.
			if (0 < *(int*)((int)pElementTree + 532))
			{
				POZ_UPR_TREE_NODE* child = (POZ_UPR_TREE_NODE*)((int)pElementTree + 536);
				do
				{
					ImporterFreeElementTree(p, *(POZ_UPR_TREE_NODE**)child);
					*(int*)child = 0;
					index++;
					child = (POZ_UPR_TREE_NODE*)((int)child + 4);
				}while (index < *(int*)((int)pElementTree + 532));
			}
			free(pElementTree);
		}
	}

	/// <summary>
	/// Forwards to the managed importer reached through the GcRoot pointer at offset 16.
	/// </summary>
	internal static void ImporterStopImport(CImporterCennika* p)
	{
		GcRootImporterCennikowGet(*(GcRootImporterCennikow**)((int)p + 16)).StopImport();
	}

	/// <summary>
	/// Loaded markups are copied into the array as newly allocated WSK_NARZ_INFO elements. An OK
	/// result with no markups loaded is reported as a bad-directory result, so callers never see
	/// success with an empty list.
	/// </summary>
	internal static DbRes ImporterWczytajNarzuty(CImporterCennika* p, sbyte* sciezkaPliku, CArrayWskNarzInfo* pTabWskNarzutow)
	{
		List<WskaznikNarzutu> list = null;
		ImporterCennikow importerCennikow = GcRootImporterCennikowGet(*(GcRootImporterCennikow**)((int)p + 16));
		Valneza.Definitions.DbTypes.DBRes dbRes = importerCennikow.WczytajNarzuty(new string(sciezkaPliku), ref list, false);
		if (dbRes == Valneza.Definitions.DbTypes.DBRes.OK)
		{
			if (list != null && list.Count > 0)
			{
				// The array is sized to the list count first, so every slot written below already
				// exists. Each markup value gets its own 4-byte native allocation that holds one
				// float; for example, a list of 2 values gives 2 slots and 2 allocations, which
				// the caller must release.
				WskNarzInfoArraySetSize(pTabWskNarzutow, list.Count, -1);
				for (int index = 0; index < list.Count; index++)
				{
					WSK_NARZ_INFO* info = (WSK_NARZ_INFO*)@new(4u);
					*(float*)info = list[index].Wartosc;
					*(WSK_NARZ_INFO**)(index * 4 + *(int*)((int)pTabWskNarzutow + 4)) = info;
				}
				// Here dbRes is OK, so this always yields DbRes.OK; non-OK managed results pass
				// through KonwertujDbRes below unchanged.
				return KonwertujDbRes((int)dbRes);
			}
			dbRes = Valneza.Definitions.DbTypes.DBRes.ZłyKatalog;
		}
		return KonwertujDbRes((int)dbRes);
	}

	/// <summary>
	/// Does not copy: it adds a reference to the same object and returns it, so every clone needs
	/// its own NeXCenyDeleteImporterCennika.
	/// </summary>
	internal static CImporterCennika* NeXCenyCloneImporterCennika(CImporterCennika* pOther)
	{
		*(int*)((int)pOther + 912) = *(int*)((int)pOther + 912) + 1;
		return pOther;
	}

	/// <summary>
	/// A null pointer is ignored. With count 2 the count drops to 1 and the object survives; with
	/// count 1, 0 or below, the object is destroyed and freed. An object whose count was never
	/// raised is therefore freed on its first delete.
	/// </summary>
	internal static void NeXCenyDeleteImporterCennika(CImporterCennika* pObjRef)
	{
		if (pObjRef != null)
		{
			int refCount = *(int*)((int)pObjRef + 912);
			if (refCount <= 1)
			{
				ImporterCennikaDestroy(pObjRef);
				delete(pObjRef);
			}
			else
			{
				*(int*)((int)pObjRef + 912) = refCount - 1;
			}
		}
	}

	/// <summary>
	/// Uses the same parameters as the Modbus CRC-16: start value 0xFFFF, reflected polynomial
	/// 0xA001, bytes processed low bit first, no final XOR. A length of 0 or less returns 0xFFFF;
	/// the single byte 0x01 gives 0x807E.
	/// </summary>
	internal static ushort ComputeCrc16(byte* pBuf, int len)
	{
		ushort crc = ushort.MaxValue;
		for (int index = 0; index < len; index++)
		{
			// The byte is folded into the low 8 bits before eight shift steps; each step that
			// shifts out a 1 applies the polynomial.
			crc = (ushort)(crc ^ pBuf[index]);
			for (int bit = 0; bit < 8; bit++)
			{
				int lowBit = crc & 1;
				crc = (ushort)(crc >> 1);
				if (lowBit != 0)
				{
					crc = (ushort)(crc ^ 0xA001);
				}
			}
		}
		return crc;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootCjpTreeElemFree(GcRootCjpTreeElem* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static CJPTreeElem GcRootCjpTreeElemGet(GcRootCjpTreeElem* p)
	{
		return (CJPTreeElem)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	internal static void AutoGcRootCjpTreeElemReset(msclr.AutoGcRootCjpTreeElem* p, CJPTreeElem _new_ptr)
	{
		if (GcRootCjpTreeElemGet((GcRootCjpTreeElem*)p) != _new_ptr)
		{
			if (GcRootCjpTreeElemGet((GcRootCjpTreeElem*)p) != null)
			{
				IDisposable disposable = GcRootCjpTreeElemGet((GcRootCjpTreeElem*)p) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			GcRootCjpTreeElemSet((GcRootCjpTreeElem*)p, _new_ptr);
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static GcRootCjpTreeElem* GcRootCjpTreeElemSet(GcRootCjpTreeElem* p, CJPTreeElem t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
		handle.Target = t;
		return p;
	}

	/// <summary>
	/// Bit 0 of the archive mode word (int index 6) is the MFC load flag. When storing, the count
	/// is written first; when loading, the count is read and the array resized before the elements
	/// are read, so the buffer pointer below is taken after the resize.
	/// </summary>
	internal static void IntArraySerialize(CArrayInt* p, CArchive* s)
	{
		if ((((int*)s)[6] & 1) == 0)
		{
			ArchiveWriteCount(s, (uint)((int*)p)[2]);
		}
		else
		{
			uint count = ArchiveReadCount(s);
			IntArraySetSize(p, (int)count, -1);
		}
		SerializeIntElements(s, *(int**)((int)p + 4), ((int*)p)[2]);
	}

	/// <summary>
	/// Pushes the node onto the list's free chain (its first word becomes the old free head at
	/// offset 16) and decrements the count at 12. When the count reaches zero, the head, tail and
	/// free chain are cleared and every plex block is released at once, so no node of the list
	/// remains valid.
	/// </summary>
	internal static void ListRecPozUprFreeNode(CListRecPozUpr* p, CListRecPozUpr.CNode* s)
	{
		*(int*)s = *(int*)((int)p + 16);
		*(CListRecPozUpr.CNode**)((int)p + 16) = s;
		*(int*)((int)p + 12) = *(int*)((int)p + 12) - 1;
		if (*(int*)((int)p + 12) == 0)
		{
			*(int*)((int)p + 12) = 0;
			*(int*)((int)p + 16) = 0;
			*(int*)((int)p + 8) = 0;
			*(int*)((int)p + 4) = 0;
			PlexFreeDataChain(*(CPlex**)((int)p + 20));
			*(int*)((int)p + 20) = 0;
		}
	}

	/// <summary>
	/// Transfers the raw 4-byte element values in chunks of at most 536870911 elements, which keeps
	/// the byte count (chunk * 4 = 0x7FFFFFFC at most) inside a uint. A null buffer is allowed only
	/// with a count of 0. When loading, a short read throws CArchiveException code 3, endOfFile.
	/// The other Serialize...Elements helpers here repeat this scheme for their element types.
	/// </summary>
	internal static void SerializeRecPozUprElements(CArchive* ar, REC_POZ_UPR** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((((int*)ar)[6] & 1) == 0)
		{
			uint remaining = (uint)nCount;
			REC_POZ_UPR** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				// The strict comparison means a remainder of exactly 536870911 takes the else
				// branch, which gives the same chunk size.
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				ArchiveWrite(ar, element, chunk * 4);
				remaining -= chunk;
				element = (REC_POZ_UPR**)((int)(chunk * 4) + (int)element);
			}
		}
		else
		{
			uint remaining = (uint)nCount;
			REC_POZ_UPR** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				uint size = chunk * 4;
				if (ArchiveRead(ar, element, size) != size)
				{
					AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				element = (REC_POZ_UPR**)((int)(chunk * 4) + (int)element);
			}
		}
	}

	/// <summary>
	/// Same free-list and plex release logic as ListRecPozUprFreeNode, for CListRecCen.
	/// </summary>
	internal static void ListRecCenFreeNode(CListRecCen* p, CListRecCen.CNode* s)
	{
		*(int*)s = *(int*)((int)p + 16);
		*(CListRecCen.CNode**)((int)p + 16) = s;
		*(int*)((int)p + 12) = *(int*)((int)p + 12) - 1;
		if (*(int*)((int)p + 12) == 0)
		{
			*(int*)((int)p + 12) = 0;
			*(int*)((int)p + 16) = 0;
			*(int*)((int)p + 8) = 0;
			*(int*)((int)p + 4) = 0;
			PlexFreeDataChain(*(CPlex**)((int)p + 20));
			*(int*)((int)p + 20) = 0;
		}
	}

	internal static void SerializeRecCenElements(CArchive* ar, REC_CEN** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((((int*)ar)[6] & 1) == 0)
		{
			uint remaining = (uint)nCount;
			REC_CEN** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				ArchiveWrite(ar, element, chunk * 4);
				remaining -= chunk;
				element = (REC_CEN**)((int)(chunk * 4) + (int)element);
			}
		}
		else
		{
			uint remaining = (uint)nCount;
			REC_CEN** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				uint size = chunk * 4;
				if (ArchiveRead(ar, element, size) != size)
				{
					AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				element = (REC_CEN**)((int)(chunk * 4) + (int)element);
			}
		}
	}

	internal static void SerializeIntElements(CArchive* ar, int* pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((((int*)ar)[6] & 1) == 0)
		{
			uint remaining = (uint)nCount;
			int* element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				ArchiveWrite(ar, element, chunk * 4);
				remaining -= chunk;
				element = (int*)((int)(chunk * 4) + (int)element);
			}
		}
		else
		{
			uint remaining = (uint)nCount;
			int* element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				uint size = chunk * 4;
				if (ArchiveRead(ar, element, size) != size)
				{
					AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				element = (int*)((int)(chunk * 4) + (int)element);
			}
		}
	}

	/// <summary>
	/// Types 4, 7, 16 and 22 give 0. Type 20 and all unlisted types give 1.
	/// </summary>
	internal static int ImporterDyskowCheckTypPlyty(CImporterDyskowCenowych* p)
	{
		int result = 1;
		// Offset 36 holds a pointer to the GcRoot slot of the managed disk importer, and its
		// TypPlyty chooses the result.
		switch (GcRootImporterDyskowGet(*(GcRootImporterDyskow**)((int)p + 36)).TypPlyty)
		{
		case 4:
			result = 0;
			break;
		case 7:
			result = 0;
			break;
		case 16:
			result = 0;
			break;
		case 20:
			result = 1;
			break;
		case 22:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same handle-allocation and ownership-transfer pattern as the ImpBazaInfo pair above, for
	/// ImpBazaPakiet.
	/// </summary>
	internal static msclr.AutoGcRootImpBazaPakiet* AutoGcRootImpBazaPakietInit(msclr.AutoGcRootImpBazaPakiet* p, ImpBazaPakiet _ptr)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(_ptr);
		*(void**)p = handle.ToPointer();
		return p;
	}

	internal static msclr.AutoGcRootImpBazaPakiet* AutoGcRootImpBazaPakietInit(msclr.AutoGcRootImpBazaPakiet* p, msclr.AutoGcRootImpBazaPakiet* _right)
	{
		ImpBazaPakiet impBazaPakiet = GcRootImpBazaPakietGet((GcRootImpBazaPakiet*)_right);
		GcRootImpBazaPakietSet((GcRootImpBazaPakiet*)_right, null);
		IntPtr handle = (IntPtr)GCHandle.Alloc(impBazaPakiet);
		*(void**)p = handle.ToPointer();
		return p;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootImporterDyskowFree(GcRootImporterDyskow* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static ImporterDyskowCenowych GcRootImporterDyskowGet(GcRootImporterDyskow* p)
	{
		return (ImporterDyskowCenowych)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	internal static void AutoGcRootImporterDyskowReset(msclr.AutoGcRootImporterDyskow* p, ImporterDyskowCenowych _new_ptr)
	{
		if (GcRootImporterDyskowGet((GcRootImporterDyskow*)p) != _new_ptr)
		{
			if (GcRootImporterDyskowGet((GcRootImporterDyskow*)p) != null)
			{
				IDisposable disposable = GcRootImporterDyskowGet((GcRootImporterDyskow*)p) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			GcRootImporterDyskowSet((GcRootImporterDyskow*)p, _new_ptr);
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static GcRootImporterDyskow* GcRootImporterDyskowSet(GcRootImporterDyskow* p, ImporterDyskowCenowych t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
		handle.Target = t;
		return p;
	}

	internal static void AutoGcRootImpBazaPakietReset(msclr.AutoGcRootImpBazaPakiet* p, ImpBazaPakiet _new_ptr)
	{
		if (GcRootImpBazaPakietGet((GcRootImpBazaPakiet*)p) != _new_ptr)
		{
			if (GcRootImpBazaPakietGet((GcRootImpBazaPakiet*)p) != null)
			{
				IDisposable disposable = GcRootImpBazaPakietGet((GcRootImpBazaPakiet*)p) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			GcRootImpBazaPakietSet((GcRootImpBazaPakiet*)p, _new_ptr);
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static GcRootImpBazaPakiet* GcRootImpBazaPakietSet(GcRootImpBazaPakiet* p, ImpBazaPakiet t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
		handle.Target = t;
		return p;
	}

	/// <summary>
	/// Same store/load ordering as IntArraySerialize: on load, the resize comes before the element
	/// buffer is read.
	/// </summary>
	internal static void RecInfoCennikaArraySerialize(CArrayRecInfoCennika* p, CArchive* s)
	{
		if ((((int*)s)[6] & 1) == 0)
		{
			ArchiveWriteCount(s, (uint)((int*)p)[2]);
		}
		else
		{
			uint count = ArchiveReadCount(s);
			RecInfoCennikaArraySetSize(p, (int)count, -1);
		}
		SerializeRecInfoCennikaElements(s, *(CRecInfoCennika***)((int)p + 4), ((int*)p)[2]);
	}

	/// <summary>
	/// Bounds-checked element access: any index below 0 or at or past the count at offset 8 throws
	/// an invalid-argument exception. Otherwise the method returns the slot address, so callers can
	/// write through it.
	/// </summary>
	internal static CSImpBazaPakietAPIprivate** PakietApiArrayElementAt(CArrayPakietApi* p, int nIndex)
	{
		if (nIndex < 0 || nIndex >= *(int*)((int)p + 8))
		{
			AfxThrowInvalidArgException();
			return null;
		}
		return (CSImpBazaPakietAPIprivate**)(nIndex * 4 + *(int*)((int)p + 4));
	}

	/// <summary>
	/// Same count-then-elements order as IntArraySerialize.
	/// </summary>
	internal static void PakietApiArraySerialize(CArrayPakietApi* p, CArchive* s)
	{
		if ((((int*)s)[6] & 1) == 0)
		{
			ArchiveWriteCount(s, (uint)((int*)p)[2]);
		}
		else
		{
			uint count = ArchiveReadCount(s);
			PakietApiArraySetSize(p, (int)count, -1);
		}
		SerializePakietApiElements(s, *(CSImpBazaPakietAPIprivate***)((int)p + 4), ((int*)p)[2]);
	}

	internal static void SerializeRecInfoCennikaElements(CArchive* ar, CRecInfoCennika** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((((int*)ar)[6] & 1) == 0)
		{
			uint remaining = (uint)nCount;
			CRecInfoCennika** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				ArchiveWrite(ar, element, chunk * 4);
				remaining -= chunk;
				element = (CRecInfoCennika**)((int)(chunk * 4) + (int)element);
			}
		}
		else
		{
			uint remaining = (uint)nCount;
			CRecInfoCennika** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				uint size = chunk * 4;
				if (ArchiveRead(ar, element, size) != size)
				{
					AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				element = (CRecInfoCennika**)((int)(chunk * 4) + (int)element);
			}
		}
	}

	internal static void SerializePakietApiElements(CArchive* ar, CSImpBazaPakietAPIprivate** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((((int*)ar)[6] & 1) == 0)
		{
			uint remaining = (uint)nCount;
			CSImpBazaPakietAPIprivate** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				ArchiveWrite(ar, element, chunk * 4);
				remaining -= chunk;
				element = (CSImpBazaPakietAPIprivate**)((int)(chunk * 4) + (int)element);
			}
		}
		else
		{
			uint remaining = (uint)nCount;
			CSImpBazaPakietAPIprivate** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				uint size = chunk * 4;
				if (ArchiveRead(ar, element, size) != size)
				{
					AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				element = (CSImpBazaPakietAPIprivate**)((int)(chunk * 4) + (int)element);
			}
		}
	}

	internal static void* OperatorNew(uint nSize)
	{
		return @new(nSize);
	}

	internal static int NeXCenyImpWrapGetVersion()
	{
		return 1400;
	}

	/// <summary>
	/// Same depth-first release as ImporterFreeElementTree, except that the price chain at 528 goes
	/// through FreeListeCenCJP and so is released with free.
	/// </summary>
	internal static void FreeElementTree(POZ_UPR_TREE_NODE* pTree)
	{
		if (pTree != null)
		{
			uint data = (uint)(*(int*)((int)pTree + 524));
			if (data != 0)
			{
				DeleteArray((void*)data);
				*(int*)((int)pTree + 524) = 0;
			}
			uint listaCen = (uint)(*(int*)((int)pTree + 528));
			if (listaCen != 0)
			{
				FreeListeCenCJP((TAB_CJP_DLA_JM*)listaCen);
			}
			int index = 0;
			if (0 < *(int*)((int)pTree + 532))
			{
				POZ_UPR_TREE_NODE* child = (POZ_UPR_TREE_NODE*)((int)pTree + 536);
				do
				{
					FreeElementTree(*(POZ_UPR_TREE_NODE**)child);
					*(int*)child = 0;
					index++;
					child = (POZ_UPR_TREE_NODE*)((int)child + 4);
				}while (index < *(int*)((int)pTree + 532));
			}
			free(pTree);
		}
	}

	/// <summary>
	/// Same bounds rule as PakietApiArrayElementAt, for FPBC elements.
	/// </summary>
	internal static FPBC* FpbcArrayElementAt(CArrayFpbc* p, int nIndex)
	{
		if (nIndex < 0 || nIndex >= *(int*)((int)p + 8))
		{
			AfxThrowInvalidArgException();
			return null;
		}
		return (FPBC*)(nIndex * 4 + *(int*)((int)p + 4));
	}

	/// <summary>
	/// Same count-then-elements order as IntArraySerialize, for WSK_NARZ_INFO pointers.
	/// </summary>
	internal static void WskNarzInfoArraySerialize(CArrayWskNarzInfo* p, CArchive* s)
	{
		if ((((int*)s)[6] & 1) == 0)
		{
			ArchiveWriteCount(s, (uint)((int*)p)[2]);
		}
		else
		{
			uint count = ArchiveReadCount(s);
			WskNarzInfoArraySetSize(p, (int)count, -1);
		}
		SerializeWskNarzInfoElements(s, *(WSK_NARZ_INFO***)((int)p + 4), ((int*)p)[2]);
	}

	internal static void SerializeWskNarzInfoElements(CArchive* ar, WSK_NARZ_INFO** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((((int*)ar)[6] & 1) == 0)
		{
			uint remaining = (uint)nCount;
			WSK_NARZ_INFO** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				ArchiveWrite(ar, element, chunk * 4);
				remaining -= chunk;
				element = (WSK_NARZ_INFO**)((int)(chunk * 4) + (int)element);
			}
		}
		else
		{
			uint remaining = (uint)nCount;
			WSK_NARZ_INFO** element = pElements;
			while (remaining > 0)
			{
				uint chunk;
				if (remaining < 536870911)
				{
					chunk = remaining;
				}
				else
				{
					chunk = 536870911u;
				}
				uint size = chunk * 4;
				if (ArchiveRead(ar, element, size) != size)
				{
					AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				element = (WSK_NARZ_INFO**)((int)(chunk * 4) + (int)element);
			}
		}
	}

	/// <summary>
	/// Calls the MFC try-block cleanup, which unlinks the current exception link when a guarded
	/// block ends.
	/// </summary>
	internal static void ExceptionLinkDestroy(AFX_EXCEPTION_LINK* p)
	{
		AfxTryCleanup();
	}

	internal static void WrapperAppDestroy(CGaltaDexApp* p)
	{
		WinAppDestroy((CWinApp*)p);
	}

	/// <summary>
	/// The result of the base InitInstance is ignored, so initialization always reports success.
	/// </summary>
	internal static int WrapperAppInitInstance(CGaltaDexApp* p)
	{
		WinAppInitInstance((CWinApp*)p);
		return 1;
	}

	internal static uint WinAppGetRecoveryPingInterval(CWinApp* p)
	{
		return 5000u;
	}

	internal static void* WinAppGetRecoveryParameter(CWinApp* p)
	{
		return null;
	}

	internal static uint WinAppGetRecoveryFlags(CWinApp* p)
	{
		return 0u;
	}

	/// <summary>
	/// The Supports... helpers mask one bit of the restart-support flags at offset 172 and return
	/// that bit, not 1. With flags 0x24, this helper returns 32 and WinAppSupportsAutosaveAtRestart
	/// returns 4, so callers must test for nonzero.
	/// </summary>
	internal static int WinAppSupportsRestoreAutosaveAtRestart(CWinApp* p)
	{
		return *(int*)((int)p + 172) & 32;
	}

	internal static int WinAppSupportsReopenPreviousFilesAtRestart(CWinApp* p)
	{
		return *(int*)((int)p + 172) & 16;
	}

	internal static int WinAppSupportsAutosaveAtInterval(CWinApp* p)
	{
		return *(int*)((int)p + 172) & 8;
	}

	internal static int WinAppSupportsAutosaveAtRestart(CWinApp* p)
	{
		return *(int*)((int)p + 172) & 4;
	}

	internal static int WinAppSupportsApplicationRecovery(CWinApp* p)
	{
		return *(int*)((int)p + 172) & 2;
	}

	internal static int WinAppSupportsRestartManager(CWinApp* p)
	{
		return *(int*)((int)p + 172) & 1;
	}

	/// <summary>
	/// Allocates the 4-byte private block and puts a handle with a null target into it. The flag
	/// makes the finally block delete the block if GCHandle.Alloc throws. If the allocation returns
	/// null, the handler's private pointer is simply stored as null.
	/// </summary>
	internal static CNeXImporCenHandler* ImporCenHandlerConstruct(CNeXImporCenHandler* p)
	{
		CSNeXImporCenHandlerPrivate* allocated = (CSNeXImporCenHandlerPrivate*)@new(4u);
		bool constructed = false;
		CSNeXImporCenHandlerPrivate* handlerPrivate;
		try
		{
			if (allocated != null)
			{
				IntPtr handle = (IntPtr)GCHandle.Alloc(null);
				*(void**)allocated = handle.ToPointer();
				handlerPrivate = allocated;
				constructed = true;
			}
			else
			{
				handlerPrivate = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(allocated);
			}
		}
		*(CSNeXImporCenHandlerPrivate**)p = handlerPrivate;
		return p;
	}

	/// <summary>
	/// Builds a new list on every call, so callers may change it without affecting other callers.
	/// </summary>
	internal static List<Valneza.Ceny.Importer.FDBC> ListaImportowanychDyskowCenowych()
	{
		List<Valneza.Ceny.Importer.FDBC> list = new List<Valneza.Ceny.Importer.FDBC>();
		list.Add(Valneza.Ceny.Importer.FDBC.FD_CENY_TEXT_FIXED_LENGTH);
		list.Add(Valneza.Ceny.Importer.FDBC.FD_CENY_EXCEL);
		list.Add(Valneza.Ceny.Importer.FDBC.FD_CENY_MAGAZYNOWE);
		list.Add(Valneza.Ceny.Importer.FDBC.FD_CENY_RMS);
		list.Add(Valneza.Ceny.Importer.FDBC.FD_CENY_TEXT_FIXED_LENGTH_UNICODE);
		return list;
	}

	/// <summary>
	/// Same Free and Get pattern as the other GcRoot slots, for the handler and format-list roots.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void GcRootImportCennHandlerFree(GcRootImportCennHandler* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void GcRootListaFormatowFree(GcRootListaFormatow* p)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	internal static List<Valneza.Definitions.DbCeny.FPBC> GcRootListaFormatowGet(GcRootListaFormatow* p)
	{
		return (List<Valneza.Definitions.DbCeny.FPBC>)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	[SecuritySafeCritical]
	internal static ImportCennHandler GcRootImportCennHandlerGet(GcRootImportCennHandler* p)
	{
		return (ImportCennHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
	}

	/// <summary>
	/// The root at 28 becomes the current element at 24; the root slot keeps it.
	/// </summary>
	internal static int CjpTreeGoToRoot(CCjpTreeHandler* p)
	{
		GcRootCjpTreeElem* root = (GcRootCjpTreeElem*)((int)p + 28);
		CJPTreeElem value = GcRootCjpTreeElemGet(root);
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		AutoGcRootCjpTreeElemReset((msclr.AutoGcRootCjpTreeElem*)current, value);
		// The sibling index becomes 0 when a current element exists. Otherwise it stays -1, and a
		// negative index means no position.
		int index = -1;
		if (GcRootCjpTreeElemGet(current) != null)
		{
			index = 0;
		}
		*(int*)((int)p + 20) = index;
		// The index stack (buffer at 4, size at 8, capacity at 12) is emptied, so after returning
		// to the root CjpTreeGoToParent has nothing to pop and returns 0.
		uint data = (uint)(*(int*)((int)p + 4));
		if (data != 0)
		{
			DeleteArray((void*)data);
			*(int*)((int)p + 4) = 0;
		}
		*(int*)((int)p + 12) = 0;
		*(int*)((int)p + 8) = 0;
		int result;
		if (*(int*)((int)p + 20) < 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Moves to the next child of the current element's parent. For example, at index 1 of a parent
	/// with 3 children it moves to index 2 and returns 1; at index 2 it stays put and returns 0.
	/// With no position, no current element, no parent (as at the root) or no child list, nothing
	/// changes and 0 is returned.
	/// </summary>
	internal static int CjpTreeGoToNextSibling(CCjpTreeHandler* p)
	{
		int result = 0;
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		if (*(int*)((int)p + 20) >= 0 && GcRootCjpTreeElemGet(current) != null)
		{
			CJPTreeElem parent = GcRootCjpTreeElemGet(current)._parent;
			if (parent != null)
			{
				List<CJPTreeElem> list = parent.liscie;
				if (list != null)
				{
					// The index is updated before the element slot, and only when the bound check
					// passes, so the two never disagree.
					int nextIndex = *(int*)((int)p + 20) + 1;
					if (list.Count > nextIndex)
					{
						*(int*)((int)p + 20) = nextIndex;
						CJPTreeElem value = parent.liscie[nextIndex];
						AutoGcRootCjpTreeElemReset((msclr.AutoGcRootCjpTreeElem*)current, value);
						result = 1;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Needs at least one entry on the index stack (size at offset 8); with an empty stack it
	/// returns 0 and leaves the cursor unchanged. Otherwise the popped sibling index is restored
	/// first and the current element becomes its _parent.
	/// </summary>
	internal static int CjpTreeGoToParent(CCjpTreeHandler* p)
	{
		int result;
		if (*(int*)((int)p + 8) > 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
			return result;
		}
		*(int*)((int)p + 20) = IdxStackPop((CIdxStack*)p);
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		CJPTreeElem value = GcRootCjpTreeElemGet(current)._parent;
		AutoGcRootCjpTreeElemReset((msclr.AutoGcRootCjpTreeElem*)current, value);
		return result;
	}

	/// <summary>
	/// A current element with no data also counts as a dummy; having no current element at all
	/// gives 0.
	/// </summary>
	internal static int CjpTreeIsDummyElement(CCjpTreeHandler* p)
	{
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		int result;
		if (GcRootCjpTreeElemGet(current) != null && (GcRootCjpTreeElemGet(current).dane == null || GcRootCjpTreeElemGet(current).dane.IsDummyParent))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 only when the current element has data whose RecType is Pozycja.
	/// </summary>
	internal static int CjpTreeIsPozycja(CCjpTreeHandler* p)
	{
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		int result;
		if (GcRootCjpTreeElemGet(current) != null && GcRootCjpTreeElemGet(current).dane != null && GcRootCjpTreeElemGet(current).dane.RecType == RecCenTyp.Pozycja)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 only for a current element whose child list exists and is not empty.
	/// </summary>
	internal static int CjpTreeHasChildren(CCjpTreeHandler* p)
	{
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		int result;
		if (GcRootCjpTreeElemGet(current) != null && GcRootCjpTreeElemGet(current).liscie != null && GcRootCjpTreeElemGet(current).liscie.Count > 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// A missing current element and an unset ElementsCount both give 0, so 0 does not distinguish
	/// "no count" from "zero elements".
	/// </summary>
	internal static int CjpTreeGetElementsCount(CCjpTreeHandler* p)
	{
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		int result;
		if (GcRootCjpTreeElemGet(current) != null && GcRootCjpTreeElemGet(current).ElementsCount.HasValue)
		{
			result = GcRootCjpTreeElemGet(current).ElementsCount.Value;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Saves the cursor (index to 52, index stack to the copy at 32, current element to the slot at
	/// 56), builds the tree, and then restores the cursor, because the build can move it. The
	/// restore happens only when the saved index was 0 or more; after a build that started with no
	/// position, the cursor stays wherever the build left it.
	/// </summary>
	internal static POZ_UPR_TREE_NODE* CjpTreeGetElementTree(CCjpTreeHandler* p, TDbRecKatal* pKatalog)
	{
		int value = *(int*)((int)p + 20);
		*(int*)((int)p + 52) = value;
		IdxStackCopy((CIdxStack*)((int)p + 32), (CIdxStack*)p);
		GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
		CJPTreeElem currentElem = GcRootCjpTreeElemGet(current);
		GcRootCjpTreeElem* saved = (GcRootCjpTreeElem*)((int)p + 56);
		// Reset disposes the element previously held in the saved slot when that element differs
		// and implements IDisposable.
		AutoGcRootCjpTreeElemReset((msclr.AutoGcRootCjpTreeElem*)saved, currentElem);
		POZ_UPR_TREE_NODE* result = CjpTreeBuildElementTree(p, pKatalog);
		int savedIndex = *(int*)((int)p + 52);
		if (savedIndex >= 0)
		{
			*(int*)((int)p + 20) = savedIndex;
			IdxStackCopy((CIdxStack*)p, (CIdxStack*)((int)p + 32));
			CJPTreeElem savedElem = GcRootCjpTreeElemGet(saved);
			// Putting the saved element back likewise disposes whatever current element the build
			// left behind, if it differs and is IDisposable.
			AutoGcRootCjpTreeElemReset((msclr.AutoGcRootCjpTreeElem*)current, savedElem);
		}
		return result;
	}

	/// <summary>
	/// The search always starts from the root slot at offset 28, whatever the cursor's position,
	/// and does not move the cursor.
	/// </summary>
	internal static CJPTreeElem CjpTreeFindElement(CCjpTreeHandler* p, CStringArray* elemPodst)
	{
		CJPTreeElem value = GcRootCjpTreeElemGet((GcRootCjpTreeElem*)((int)p + 28));
		return CjpTreeFindElement(p, value, elemPodst);
	}
}
