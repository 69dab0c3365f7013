/*
 * Tests the native CImporterCennika wrapper around a managed ImporterCennikow. The getters should
 * read the managed fields on each call, and reference counting should release the managed object
 * on the last delete. Progress and error calls should reach the host callbacks, StopImport should
 * reach the managed importer, markups should load into an MFC array, and the disk importer wrapper
 * should expose its fields. Each test that uses Host.Importer ends with
 * NeXCenyDeleteImporterCennika.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Valneza.Ceny.Importer;
using Xunit;

public unsafe class ImporterTests
{
	[Fact]
	public void StanZImporteraZarzadzanego()
	{
		// FormatPliku 11 maps to FPBC.cfbCennikExcel, and TypCen 1 converts to 'P' (see
		// KonwertujTypCen in Module1Tests).
		CImporterCennika* p = Host.Importer(new ImporterCennikow { NazwaCennika = "Cennik hurtowy", TypCen = 1, FormatPliku = 11, CenyBazowe = true });
		Assert.Equal("Cennik hurtowy", new string(Module1.ImporterGetNazwaCennika(p)));
		Assert.Equal(FPBC.cfbCennikExcel, Module1.ImporterGetFormatPliku(p));
		Assert.Equal(1, Module1.ImporterMaCenyBazowe(p));
		Assert.Equal(0, Module1.ImporterMaCenyNarzutowe(p));
		// This gives 1 because the price type is 'P' and CenyBazowe is set.
		Assert.Equal(1, Module1.ImporterMaCenyPromocyjne(p));
		// The converted price-type character sits at byte 274 of the info struct.
		Assert.Equal((sbyte)'P', *(sbyte*)((int)Module1.ImporterGetInfoCennika(p) + 274));
		Assert.Equal("", new string(Module1.ImporterGetOstatniBlad(p)));
		// The RMS card table starts empty: its count is 0 and it has no start position.
		Assert.Equal(0, Module1.TabRecRmsKartGetCount(Module1.ImporterGetTabRecRmsKart(p)));
		Assert.True(Module1.TabRecRmsKartGetStartPosition(Module1.ImporterGetTabRecRmsKart(p)) == null);
		Module1.NeXCenyDeleteImporterCennika(p);

		// Promotional prices need price type 'P' and base or markup prices.
		p = Host.Importer(new ImporterCennikow { TypCen = 1 });
		Assert.Equal(0, Module1.ImporterMaCenyPromocyjne(p));
		Module1.NeXCenyDeleteImporterCennika(p);
		// TypCen 0 converts to 'E', so markup prices alone do not give promotional prices.
		p = Host.Importer(new ImporterCennikow { TypCen = 0, CenyNarzutowe = true });
		Assert.Equal(0, Module1.ImporterMaCenyPromocyjne(p));
		Module1.NeXCenyDeleteImporterCennika(p);
	}

	/// <summary>
	/// NoInlining keeps the local cennik out of LicznikReferencji's frame. Zyje then sees only the
	/// reference that the native object holds.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static CImporterCennika* Utworz(out WeakReference importer)
	{
		ImporterCennikow cennik = new ImporterCennikow();
		importer = new WeakReference(cennik);
		return Host.Importer(cennik);
	}

	private static bool Zyje(WeakReference importer)
	{
		// Collecting, running finalizers, then collecting again also reclaims objects that become
		// unreachable only after finalization.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		return importer.IsAlive;
	}

	[Fact]
	public void LicznikReferencji()
	{
		CImporterCennika* p = Utworz(out WeakReference importer);
		// Clone returns the same pointer and raises the count from 1 to 2. AddRef raises it to 3,
		// Release returns 2 and the delete leaves 1.
		Assert.True(Module1.NeXCenyCloneImporterCennika(p) == p);
		Assert.Equal(2, Module1.ImporterGetRefCount(p));
		Module1.ImporterAddRef(p);
		Assert.Equal(2, Module1.ImporterRelease(p));
		Module1.NeXCenyDeleteImporterCennika(p);
		// The object still exists at count 1, so reading its count after the delete is valid.
		Assert.Equal(1, Module1.ImporterGetRefCount(p));
		Assert.True(Zyje(importer));
		// The last delete destroys: the managed importer is no longer held.
		Module1.NeXCenyDeleteImporterCennika(p);
		Assert.False(Zyje(importer));
	}

	[Fact]
	public void KolumnyCen()
	{
		ImporterCennikow importer = new ImporterCennikow();
		ImpBazaKolumnaCenEx bezNarzutu = new ImpBazaKolumnaCenEx { Importowac = true };
		ImpBazaKolumnaCenEx zNarzutem = new ImpBazaKolumnaCenEx { BCenaZNarz = true };
		importer.BazaInfo.KolumnyCen.Add(bezNarzutu);
		importer.BazaInfo.KolumnyCen.Add(zNarzutem);
		CImporterCennika* p = Host.Importer(importer);
		// One imported column has no markup and the column with markup is not imported, so the
		// result is 1 for no markup and 0 for markup.
		Assert.Equal(1, Module1.ImporterMaKolumnyCenBezNarzutu(p));
		Assert.Equal(0, Module1.ImporterMaKolumnyCenZNarzutem(p));
		// Flipping Importowac on the same managed objects flips both answers without rebuilding
		// the wrapper, which shows the flags are read on each call.
		bezNarzutu.Importowac = false;
		zNarzutem.Importowac = true;
		Assert.Equal(0, Module1.ImporterMaKolumnyCenBezNarzutu(p));
		Assert.Equal(1, Module1.ImporterMaKolumnyCenZNarzutem(p));
		Module1.NeXCenyDeleteImporterCennika(p);
	}

	[Fact]
	public void PostepIBledyPrzezHosta()
	{
		CImporterCennika* p = Host.Importer(new ImporterCennikow { FormatPliku = 11 });
		Host.Wywolania.Clear();
		// Both callbacks return Odpowiedz, and the wrapper passes it through unchanged: 1 first,
		// then 0.
		Host.Odpowiedz = 1;
		Assert.Equal(1, Module1.ImporterReportProgress(p, 40, Host.Ansi("Wczytywanie")));
		Assert.Equal(1, Module1.ImporterAddError(p, Host.Ansi("Zła cena")));
		Host.Odpowiedz = 0;
		Assert.Equal(0, Module1.ImporterReportProgress(p, 50, Host.Ansi("Stop")));
		Assert.Equal(0, Module1.ImporterAddError(p, Host.Ansi("Przerwij")));
		Host.Odpowiedz = 1;
		// Progress calls are logged as "position details" and errors as the bare message, in call
		// order.
		Assert.Equal(new[] { "40 Wczytywanie", "Zła cena", "50 Stop", "Przerwij" }, Host.Wywolania);
		Assert.Equal(FPBC.cfbCennikExcel, Module1.ImporterGetFormatPliku(p));
		Module1.NeXCenyDeleteImporterCennika(p);
	}

	[Fact]
	public void StopINarzuty()
	{
		ImporterCennikow importer = new ImporterCennikow();
		CImporterCennika* p = Host.Importer(importer);
		Module1.ImporterStopImport(p);
		Assert.True(importer.ImportZatrzymany);
		string katalog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(katalog);
		// The blank line is skipped, so the file yields two markups, 10 and 20.
		File.WriteAllText(Path.Combine(katalog, "narzuty.txt"), "10\n\n20\n");
		File.WriteAllText(Path.Combine(katalog, "pusty.txt"), "");
		int* narzuty = Host.Tablica();
		// The wrapper fills an empty MFC array. Each element is a pointer to a struct that starts
		// with the float value, as the dereference below shows.
		Assert.Equal(DbRes.OK, Module1.ImporterWczytajNarzuty(p, Host.Ansi(Path.Combine(katalog, "narzuty.txt")), (CArrayWskNarzInfo*)narzuty));
		int[] elementy = Host.Elementy(narzuty);
		Assert.Equal(new[] { 10f, 20f }, new[] { *(float*)elementy[0], *(float*)elementy[1] });
		// An existing but empty file is reported as DbRes.ZłyKatalog.
		Assert.Equal(DbRes.ZłyKatalog, Module1.ImporterWczytajNarzuty(p, Host.Ansi(Path.Combine(katalog, "pusty.txt")), (CArrayWskNarzInfo*)narzuty));
		Assert.Equal(DbRes.BrakPliku, Module1.ImporterWczytajNarzuty(p, Host.Ansi(Path.Combine(katalog, "brak.txt")), (CArrayWskNarzInfo*)narzuty));
		Directory.Delete(katalog, true);
		Module1.NeXCenyDeleteImporterCennika(p);
	}

	[Fact]
	public void ImporterDyskow()
	{
		ImporterDyskowCenowych dysk = new ImporterDyskowCenowych { PierwszyTekst = "Płyta", DrugiTekst = "2024", TrzeciTekst = "Hurt", PierwszaLiczba = 7, DrugaLiczba = 9, TypPlyty = 4 };
		// The disk importer is constructed in place in OperatorNew memory, so it is released below
		// with ImporterDyskowDestroy followed by OperatorDelete.
		CImporterDyskowCenowych* p = Module1.ImporterDyskowConstruct((CImporterDyskowCenowych*)Module1.OperatorNew((uint)sizeof(CImporterDyskowCenowych)), dysk);
		Assert.Equal("Płyta", new string(Module1.ImporterDyskowGetPierwszyTekst(p)));
		Assert.Equal("2024", new string(Module1.ImporterDyskowGetDrugiTekst(p)));
		Assert.Equal("Hurt", new string(Module1.ImporterDyskowGetTrzeciTekst(p)));
		Assert.Equal(7, Module1.ImporterDyskowGetPierwszaLiczba(p));
		Assert.Equal(9, Module1.ImporterDyskowGetDrugaLiczba(p));
		// TypPlyty 4 gives 0, while 20 and 99 give 1. The value is read from the managed object on
		// each call.
		Assert.Equal(0, Module1.ImporterDyskowCheckTypPlyty(p));
		dysk.TypPlyty = 20;
		Assert.Equal(1, Module1.ImporterDyskowCheckTypPlyty(p));
		dysk.TypPlyty = 99;
		Assert.Equal(1, Module1.ImporterDyskowCheckTypPlyty(p));
		Module1.ImporterDyskowDestroy(p);
		Module1.OperatorDelete(p);
	}
}
