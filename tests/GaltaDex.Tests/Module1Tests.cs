/*
 * Tests Module1's free helpers on raw native memory. These include the code conversions between
 * managed and native enums, MFC array append, move, index and serialize, and list node freeing
 * over CPlex blocks. They also cover checked copies, GC root handles, record destruction against
 * the importer reference count, tree node sizes, unit price copying, parameter defaults and the
 * application object's restart flags. Most structs are calloc'ed and filled at fixed byte offsets,
 * so the tests depend on the 32-bit layout.
 */
using System;
using System.Runtime.InteropServices;
using Valneza.Ceny.Importer;
using Valneza.Definitions.DbCeny;
using Xunit;

public unsafe class Module1Tests
{
	[Fact]
	public void KonwersjaKodow()
	{
		// KonwertujDbRes maps 0 to OK, 7 and 9 to BrakPliku, and 8 to NieZnalezionoJmNarzut. Both
		// 10 and the unknown 99 fall back to ZłyPlik.
		Assert.Equal(DbRes.OK, Module1.KonwertujDbRes(0));
		Assert.Equal(DbRes.BrakPliku, Module1.KonwertujDbRes(7));
		Assert.Equal(DbRes.BrakPliku, Module1.KonwertujDbRes(9));
		Assert.Equal(DbRes.NieZnalezionoJmNarzut, Module1.KonwertujDbRes(8));
		Assert.Equal(DbRes.ZłyPlik, Module1.KonwertujDbRes(10));
		Assert.Equal(DbRes.ZłyPlik, Module1.KonwertujDbRes(99));
		Assert.Equal(DBKOMA.FDBC.cfNone, Module1.KonwertujFDBC(21));
		Assert.Equal(DBKOMA.FDBC.cfBazaTextowa, Module1.KonwertujFDBC(22));
		// Codes 41 and 42 both map to cfbNone, 43 maps to cfbDIHI and 51 maps to
		// cfbTabelaFixedLengthUnicode.
		Assert.Equal(FPBC.cfbNone, Module1.KonwertujFPBC(41));
		Assert.Equal(FPBC.cfbNone, Module1.KonwertujFPBC(42));
		Assert.Equal(FPBC.cfbDIHI, Module1.KonwertujFPBC(43));
		Assert.Equal(FPBC.cfbTabelaFixedLengthUnicode, Module1.KonwertujFPBC(51));
		Assert.Equal((sbyte)'E', Module1.KonwertujTypCen(0));
		Assert.Equal((sbyte)'P', Module1.KonwertujTypCen(1));
		Assert.Equal((sbyte)'A', Module1.KonwertujTypCen(2));
		Assert.Equal(KOD_ZAKRESU_CENY.KZC_POKAZ_CENE_DOLNEGO_ZAKRESU, Module1.KonwertujKodZakresuCeny(KodZakresuCeny.CenaPierwszegoZakresu));
		Assert.Equal(KOD_ZAKRESU_CENY.KZC_CENA_Z_WZORCA, Module1.KonwertujKodZakresuCeny(KodZakresuCeny.CenaZWzorca));
		Assert.Equal(KOD_ZAKRESU_CENY.KZC_CENA_WG_RABATU, Module1.KonwertujKodZakresuCeny(KodZakresuCeny.CenaWgRabatu));
		// A value outside the managed enum maps to KZC_BRAK_CENY.
		Assert.Equal(KOD_ZAKRESU_CENY.KZC_BRAK_CENY, Module1.KonwertujKodZakresuCeny((KodZakresuCeny)9));
	}

	[Fact]
	public void TabliceMfc()
	{
		int* tablica = Host.Tablica(5);
		int* druga = Host.Tablica(16, 32);
		// As with MFC Append, the result is the old size: {5} plus {16, 32} returns 1.
		Assert.Equal(1, Module1.RecInfoCennikaArrayAppend((CArrayRecInfoCennika*)tablica, (CArrayRecInfoCennika*)druga));
		Assert.Equal(new[] { 5, 16, 32 }, Host.Elementy(tablica));
		// Appending an array to itself throws ArgumentException and leaves the contents as they
		// were.
		Assert.Throws<ArgumentException>(() => Module1.RecInfoCennikaArrayAppend((CArrayRecInfoCennika*)tablica, (CArrayRecInfoCennika*)tablica));
		Assert.Equal(new[] { 5, 16, 32 }, Host.Elementy(tablica));

		int* cel = Host.Tablica(1);
		// MoveFrom appends the source elements after the target's own, giving {1} plus {5, 16,
		// 32}. It then zeroes the source's data pointer, size and capacity at +4, +8 and +12.
		Module1.InfoCennikowTabMoveFrom((CInfoCennikowTab*)cel, (CInfoCennikowTab*)tablica);
		Assert.Equal(new[] { 1, 5, 16, 32 }, Host.Elementy(cel));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { tablica[1], tablica[2], tablica[3] });

		// ElementAt returns a pointer to the element: index 2 of {1, 5, 16, 32} is 16. Index 4
		// (equal to the size) and index -1 both throw ArgumentException.
		Assert.Equal(16, *(int*)Module1.PakietApiArrayElementAt((CArrayPakietApi*)cel, 2));
		Assert.Throws<ArgumentException>(() => Module1.PakietApiArrayElementAt((CArrayPakietApi*)cel, 4));
		Assert.Equal(32, *(int*)Module1.FpbcArrayElementAt((CArrayFpbc*)cel, 3));
		Assert.Throws<ArgumentException>(() => Module1.FpbcArrayElementAt((CArrayFpbc*)cel, -1));

		// The pointers 8 and 12 are only stored, never dereferenced. Add returns each new index, 0
		// and then 1.
		CListaImporterowCennikow* lista = (CListaImporterowCennikow*)Module1.PtrArrayConstruct((CPtrArray*)Module1.OperatorNew(20u));
		Assert.Equal(0, Module1.ListaImporterowAdd(lista, (CImporterCennika*)8));
		Assert.Equal(1, Module1.ListaImporterowAdd(lista, (CImporterCennika*)12));
		Assert.Equal(2, Module1.ListaImporterowGetCount(lista));
		Assert.Equal(new[] { 8, 12 }, Host.Elementy((int*)lista));
	}

	[Fact]
	public void SerializacjaTablic()
	{
		int* liczby = Host.Tablica(1, 2, 3);
		int* rekordy = Host.Tablica(4, 5);
		int* pakiety = Host.Tablica(6);
		int* narzuty = Host.Tablica(7, 8, 9, 10);
		// The archive starts zeroed and is written first. The four arrays go into it in this order
		// and must be read back in the same order.
		CArchive* archiwum = (CArchive*)Module1.calloc(1u, (uint)sizeof(CArchive));
		Module1.IntArraySerialize((CArrayInt*)liczby, archiwum);
		Module1.RecInfoCennikaArraySerialize((CArrayRecInfoCennika*)rekordy, archiwum);
		Module1.PakietApiArraySerialize((CArrayPakietApi*)pakiety, archiwum);
		Module1.WskNarzInfoArraySerialize((CArrayWskNarzInfo*)narzuty, archiwum);

		*(int*)((int)archiwum + 24) = 1;
		int* wczytane = Host.Tablica(99);
		Module1.IntArraySerialize((CArrayInt*)wczytane, archiwum);
		Assert.Equal(new[] { 1, 2, 3 }, Host.Elementy(wczytane));
		Module1.RecInfoCennikaArraySerialize((CArrayRecInfoCennika*)wczytane, archiwum);
		Assert.Equal(new[] { 4, 5 }, Host.Elementy(wczytane));
		Module1.PakietApiArraySerialize((CArrayPakietApi*)wczytane, archiwum);
		Assert.Equal(new[] { 6 }, Host.Elementy(wczytane));
		Module1.WskNarzInfoArraySerialize((CArrayWskNarzInfo*)wczytane, archiwum);
		Assert.Equal(new[] { 7, 8, 9, 10 }, Host.Elementy(wczytane));

		// An archive that ends inside the elements.
		*(int*)((int)archiwum + 8) = 0;
		*(int*)((int)archiwum + 12) = 10;
		// m_cause 3 is MFC's CArchiveException::endOfFile.
		Assert.Equal(3, Assert.Throws<CArchiveException>(() => Module1.IntArraySerialize((CArrayInt*)wczytane, archiwum)).m_cause);
	}

	[Fact]
	public void WezlyList()
	{
		// The test's offsets give the list a head at +4, a tail at +8, a count at +12, a free list
		// at +16 and the block chain at +20. Each PlexCreate chains one block of two 12-byte
		// nodes, and the first node lies at block+4, after the chain link.
		CListRecPozUpr* lista = (CListRecPozUpr*)Module1.calloc(1u, 28u);
		CPlex* blok = Module1.PlexCreate((CPlex**)((int)lista + 20), 2u, 12u);
		Module1.PlexCreate((CPlex**)((int)lista + 20), 2u, 12u);
		CListRecPozUpr.CNode* pierwszy = (CListRecPozUpr.CNode*)((int)blok + 4);
		*(int*)((int)lista + 4) = (int)pierwszy;
		*(int*)((int)lista + 8) = (int)pierwszy + 12;
		*(int*)((int)lista + 12) = 2;
		// Freeing one of two nodes puts it on the free list, drops the count from 2 to 1 and keeps
		// the blocks.
		Module1.ListRecPozUprFreeNode(lista, pierwszy);
		Assert.Equal((int)pierwszy, *(int*)((int)lista + 16));
		Assert.Equal(1, *(int*)((int)lista + 12));
		Assert.NotEqual(0, *(int*)((int)lista + 20));
		// Freeing the last node brings the count to 0, and all five fields, including the block
		// chain, end up zero.
		Module1.ListRecPozUprFreeNode(lista, (CListRecPozUpr.CNode*)((int)pierwszy + 12));
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { *(int*)((int)lista + 4), *(int*)((int)lista + 8), *(int*)((int)lista + 12), *(int*)((int)lista + 16), *(int*)((int)lista + 20) });

		// A single-block CListRecCen with one node behaves the same way: after its only node is
		// freed, the free list and block chain are both 0.
		CListRecCen* ceny = (CListRecCen*)Module1.calloc(1u, 28u);
		blok = Module1.PlexCreate((CPlex**)((int)ceny + 20), 1u, 12u);
		*(int*)((int)ceny + 12) = 1;
		Module1.ListRecCenFreeNode(ceny, (CListRecCen.CNode*)((int)blok + 4));
		Assert.Equal(new[] { 0, 0 }, new[] { *(int*)((int)ceny + 16), *(int*)((int)ceny + 20) });
	}

	[Fact]
	public void KopiowanieZKontrola()
	{
		int* bufor = stackalloc int[4] { 1, 2, 3, 4 };
		int* cel = stackalloc int[4];
		// The arguments are the destination, its size in bytes, the source and the byte count. A
		// destination of 8 bytes for a 16-byte copy throws ArgumentException.
		Module1.CheckedMemcpy(cel, 16u, bufor, 16u);
		Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { cel[0], cel[1], cel[2], cel[3] });
		Assert.Throws<ArgumentException>(() => Module1.CheckedMemcpy(cel, 8u, bufor, 16u));
		// The regions overlap. Shifting 12 bytes one int to the right turns {1, 2, 3, 4} into {1,
		// 1, 2, 3}.
		Module1.CheckedMemmove(bufor + 1, 12u, bufor, 12u);
		Assert.Equal(new[] { 1, 1, 2, 3 }, new[] { bufor[0], bufor[1], bufor[2], bufor[3] });
		Assert.Throws<ArgumentException>(() => Module1.CheckedMemmove(bufor + 1, 8u, bufor, 12u));
	}

	/// <summary>
	/// Implements IDisposable so the test can see when a root disposes the object it held.
	/// </summary>
	private class Pakiet : ImpBazaPakiet, IDisposable
	{
		internal bool Zwolniony;

		public void Dispose()
		{
			Zwolniony = true;
		}
	}

	[Fact]
	public void KorzenieZarzadzane()
	{
		msclr.AutoGcRootImpBazaPakiet korzen;
		Pakiet pierwszy = new Pakiet();
		Pakiet drugi = new Pakiet();
		Module1.AutoGcRootImpBazaPakietInit(&korzen, pierwszy);
		Assert.Same(pierwszy, Module1.AutoGcRootImpBazaPakietGet(&korzen));
		// Resetting to the object already held does not dispose it. Resetting to a different
		// object disposes the old one.
		Module1.AutoGcRootImpBazaPakietReset(&korzen, pierwszy);
		Assert.False(pierwszy.Zwolniony);
		Module1.AutoGcRootImpBazaPakietReset(&korzen, drugi);
		Assert.True(pierwszy.Zwolniony);
		Assert.Same(drugi, Module1.AutoGcRootImpBazaPakietGet(&korzen));

		msclr.AutoGcRootImpBazaPakiet przeniesiony;
		// Initializing from another root moves the object: the source then yields null.
		Module1.AutoGcRootImpBazaPakietInit(&przeniesiony, &korzen);
		Assert.Same(drugi, Module1.AutoGcRootImpBazaPakietGet(&przeniesiony));
		Assert.Null(Module1.AutoGcRootImpBazaPakietGet(&korzen));
		// Freeing a moved-from root zeroes its first int, the handle slot.
		Module1.GcRootImpBazaPakietFree((GcRootImpBazaPakiet*)&korzen);
		Assert.Equal(0, *(int*)&korzen);
		Module1.GcRootImpBazaPakietFree((GcRootImpBazaPakiet*)&przeniesiony);
	}

	[Fact]
	public void RekordyITabele()
	{
		// The importer starts at count 1, and the two AddRefs raise it to 3. The record holds the
		// importer pointer at +1052.
		CImporterCennika* importer = Host.Importer(new ImporterCennikow());
		Module1.ImporterAddRef(importer);
		Module1.ImporterAddRef(importer);
		CRecInfoCennika* rekord = (CRecInfoCennika*)Module1.calloc(1u, (uint)sizeof(CRecInfoCennika));
		*(int*)((int)rekord + 1052) = (int)importer;
		Module1.RecInfoCennikaDestroy(rekord);
		Module1.RecInfoCennikaDestroy(rekord);
		// Only one of the two Destroy calls released: the count went from 3 to 2.
		Assert.Equal(2, Module1.ImporterGetRefCount(importer));
		*(int*)((int)rekord + 1052) = (int)importer;
		// With the pointer stored again, the deleting call with flag 1 releases once more, from 2
		// to 1.
		Module1.RecInfoCennikaDelete(rekord, 1u);
		Assert.Equal(1, Module1.ImporterGetRefCount(importer));

		CTabRecRMSKART* karty = Module1.ImporterGetTabRecRmsKart(importer);
		*Module1.MapWordToPtrAt((CMapWordToPtr*)karty, 5) = (void*)1;
		*Module1.MapWordToPtrAt((CMapWordToPtr*)karty, 9) = (void*)2;
		Assert.Equal(2, Module1.TabRecRmsKartGetCount(karty));
		Assert.True(Module1.TabRecRmsKartGetStartPosition(karty) != null);
		// This delete drops the count from 1 to 0 and destroys the importer along with its map.
		Module1.NeXCenyDeleteImporterCennika(importer);

		// The size is 536 + 4·max(n, 1), with child pointers from +536. For example, 3 children
		// give 536 + 12 = 548, and 0 children still reserve one slot, giving 540.
		Assert.Equal(540, Module1.TreeNodeSize(0));
		Assert.Equal(540, Module1.TreeNodeSize(1));
		Assert.Equal(548, Module1.TreeNodeSize(3));

		// From the offsets used, the layout is: unit at 0 (21 bytes), a 4-byte text at 21, four
		// doubles at 28 to 52, a 5-byte text at 60 and the next pointer at 68.
		TAB_CJP_DLA_JM* cena = (TAB_CJP_DLA_JM*)Module1.calloc(1u, 72u);
		Module1.lstrcpynA((sbyte*)cena, "kg", 21);
		Module1.lstrcpynA((sbyte*)((int)cena + 21), "abc", 4);
		Module1.lstrcpynA((sbyte*)((int)cena + 60), "PLN1", 5);
		for (int i = 0; i < 4; i++)
		{
			*(double*)((int)cena + 28 + i * 8) = i + 1.5;
		}
		REC_POZ_UPR* pozycja = (REC_POZ_UPR*)Module1.calloc(1u, 524u);
		// The unit is copied to 189, the 4-byte text to 210, the last text to 508, and the four
		// prices to 476 through 500 of the position.
		Module1.UstawCenyDlaJm(pozycja, cena);
		Assert.Equal(new[] { "kg", "abc", "PLN1" }, new[] { new string((sbyte*)((int)pozycja + 189)), new string((sbyte*)((int)pozycja + 210)), new string((sbyte*)((int)pozycja + 508)) });
		Assert.Equal(new[] { 1.5, 2.5, 3.5, 4.5 }, new[] { *(double*)((int)pozycja + 476), *(double*)((int)pozycja + 484), *(double*)((int)pozycja + 492), *(double*)((int)pozycja + 500) });
		Module1.free(pozycja);

		TAB_CEN_CJP_ZAKRESOW* zakresy = null;
		// This builds a two-link chain of ranges, with the next range at +136 and the price list
		// at +132. The head is built last, and cena is then linked behind the head's price entry
		// through its +68 pointer.
		for (int i = 0; i < 2; i++)
		{
			TAB_CEN_CJP_ZAKRESOW* zakres = (TAB_CEN_CJP_ZAKRESOW*)Module1.calloc(1u, 140u);
			*(int*)((int)zakres + 136) = (int)zakresy;
			*(int*)((int)zakres + 132) = (int)Module1.calloc(1u, 72u);
			zakresy = zakres;
		}
		*(int*)(*(int*)((int)zakresy + 132) + 68) = (int)cena;
		Module1.FreeListeCenCjpZakresow(zakresy);
	}

	[Fact]
	public void PozostaleIAplikacja()
	{
		IMPCEN5_PARAMS* parametry = (IMPCEN5_PARAMS*)Module1.calloc(1u, 20u);
		Module1.SetDefault(parametry);
		// SetDefault fills the five ints with 1, 1, 1, 0, 7.
		Assert.Equal(new[] { 1, 1, 1, 0, 7 }, new[] { ((int*)parametry)[0], ((int*)parametry)[1], ((int*)parametry)[2], ((int*)parametry)[3], ((int*)parametry)[4] });

		long przed = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		CTime czas;
		Module1.CTimeConstructNow(&czas);
		// CTime holds 64-bit Unix seconds, which must fall between the two readings around the
		// constructor.
		Assert.InRange(*(long*)&czas, przed, DateTimeOffset.UtcNow.ToUnixTimeSeconds());

		CNeXImporCenHandler handler;
		Module1.ImporCenHandlerConstruct(&handler);
		// The handler's first field points at a GCHandle value. Its target starts as null, and the
		// test frees the handle itself.
		GCHandle uchwyt = GCHandle.FromIntPtr((IntPtr)(**(int**)&handler));
		Assert.Null(uchwyt.Target);
		uchwyt.Free();

		// The list holds the five FDBC values in declaration order.
		Assert.Equal(new[] { FDBC.FD_CENY_TEXT_FIXED_LENGTH, FDBC.FD_CENY_EXCEL, FDBC.FD_CENY_MAGAZYNOWE, FDBC.FD_CENY_RMS, FDBC.FD_CENY_TEXT_FIXED_LENGTH_UNICODE }, Module1.ListaImportowanychDyskowCenowych().ToArray());

		// The memory is sized for CGaltaDexApp, although it is constructed as a CWinApp named
		// "GaltaDex".
		CWinApp* aplikacja = Module1.WinAppConstruct((CWinApp*)Module1.OperatorNew((uint)sizeof(CGaltaDexApp)), Host.Ansi("GaltaDex"));
		Assert.Equal(1, Module1.WrapperAppInitInstance((CGaltaDexApp*)aplikacja));
		*(int*)((int)aplikacja + 172) = 0x2A;
		// 0x2A is 32 + 8 + 2, and each Supports call returns only its own bit: 32 for restore
		// autosave, 8 for autosave at interval and 2 for application recovery. The others give 0.
		Assert.Equal(new[] { 32, 0, 8, 0, 2, 0 }, new[] { Module1.WinAppSupportsRestoreAutosaveAtRestart(aplikacja), Module1.WinAppSupportsReopenPreviousFilesAtRestart(aplikacja), Module1.WinAppSupportsAutosaveAtInterval(aplikacja), Module1.WinAppSupportsAutosaveAtRestart(aplikacja), Module1.WinAppSupportsApplicationRecovery(aplikacja), Module1.WinAppSupportsRestartManager(aplikacja) });
		Assert.Equal(5000u, Module1.WinAppGetRecoveryPingInterval(aplikacja));
		Assert.True(Module1.WinAppGetRecoveryParameter(aplikacja) == null);
		Assert.Equal(0u, Module1.WinAppGetRecoveryFlags(aplikacja));
		// Because the object was constructed in place, it is destroyed and then its memory is
		// freed separately.
		Module1.WrapperAppDestroy((CGaltaDexApp*)aplikacja);
		Module1.OperatorDelete(aplikacja);
	}
}
