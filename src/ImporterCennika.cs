using System;
using System.Runtime.InteropServices;
using ATL;
using Native.NativeContainer;
using Valneza.Ceny.Importer;

internal unsafe partial class Module1
{
	/// <summary>
	/// The host allocates sizeof(CImporterCennika) with OperatorNew and calls this, then sets its
	/// callbacks' vtable at offset 0, as a derived class does. The native object mirrors the
	/// managed importer.
	/// </summary>
	internal static CImporterCennika* ImporterCennikaConstruct(CImporterCennika* p, ImporterCennikow importer)
	{
		memset(p, 0, (uint)sizeof(CImporterCennika));
		msclr.AutoGcRootImporterCennikow* root = (msclr.AutoGcRootImporterCennikow*)OperatorNew(4u);
		*(msclr.AutoGcRootImporterCennikow**)((int)p + 16) = AutoGcRootImporterCennikowInit(root, importer);
		if (importer.Drzewo != null)
		{
			CCjpTreeHandler* treeHandler = (CCjpTreeHandler*)OperatorNew((uint)sizeof(CCjpTreeHandler));
			*(CCjpTreeHandler**)((int)p + 20) = CjpTreeHandlerConstruct(treeHandler, importer.Drzewo);
		}
		MapWordToPtrConstruct((CMapWordToPtr*)((int)p + 80), 10);
		*(int*)((int)p + 912) = 1;
		StrConstruct((CStringA*)((int)p + 916), importer.NazwaCennika);
		StrConstruct((CStringA*)((int)p + 1716), (sbyte*)null);
		*(sbyte*)((int)p + 1194) = KonwertujTypCen(importer.TypCen);
		*(byte*)((int)p + 1708) = (byte)(importer.CenyBazowe ? 1 : 0);
		*(byte*)((int)p + 1709) = (byte)(importer.CenyNarzutowe ? 1 : 0);
		*(int*)((int)p + 1712) = (int)KonwertujFPBC(importer.FormatPliku);
		return p;
	}

	/// <summary>
	/// Releases what ImporterCennikaConstruct took. The memory itself is deleted by the caller.
	/// </summary>
	internal static void ImporterCennikaDestroy(CImporterCennika* p)
	{
		GcRootImporterCennikow* root = *(GcRootImporterCennikow**)((int)p + 16);
		GcRootImporterCennikowFree(root);
		OperatorDelete(root);
		CCjpTreeHandler* treeHandler = *(CCjpTreeHandler**)((int)p + 20);
		if (treeHandler != null)
		{
			CjpTreeHandlerDestroy(treeHandler);
			OperatorDelete(treeHandler);
		}
		MapWordToPtrDestroy((CMapWordToPtr*)((int)p + 80));
		StrDestroy((CStringA*)((int)p + 916));
		StrDestroy((CStringA*)((int)p + 1716));
	}

	/// <summary>
	/// Slot 0 of the host's vtable: int progress(void* self, int position, sbyte* details), cdecl.
	/// </summary>
	internal static int ProgressCallbackInvoke(INativeProgressCallback* p, int position, sbyte* details)
	{
		delegate* unmanaged[Cdecl]<void*, int, sbyte*, int> progress = *(delegate* unmanaged[Cdecl]<void*, int, sbyte*, int>*)(*(int*)p);
		return progress(p, position, details);
	}

	/// <summary>
	/// Slot 1 of the same vtable: int addError(void* self, sbyte* message), cdecl.
	/// </summary>
	internal static int AddErrorCallbackInvoke(INativeAddErrorCallback* p, sbyte* lpszErrMsg)
	{
		delegate* unmanaged[Cdecl]<void*, sbyte*, int> addError = *(delegate* unmanaged[Cdecl]<void*, sbyte*, int>*)(*(int*)p + 4);
		return addError(p, lpszErrMsg);
	}

	internal static CImporterDyskowCenowych* ImporterDyskowConstruct(CImporterDyskowCenowych* p, ImporterDyskowCenowych dysk)
	{
		StrConstruct((CStringA*)p, dysk.PierwszyTekst);
		StrConstruct((CStringA*)((int)p + 4), dysk.DrugiTekst);
		StrConstruct((CStringA*)((int)p + 8), dysk.TrzeciTekst);
		*(int*)((int)p + 20) = dysk.PierwszaLiczba;
		*(int*)((int)p + 32) = dysk.DrugaLiczba;
		GcRootImporterDyskow* root = (GcRootImporterDyskow*)OperatorNew(4u);
		IntPtr handle = (IntPtr)GCHandle.Alloc(dysk);
		*(void**)root = handle.ToPointer();
		*(GcRootImporterDyskow**)((int)p + 36) = root;
		return p;
	}

	internal static void ImporterDyskowDestroy(CImporterDyskowCenowych* p)
	{
		StrDestroy((CStringA*)p);
		StrDestroy((CStringA*)((int)p + 4));
		StrDestroy((CStringA*)((int)p + 8));
		GcRootImporterDyskow* root = *(GcRootImporterDyskow**)((int)p + 36);
		GcRootImporterDyskowFree(root);
		OperatorDelete(root);
	}

	/// <summary>
	/// A CString from a managed string, through its ANSI chars.
	/// </summary>
	internal static CStringA* StrConstruct(CStringA* p, string s)
	{
		IntPtr chars = Marshal.StringToHGlobalAnsi(s);
		StrConstruct(p, (sbyte*)chars);
		Marshal.FreeHGlobal(chars);
		return p;
	}

	/// <summary>
	/// Copies a managed string's ANSI chars with lstrcpynA: at most n-1 of them, terminated.
	/// </summary>
	internal static sbyte* lstrcpynA(sbyte* p0, string p1, int p2)
	{
		IntPtr chars = Marshal.StringToHGlobalAnsi(p1);
		lstrcpynA(p0, (sbyte*)chars, p2);
		Marshal.FreeHGlobal(chars);
		return p0;
	}
}
