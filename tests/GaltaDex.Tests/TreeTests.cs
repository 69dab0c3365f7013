/*
 * Builds a managed price tree (folders with positions, plus one element without data) and drives
 * the native cursor over it through the importer. The tree handler's pointer lives at importer
 * +20, and the current element is a GC root at handler +24. Navigation moves that current element.
 * Export copies names, child counts and per-unit prices into POZ_UPR_TREE_NODE structs. Path
 * search finds an element by its names.
 */
using Valneza.Ceny.Importer;
using Valneza.Ceny.Importer.RekordyDanych;
using Xunit;

public unsafe class TreeTests
{
	/// <summary>
	/// Each position gets two units: "m" with cena to cena + 3, and "mb" with cena × 10 followed by
	/// zeros.
	/// </summary>
	private static CJPTreeElem Pozycja(string nazwa, double cena)
	{
		RecCenPozycjaCJP pozycja = new RecCenPozycjaCJP { Nazwa = nazwa };
		pozycja.CenyJm.Add(new CenaJm { Jm = "m", Ceny = new[] { cena, cena + 1, cena + 2, cena + 3 } });
		pozycja.CenyJm.Add(new CenaJm { Jm = "mb", Ceny = new[] { cena * 10, 0, 0, 0 } });
		return new CJPTreeElem(pozycja);
	}

	// Cennik > (Rury > (Rura PE, Kolano), Zawory > (Zawór kulowy), an element without data).
	private static CImporterCennika* Importer()
	{
		CJPTreeElem drzewo = new CJPTreeElem(new RecCenForlderCJP { Nazwa = "Cennik" },
			new CJPTreeElem(new RecCenForlderCJP { Nazwa = "Rury" }, Pozycja("Rura PE", 1), Pozycja("Kolano", 5)),
			new CJPTreeElem(new RecCenForlderCJP { Nazwa = "Zawory" }, Pozycja("Zawór kulowy", 8)),
			new CJPTreeElem(null));
		// Only the root carries a count. An element without one reports 0, as the leaf check in
		// Nawigacja shows.
		drzewo.ElementsCount = 7;
		return Host.Importer(new ImporterCennikow { Drzewo = drzewo });
	}

	private static CCjpTreeHandler* Handler(CImporterCennika* p)
	{
		return *(CCjpTreeHandler**)((int)p + 20);
	}

	private static string Biezacy(CImporterCennika* p)
	{
		// Returns null when there is no current element or it has no data.
		return Module1.GcRootCjpTreeElemGet((GcRootCjpTreeElem*)((int)Handler(p) + 24))?.dane?.Nazwa;
	}

	[Fact]
	public void Nawigacja()
	{
		CImporterCennika* p = Importer();
		POZ_UPR_TREE_NODE* element;
		// Before GoToRoot there is no current element. At the root, both the next sibling and the
		// parent are missing.
		Assert.Equal(0, Module1.ImporterTreeGetElement(p, &element, null));
		Assert.Equal(1, Module1.ImporterTreeGoToRoot(p));
		Assert.Equal(0, Module1.ImporterTreeGoToNextSibling(p));
		Assert.Equal(0, Module1.ImporterTreeGoToParent(p));
		Assert.Equal(7, Module1.ImporterTreeGetElementsCount(p));
		Assert.Equal(1, Module1.ImporterTreeGoToFirstChild(p));
		Assert.Equal("Rury", Biezacy(p));
		Assert.Equal(1, Module1.ImporterTreeHasChildren(p));
		Assert.Equal(0, Module1.ImporterTreeIsPozycja(p));
		Assert.Equal(1, Module1.ImporterTreeGoToFirstChild(p));
		Assert.Equal(1, Module1.ImporterTreeIsPozycja(p));
		Assert.Equal(0, Module1.ImporterTreeHasChildren(p));
		// A leaf has no first child, and the cursor stays on it, so the next call moves to its
		// sibling.
		Assert.Equal(0, Module1.ImporterTreeGoToFirstChild(p));
		Assert.Equal(0, Module1.ImporterTreeGetElementsCount(p));
		Assert.Equal(1, Module1.ImporterTreeGoToNextSibling(p));
		Assert.Equal("Kolano", Biezacy(p));
		Assert.Equal(0, Module1.ImporterTreeGoToNextSibling(p));
		Assert.Equal(1, Module1.ImporterTreeGoToParent(p));
		Assert.Equal("Rury", Biezacy(p));
		// From Rury the cursor goes to Zawory and then to the element without data. That element
		// counts as dummy, not as a position.
		Assert.Equal(1, Module1.ImporterTreeGoToNextSibling(p));
		Assert.Equal(1, Module1.ImporterTreeGoToNextSibling(p));
		Assert.Equal(1, Module1.ImporterTreeIsDummyElement(p));
		Assert.Equal(0, Module1.ImporterTreeIsPozycja(p));
		Assert.Equal(1, Module1.ImporterTreeGoToParent(p));
		Assert.Equal("Cennik", Biezacy(p));
		Assert.Equal(0, Module1.ImporterTreeIsDummyElement(p));
		Assert.Equal(0, Module1.ImporterTreeGoToParent(p));
		Assert.Equal(1, Module1.ImporterTreeGoToRoot(p));
		Assert.Equal(1, Module1.ImporterTreeGetElement(p, &element, null));
		Module1.NeXCenyDeleteImporterCennika(p);

		p = Host.Importer(new ImporterCennikow());
		// Without a tree, GoToRoot fails and export returns null.
		Assert.Equal(0, Module1.ImporterTreeGoToRoot(p));
		Assert.True(Module1.ImporterGetElementTree(p, null) == null);
		Module1.NeXCenyDeleteImporterCennika(p);
	}

	[Fact]
	public void EksportPoddrzewa()
	{
		CImporterCennika* p = Importer();
		Module1.ImporterTreeGoToRoot(p);
		Module1.ImporterTreeGoToFirstChild(p);
		POZ_UPR_TREE_NODE* rury = Module1.ImporterGetElementTree(p, null);
		// The name is at 0, the child count at +532 and the price list at +528, which is null for
		// a folder. Child pointers start at +536, so +540 is the second child, Kolano.
		Assert.Equal("Rury", new string((sbyte*)rury));
		Assert.Equal(2, *(int*)((int)rury + 532));
		Assert.Equal(0, *(int*)((int)rury + 528));
		int kolano = *(int*)((int)rury + 540);
		Assert.Equal("Kolano", new string((sbyte*)kolano));
		Assert.Equal(0, *(int*)(kolano + 532));
		int cena = *(int*)(kolano + 528);
		Assert.Equal("m", new string((sbyte*)cena));
		Assert.Equal(new[] { 5.0, 6, 7, 8 }, new[] { *(double*)(cena + 28), *(double*)(cena + 36), *(double*)(cena + 44), *(double*)(cena + 52) });
		// The next unit is reached through +68, and 0 ends the list.
		cena = *(int*)(cena + 68);
		Assert.Equal("mb", new string((sbyte*)cena));
		Assert.Equal(50.0, *(double*)(cena + 28));
		Assert.Equal(0, *(int*)(cena + 68));
		// The first unit's name and prices are also copied into the position's own fields.
		Assert.Equal("m", new string((sbyte*)(kolano + 189)));
		Assert.Equal(new[] { 5.0, 6, 7, 8 }, new[] { *(double*)(kolano + 476), *(double*)(kolano + 484), *(double*)(kolano + 492), *(double*)(kolano + 500) });
		// The cursor is back where it was, with its parent stack.
		Assert.Equal("Rury", Biezacy(p));
		// Moving to the parent succeeds from Rury, so the export restored the parent stack as well
		// as the current element.
		Assert.Equal(1, Module1.ImporterTreeGoToParent(p));
		Module1.ImporterFreeElementTree(p, rury);

		POZ_UPR_TREE_NODE* cennik = Module1.ImporterGetElementTree(p, null);
		Assert.Equal(3, *(int*)((int)cennik + 532));
		// The third child is the element without data, and it is exported with an empty name.
		Assert.Equal("", new string(*(sbyte**)((int)cennik + 544)));
		Module1.FreeElementTree(cennik);
		Module1.NeXCenyDeleteImporterCennika(p);
	}

	[Fact]
	public void SzukaniePoSciezce()
	{
		CImporterCennika* p = Importer();
		CStringArray* sciezka = Module1.StringArrayConstruct((CStringArray*)Module1.OperatorNew((uint)sizeof(CStringArray)));
		Module1.StringArraySetAtGrow(sciezka, 0, Host.Ansi("RURY"));
		Module1.StringArraySetAtGrow(sciezka, 1, Host.Ansi("kolano"));
		Module1.ImporterTreeGoToRoot(p);
		// The search runs with the cursor at the root and ignores case: "RURY" and "kolano" find
		// Kolano. An unknown last name gives null.
		Assert.Equal("Kolano", Module1.CjpTreeFindElement(Handler(p), sciezka).dane.Nazwa);
		Module1.StringArraySetAtGrow(sciezka, 1, Host.Ansi("Trójnik"));
		Assert.Null(Module1.CjpTreeFindElement(Handler(p), sciezka));
		Module1.StringArrayDestroy(sciezka);
		Module1.OperatorDelete(sciezka);
		Module1.NeXCenyDeleteImporterCennika(p);
	}
}
