// The wrapper's own native types, sized from the offsets Module1 reads (32-bit layout).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Offsets known from ImporterCennikaConstruct: [0] host vtable pointer, [16] root of the managed
/// importer, [20] tree handler or null, [80] CMapWordToPtr, [912] an int set to 1, [916] price list
/// name, [1194] price type byte, [1708] and [1709] base and markup flags, [1712] file format, and
/// [1716] a second CStringA ending at 1720.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1724)]
[NativeCppClass]
internal struct CImporterCennika
{
}

/// <summary>
/// Holds three CStringA at 0, 4 and 8, and ints at 20 and 32. At 36 is the GcRootImporterDyskow
/// pointer, whose 4 bytes end exactly at 40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct CImporterDyskowCenowych
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CListaImporterowCennikow
{
}

/// <summary>
/// Like CArrayInt, CArrayPakietApi and CArrayWskNarzInfo, this array is resized through
/// ArraySetSize. That function treats it as [4] buffer, [8] size, [12] capacity and [16] grow-by,
/// with 4-byte elements.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CArrayRecInfoCennika
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CInfoCennikowTab
{
}

/// <summary>
/// Also serves as the base of CIdxStack, and as the two CCjpTreeHandler fields at 0 and 32 that
/// CjpTreeHandlerDestroy empties by setting their size to 0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CArrayInt
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CArrayPakietApi
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CArrayFpbc
{
}

/// <summary>
/// Element i is a pointer, and the example reads a float through it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CArrayWskNarzInfo
{
}

/// <summary>
/// A stack of ints over the CArrayInt layout. Push grows the size by one and stores at the end. Pop
/// only lowers the size at 8, so the buffer keeps its capacity until the size is set to 0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CIdxStack
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CTabRecRMSKART
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CListaRecPozUpr
{
}

/// <summary>
/// Layout: [0] the stack of parent indexes, [20] the index within the parent, [32] a second 20-byte
/// int array. With the roots at 24, 28 and 56, the object ends at 60.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
[NativeCppClass]
internal struct CCjpTreeHandler
{
}

/// <summary>
/// Begins with a REC_POZ_UPR, since UstawCenyDlaJm receives the node cast to that type. The 540
/// bytes leave room for one child pointer at 536. CjpTreeBuildElementTree instead allocates each
/// node with TreeNodeSize(childsCnt); for Rury's two children, the pointers sit at 536 and 540.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 540)]
[NativeCppClass]
internal struct POZ_UPR_TREE_NODE
{
}

[StructLayout(LayoutKind.Sequential, Size = 524)]
[NativeCppClass]
internal struct REC_POZ_UPR
{
}

[StructLayout(LayoutKind.Sequential, Size = 788)]
[NativeCppClass]
internal struct REC_INFCEN
{
}

/// <summary>
/// Layout: [0] unit name of up to 20 chars, four doubles from 28 to 59, and [68] the next unit or
/// 0, ending at 72.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
internal struct TAB_CJP_DLA_JM
{
}

[StructLayout(LayoutKind.Sequential, Size = 140)]
[NativeCppClass]
internal struct TAB_CEN_CJP_ZAKRESOW
{
}

[StructLayout(LayoutKind.Sequential, Size = 1056)]
[NativeCppClass]
internal struct CRecInfoCennika
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct IMPCEN5_PARAMS
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct CNeXImporCenHandler
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct CSNeXImporCenHandlerPrivate
{
}

/// <summary>
/// Has the same 176 bytes as CWinApp, so it can be passed to WinAppConstruct, which zeroes
/// sizeof(CWinApp).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 176)]
[NativeCppClass]
internal struct CGaltaDexApp
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct REC_CEN
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct WSK_NARZ_INFO
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct TDbRecKatal
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct CSImpBazaPakietAPIprivate
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CListRecPozUpr
{
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	internal struct CNode
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CListRecCen
{
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	internal struct CNode
	{
	}
}

/// <summary>
/// Each GcRoot holds one GCHandle as a pointer; ImporterDyskowConstruct writes handle.ToPointer()
/// into it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootImporterCennikow
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootImporterDyskow
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootImpBazaPakiet
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootImpBazaInfo
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootCjpTreeElem
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootListaStringow
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootListaKolumnCen
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootListaImporterow
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootListaFormatow
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootImportCennHandler
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootDataPoziomy
{
}

/// <summary>
/// Members are numbered 0, 1, 2 and so on by position, so inserting or reordering one changes the
/// number of every later member.
/// </summary>
internal enum FPBC
{
	cfbNone,
	cfbBazaArkusz,
	cfbBazaDbf,
	cfbBazaExce,
	cfbBazaM,
	cfbBazaSimple,
	cfbBazaText,
	cfbBazaTIoM,
	cfbBazaWin,
	cfbCennikBazM,
	cfbCennikBazRm,
	cfbCennikExcel,
	cfbCennikGIB,
	cfbCennikGmw,
	cfbCennikGrosik,
	cfbCennikGrosikFormat,
	cfbCennikHTMLtable,
	cfbCennikIXbase,
	cfbCennikKatis,
	cfbCennikNeXTEL,
	cfbCennikNeXTEL_XML,
	cfbCennikP2Me,
	cfbCennikP2Pl,
	cfbCennikPmg,
	cfbCennikSHK,
	cfbCennikStdmag,
	cfbCennikSubiekt,
	cfbCenikPlus,
	cfbAxon,
	cfbTabelaM,
	cfbTabelaTxt,
	cfbTabelaDbf,
	cfbTabelaWin,
	cfbTabelaImEx,
	cfbTablePlusExport,
	cfbTabelaDIADY,
	cfbTabelaIoM,
	cfbDIADY_PLU,
	cfbDiadyM,
	cfbAtService,
	cfbBazaSpecjalna,
	cfbDIHI,
	cfbDIHI_DB6,
	cfbUstDraledorPLU,
	cfbUstDraledorZPX,
	cfbTestoAgent,
	cfbHomAgent,
	cfbSantPlus,
	cfbTabelaFixedLengthWindows1250,
	cfbTabelaFixedLengthUnicode,
}

internal enum KOD_ZAKRESU_CENY
{
	KZC_POKAZ_CENE_DOLNEGO_ZAKRESU,
	KZC_CENA_Z_WZORCA,
	KZC_CENA_WG_RABATU,
	KZC_BRAK_CENY,
}

internal enum DbRes
{
	OK,
	ZłyFormatWyjątek,
	ZłyKatalog,
	ZłyCiąg,
	BrakPliku,
	ZłyPlik,
	PrzerwanyNarzut,
	NieZnalezionoJmNarzut,
}

namespace DBKOMA
{
	internal enum FDBC
	{
		cfNone,
		cfAxon,
		cfBazaM,
		cfCenBazM,
		cfCenBazRm,
		cfDbfBaza,
		cfExcelBaza,
		cfRmsBaza,
		cfSimBaza,
		cfWinBaza,
		cfTableGdi,
		cfTableImExport,
		cfTablePlusExport,
		cfTableDiady,
		cfTableTxt,
		cfTableDbf,
		cfTableWin,
		cfTableM,
		cfTableIoM,
		cfDiadyPlu,
		cfDiadyM,
		cfBazaTextowa,
	}
}

namespace msclr
{
	/// <summary>
	/// The msclr roots are also one pointer in size. ImporterCennikaConstruct stores an
	/// AutoGcRootImporterCennikow, which ImporterCennikaDestroy frees as a GcRootImporterCennikow.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootCjpTreeElem
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootDataPoziomy
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootImpBazaInfo
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootImpBazaPakiet
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootImporterCennikow
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootImporterDyskow
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootListaImporterow
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootListaKolumnCen
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct AutoGcRootListaStringow
	{
	}
}

namespace Native.NativeContainer
{
	// Native interfaces that the host implements: a vtable pointer at [0], slot 0 progress, slot 1 addError.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct INativeProgressCallback
	{
	}

	// Extends INativeProgressCallback, so one vtable serves both.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct INativeAddErrorCallback
	{
	}
}
