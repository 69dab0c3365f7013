/*
 * Builds what a native host would hand to the wrapper. Importer allocates a CImporterCennika with
 * Module1.OperatorNew and constructs it around a managed ImporterCennikow. It then points the
 * object's first slot at a shared two-entry table of cdecl function pointers. Those callbacks log
 * their arguments into Wywolania and return Odpowiedz. Tablica and Elementy create and read MFC
 * arrays through raw offsets: the data pointer is at +4 and the size at +8. Every pointer is cast
 * to int, so the offsets only hold in a 32-bit process.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valneza.Ceny.Importer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the native host's part: allocates what a host allocates and implements its callbacks.
internal static unsafe class Host
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int Progress(void* self, int position, sbyte* details);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int AddError(void* self, sbyte* message);

	// What the callbacks answer, and what they were handed.
	internal static int Odpowiedz = 1;
	internal static List<string> Wywolania = new List<string>();

	/// <summary>
	/// The delegates live in static readonly fields so they stay reachable while native code holds
	/// their function pointers. GetFunctionPointerForDelegate does not keep a delegate alive by
	/// itself.
	/// </summary>
	private static readonly Progress progress = (self, position, details) =>
	{
		Wywolania.Add(position + " " + new string(details));
		return Odpowiedz;
	};

	private static readonly AddError addError = (self, message) =>
	{
		Wywolania.Add(new string(message));
		return Odpowiedz;
	};

	/// <summary>
	/// Built once and shared by every importer that Importer creates. It is never freed.
	/// </summary>
	private static readonly int* vtable = Vtable();

	private static int* Vtable()
	{
		// 8 bytes hold two 4-byte slots. Slot 0 is reached by ImporterReportProgress and slot 1 by
		// ImporterAddError, as PostepIBledyPrzezHosta checks.
		int* slots = (int*)Module1.OperatorNew(8u);
		slots[0] = (int)Marshal.GetFunctionPointerForDelegate(progress);
		slots[1] = (int)Marshal.GetFunctionPointerForDelegate(addError);
		return slots;
	}

	internal static CImporterCennika* Importer(ImporterCennikow importer)
	{
		CImporterCennika* p = (CImporterCennika*)Module1.OperatorNew((uint)sizeof(CImporterCennika));
		Module1.ImporterCennikaConstruct(p, importer);
		*(int**)p = vtable;
		return p;
	}

	internal static sbyte* Ansi(string s)
	{
		return (sbyte*)Marshal.StringToHGlobalAnsi(s);
	}

	// An MFC array of 4-byte elements.
	internal static int* Tablica(params int[] elementy)
	{
		// 20 zeroed bytes give an array with no buffer and size 0. Passing -1 to ArraySetSize
		// leaves the grow step unchanged, as with MFC SetSize.
		int* p = (int*)Module1.calloc(1u, 20u);
		Module1.ArraySetSize(p, elementy.Length, -1);
		// An empty array may have no buffer, so the copy is skipped rather than given a null
		// destination.
		if (elementy.Length > 0)
		{
			Marshal.Copy(elementy, 0, (System.IntPtr)(*(int*)((int)p + 4)), elementy.Length);
		}
		return p;
	}

	internal static int[] Elementy(int* p)
	{
		int[] elementy = new int[*(int*)((int)p + 8)];
		if (elementy.Length > 0)
		{
			Marshal.Copy((System.IntPtr)(*(int*)((int)p + 4)), elementy, 0, elementy.Length);
		}
		return elementy;
	}
}
