// Stand-in for the maker's managed price-list assemblies: only the members the wrapper reads,
// filled by whoever builds the importer (the host's importer, the example, the tests).
using System.Collections.Generic;
using System.IO;
using Valneza.Ceny.DB;
using Valneza.Ceny.Importer.RekordyDanych;
using Valneza.Definitions.DbTypes;

namespace Valneza.Ceny.DB
{
	public class WskaznikNarzutu
	{
		public float Wartosc;
	}
}

namespace Valneza.Definitions.DbTypes
{
	public class DataPoziomy
	{
	}

	public enum DBRes
	{
		OK = 0,
		ZłyKatalog = 2,
		BrakPliku = 4,
		ZłyPlik = 5,
	}
}

namespace Valneza.Definitions.DbCeny
{
	public enum KodZakresuCeny
	{
		CenaPierwszegoZakresu,
		CenaZWzorca,
		CenaWgRabatu,
	}

	public enum FPBC
	{
	}
}

namespace Valneza.Ceny.Importer
{
	public class ImporterCennikow
	{
		public string NazwaCennika;
		public int TypCen;
		public int FormatPliku;
		public bool CenyBazowe;
		public bool CenyNarzutowe;
		public CJPTreeElem Drzewo;
		public ImpBazaInfo BazaInfo = new ImpBazaInfo();

		public bool ImportZatrzymany { get; private set; }

		public void StopImport()
		{
			ImportZatrzymany = true;
		}

		/// <summary>
		/// Reads a markup file: one markup per non-empty line, its value last.
		/// </summary>
		public DBRes WczytajNarzuty(string sciezkaPliku, ref List<WskaznikNarzutu> narzuty, bool parametr)
		{
			if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(sciezkaPliku))))
			{
				return DBRes.ZłyKatalog;
			}
			if (!File.Exists(sciezkaPliku))
			{
				return DBRes.BrakPliku;
			}
			narzuty = new List<WskaznikNarzutu>();
			foreach (string linia in File.ReadAllLines(sciezkaPliku))
			{
				if (linia.Trim().Length > 0)
				{
					string[] slowa = linia.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
					narzuty.Add(new WskaznikNarzutu { Wartosc = float.Parse(slowa[slowa.Length - 1], System.Globalization.CultureInfo.InvariantCulture) });
				}
			}
			return DBRes.OK;
		}
	}

	public class ImpBazaInfo
	{
		public List<ImpBazaKolumnaCenEx> KolumnyCen = new List<ImpBazaKolumnaCenEx>();
	}

	public class ImpBazaKolumnaCen
	{
		public bool BCenaZNarz;
	}

	public class ImpBazaKolumnaCenEx : ImpBazaKolumnaCen
	{
		public bool Importowac;
	}

	public class ImpBazaPakiet
	{
	}

	public class ImportCennHandler
	{
	}

	public class ImporterDyskowCenowych
	{
		public int TypPlyty;
		public string PierwszyTekst;
		public string DrugiTekst;
		public string TrzeciTekst;
		public int PierwszaLiczba;
		public int DrugaLiczba;
	}

	public enum FDBC
	{
		FD_CENY_TEXT_FIXED_LENGTH,
		FD_CENY_EXCEL,
		FD_CENY_MAGAZYNOWE,
		FD_CENY_RMS,
		FD_CENY_TEXT_FIXED_LENGTH_UNICODE,
	}
}

namespace Valneza.Ceny.Importer.RekordyDanych
{
	public class CJPTreeElem
	{
		public CJPTreeElem _parent;
		public List<CJPTreeElem> liscie;
		public RecCenCJP dane;
		public int? ElementsCount;

		public CJPTreeElem(RecCenCJP dane, params CJPTreeElem[] liscie)
		{
			this.dane = dane;
			this.liscie = new List<CJPTreeElem>(liscie);
			foreach (CJPTreeElem lisc in liscie)
			{
				lisc._parent = this;
			}
		}
	}

	public enum RecCenTyp
	{
		Folder,
		Pozycja,
	}

	public class RecCenCJP
	{
		public string Nazwa;
		public RecCenTyp RecType;
		public bool IsDummyParent;
	}

	public class RecCenForlderCJP : RecCenCJP
	{
		public RecCenForlderCJP()
		{
			RecType = RecCenTyp.Folder;
		}
	}

	public class RecCenPozycjaCJP : RecCenCJP
	{
		public List<CenaJm> CenyJm = new List<CenaJm>();

		public RecCenPozycjaCJP()
		{
			RecType = RecCenTyp.Pozycja;
		}
	}

	// One unit's prices: the unit and four prices.
	public class CenaJm
	{
		public string Jm;
		public double[] Ceny = new double[4];
	}
}
