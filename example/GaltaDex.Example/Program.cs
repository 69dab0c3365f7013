// Plays the native host's part: starts the DLL's application object, builds a managed importer as
// the maker's importer would after reading a price list, and calls the wrapper at each step.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Valneza.Ceny.Importer;
using Valneza.Ceny.Importer.RekordyDanych;

internal static unsafe class Program
{
	/// <summary>
	/// Cdecl matches the delegate* unmanaged[Cdecl] types that ProgressCallbackInvoke and
	/// AddErrorCallbackInvoke use to call vtable slots 0 and 1. The self argument receives the
	/// CImporterCennika pointer.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int Progress(void* self, int position, sbyte* details);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int AddError(void* self, sbyte* message);

	/// <summary>
	/// These delegates are held in static readonly fields, so they stay reachable for the whole
	/// run. The function pointers taken from them below are valid only while the delegates are
	/// alive.
	/// </summary>
	private static readonly Progress progress = (self, position, details) =>
	{
		Console.WriteLine("  progress {0}%: {1}", position, new string(details));
		// ProgressCallbackInvoke passes whatever this returns straight back to its caller in the
		// wrapper.
		return 1;
	};

	private static readonly AddError addError = (self, message) =>
	{
		Console.WriteLine("  error: {0}", new string(message));
		return 1;
	};

	/// <summary>
	/// Each call allocates a new zero-terminated ANSI copy of the string in unmanaged memory, using
	/// StringToHGlobalAnsi.
	/// </summary>
	private static sbyte* Ansi(string s)
	{
		return (sbyte*)Marshal.StringToHGlobalAnsi(s);
	}

	/// <summary>
	/// Each unit gets exactly four prices, because CjpTreeBuildElementTree copies indexes 0 to 3
	/// into each TAB_CJP_DLA_JM. For cena 4.2 the prices are about 4.2, 5.166, 3.78 and 4.62.
	/// </summary>
	private static CJPTreeElem Pozycja(string nazwa, string jm, double cena, string jm2, double cena2)
	{
		RecCenPozycjaCJP pozycja = new RecCenPozycjaCJP { Nazwa = nazwa };
		pozycja.CenyJm.Add(new CenaJm { Jm = jm, Ceny = new[] { cena, cena * 1.23, cena * 0.9, cena * 1.1 } });
		pozycja.CenyJm.Add(new CenaJm { Jm = jm2, Ceny = new[] { cena2, cena2 * 1.23, cena2 * 0.9, cena2 * 1.1 } });
		return new CJPTreeElem(pozycja);
	}

	/// <summary>
	/// Walks the node layout that CjpTreeBuildElementTree builds: the name at 0, the first unit
	/// price at 528 chained through offset 68, the child count at 532 and the child pointers from
	/// 536. Pointers are read as int, so this follows the 32-bit layout.
	/// </summary>
	private static void Drukuj(POZ_UPR_TREE_NODE* node, string wciecie)
	{
		Console.Write("{0}{1}", wciecie, new string((sbyte*)node));
		// The chain ends at a zero next pointer, which calloc leaves in the last unit. A node
		// without prices already has 0 at 528.
		for (int cena = *(int*)((int)node + 528); cena != 0; cena = *(int*)(cena + 68))
		{
			// The unit name is at 0, followed by the four doubles at 28, 36, 44 and 52.
			Console.Write("  [{0}: {1} {2} {3} {4}]", new string((sbyte*)cena), *(double*)(cena + 28), *(double*)(cena + 36), *(double*)(cena + 44), *(double*)(cena + 52));
		}
		Console.WriteLine();
		for (int index = 0; index < *(int*)((int)node + 532); index++)
		{
			// Each level of recursion adds two spaces of indent.
			Drukuj(*(POZ_UPR_TREE_NODE**)((int)node + 536 + index * 4), wciecie + "  ");
		}
	}

	private static void Main(string[] args)
	{
		// CGaltaDexApp and CWinApp are both 176 bytes, so WinAppConstruct's memset of
		// sizeof(CWinApp) covers exactly this allocation.
		CGaltaDexApp* app = (CGaltaDexApp*)Module1.OperatorNew((uint)sizeof(CGaltaDexApp));
		Module1.WinAppConstruct((CWinApp*)app, Ansi("GaltaDex"));
		Console.WriteLine("InitInstance: {0}", Module1.WrapperAppInitInstance(app));

		ImporterCennikow importer = new ImporterCennikow { NazwaCennika = "Cennik instalacji", FormatPliku = 11, TypCen = 1, CenyBazowe = true };
		importer.BazaInfo.KolumnyCen.Add(new ImpBazaKolumnaCenEx { Importowac = true });
		importer.BazaInfo.KolumnyCen.Add(new ImpBazaKolumnaCenEx { BCenaZNarz = true });
		// Builds a root folder with three children: Rury with two positions, an empty folder
		// Zawory, and an element with null data. The null-data element gets no name copied into
		// its exported node, and CjpTreeFindElement skips it.
		importer.Drzewo = new CJPTreeElem(new RecCenForlderCJP { Nazwa = "Cennik" },
			new CJPTreeElem(new RecCenForlderCJP { Nazwa = "Rury" }, Pozycja("Rura PE 32", "m", 4.2, "mb", 4.5), Pozycja("Kolano 90", "szt", 3.1, "op", 28)),
			new CJPTreeElem(new RecCenForlderCJP { Nazwa = "Zawory" }),
			new CJPTreeElem(null));

		// ImporterCennikaConstruct zeroes the object, so its vtable pointer at offset 0 stays null
		// until the host writes its own table below. No callback may be triggered before that.
		CImporterCennika* p = Module1.ImporterCennikaConstruct((CImporterCennika*)Module1.OperatorNew((uint)sizeof(CImporterCennika)), importer);
		// The table has two 4-byte slots, in the order ProgressCallbackInvoke and
		// AddErrorCallbackInvoke index them: slot 0 is progress and slot 1 is addError.
		int* vtable = (int*)Module1.OperatorNew(8u);
		vtable[0] = (int)Marshal.GetFunctionPointerForDelegate(progress);
		vtable[1] = (int)Marshal.GetFunctionPointerForDelegate(addError);
		*(int**)p = vtable;
		Console.WriteLine("Price list: {0}, format {1}, base prices {2}, markup prices {3}, promotional {4}", new string(Module1.ImporterGetNazwaCennika(p)), Module1.ImporterGetFormatPliku(p), Module1.ImporterMaCenyBazowe(p), Module1.ImporterMaCenyNarzutowe(p), Module1.ImporterMaCenyPromocyjne(p));
		Console.WriteLine("Price columns without markup: {0}, with markup: {1}", Module1.ImporterMaKolumnyCenBezNarzutu(p), Module1.ImporterMaKolumnyCenZNarzutem(p));
		// ImporterDyskowConstruct copies the three texts and two numbers and roots the managed
		// object at offset 36. The texts left unset are null and become empty strings.
		CImporterDyskowCenowych* dysk = Module1.ImporterDyskowConstruct((CImporterDyskowCenowych*)Module1.OperatorNew((uint)sizeof(CImporterDyskowCenowych)), new ImporterDyskowCenowych { PierwszyTekst = "Płyta cenowa", TypPlyty = 4 });
		Console.WriteLine("Disc importer {0}: type check {1}", new string(Module1.ImporterDyskowGetPierwszyTekst(dysk)), Module1.ImporterDyskowCheckTypPlyty(dysk));
		// ImporterDyskowDestroy reads the strings and the root held in this memory, so it must run
		// before OperatorDelete frees it.
		Module1.ImporterDyskowDestroy(dysk);
		Module1.OperatorDelete(dysk);

		Console.WriteLine("Tree:");
		// Walks the tree in preorder: it descends to the first child when there is one, otherwise
		// climbs until a sibling exists, and stops once GoToParent returns 0. For example, after
		// Kolano 90 NextSibling fails, so the cursor climbs to Rury, and Rury's sibling Zawory is
		// printed next at the shallower indent.
		bool dalej = Module1.ImporterTreeGoToRoot(p) != 0;
		string wciecie = "  ";
		while (dalej)
		{
			POZ_UPR_TREE_NODE* element = Module1.ImporterGetElementTree(p, null);
			string rodzaj = (Module1.ImporterTreeIsDummyElement(p) != 0) ? "dummy" : (Module1.ImporterTreeIsPozycja(p) != 0) ? "position" : "folder";
			Console.WriteLine("{0}{1} ({2})", wciecie, new string((sbyte*)element), rodzaj);
			Module1.ImporterFreeElementTree(p, element);
			if (Module1.ImporterTreeGoToFirstChild(p) != 0)
			{
				wciecie += "  ";
				continue;
			}
			while (dalej && Module1.ImporterTreeGoToNextSibling(p) == 0)
			{
				dalej = Module1.ImporterTreeGoToParent(p) != 0;
				wciecie = wciecie.Substring(2);
			}
		}
		// Back at the root, the exported node holds the whole tree, as Drukuj shows by following
		// the child pointers.
		Module1.ImporterTreeGoToRoot(p);
		POZ_UPR_TREE_NODE* drzewo = Module1.ImporterGetElementTree(p, null);
		Console.WriteLine("Exported tree:");
		Drukuj(drzewo, "  ");
		Module1.FreeElementTree(drzewo);
		// The path names differ in case from the tree's names. The three-argument
		// CjpTreeFindElement matches each level with lstrcmpiA.
		CStringArray* sciezka = Module1.StringArrayConstruct((CStringArray*)Module1.OperatorNew((uint)sizeof(CStringArray)));
		Module1.StringArraySetAtGrow(sciezka, 0, Ansi("rury"));
		Module1.StringArraySetAtGrow(sciezka, 1, Ansi("KOLANO 90"));
		// Offset 20 holds the tree handler that ImporterCennikaConstruct created because Drzewo
		// was set. If no element matches, ?. makes the line print an empty name.
		Console.WriteLine("Found rury/KOLANO 90: {0}", Module1.CjpTreeFindElement(*(CCjpTreeHandler**)((int)p + 20), sciezka)?.dane.Nazwa);
		Module1.StringArrayDestroy(sciezka);
		Module1.OperatorDelete(sciezka);

		// The callbacks print their own lines first, because the arguments are evaluated before
		// WriteLine writes.
		Console.WriteLine("Report progress: {0}", Module1.ImporterReportProgress(p, 50, Ansi("Wczytywanie pozycji")));
		Console.WriteLine("Add error: {0}", Module1.ImporterAddError(p, Ansi("Nieznana jednostka")));
		Module1.ImporterStopImport(p);
		// The flag is read from the managed importer itself, the same object that
		// ImporterCennikaConstruct rooted at offset 16.
		Console.WriteLine("Import stopped: {0}", importer.ImportZatrzymany);
		// With no argument, a two-line sample file is written into a new random temporary
		// directory. A path given as an argument is read as it is.
		string plik = (args.Length > 0) ? args[0] : Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "narzuty.txt");
		if (args.Length == 0)
		{
			File.WriteAllText(plik, "Materiały 15\nRobocizna 30\n");
		}
		// calloc zeroes the array header, so the array starts with no buffer and size 0. As in
		// ArraySetSize, the size is read at 8 and the buffer at 4, and each element is a pointer
		// through which a float is read.
		CArrayWskNarzInfo* narzuty = (CArrayWskNarzInfo*)Module1.calloc(1u, (uint)sizeof(CArrayWskNarzInfo));
		Console.WriteLine("Markups from {0}: {1}", plik, Module1.ImporterWczytajNarzuty(p, Ansi(plik), narzuty));
		for (int i = 0; i < *(int*)((int)narzuty + 8); i++)
		{
			Console.WriteLine("  markup {0}", **(float**)(i * 4 + *(int*)((int)narzuty + 4)));
		}
		CImporterCennika* klon = Module1.NeXCenyCloneImporterCennika(p);
		Console.WriteLine("Clone: reference count {0}", Module1.ImporterGetRefCount(klon));
		Module1.NeXCenyDeleteImporterCennika(klon);
		Module1.NeXCenyDeleteImporterCennika(p);
		Console.WriteLine("Clone and importer deleted");
		// The table is freed only after both deletes, since the importer's offset 0 points into it
		// until the importer is gone.
		Module1.OperatorDelete(vtable);
		// As with the disc importer, the destroy call runs before the memory is freed.
		Module1.WrapperAppDestroy(app);
		Module1.OperatorDelete(app);
	}
}
