// Stand-in for MFC, ATL and the CRT: the types Module1 names and the bodies of the native calls
// it makes, doing the same work on native memory. Not the libraries themselves.
using System;
using System.Runtime.InteropServices;
using ATL;

namespace ATL
{
	// One pointer to its own copy of the chars.
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct CStringA
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct CSimpleStringA
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct IAtlStringMgr
	{
	}
}

// [0] next block; the elements follow.
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CPlex
{
}

// [4] chain of associations (12 bytes: [0] next, [4] key, [8] value), [12] count, [24] block size.
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CMapWordToPtr
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct CPtrArray
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct CStringArray
{
}

// A memory buffer: [0] buffer, [4] capacity, [8] read position, [12] bytes written, [24] mode (bit 0 set = loading).
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CArchive
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CObject
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CDumpContext
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CTime
{
}

// [4] application name, [172] restart-manager support flags.
[StructLayout(LayoutKind.Sequential, Size = 176)]
internal struct CWinApp
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct AFX_EXCEPTION_LINK
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct AFX_MAINTAIN_STATE2
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct AFX_MODULE_STATE
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _RTL_CRITICAL_SECTION
{
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct tm
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct __POSITION
{
}

internal class CArchiveException : Exception
{
	internal int m_cause;

	internal CArchiveException(int cause)
		: base("CArchiveException, cause " + cause)
	{
		m_cause = cause;
	}
}

internal unsafe partial class Module1
{
	internal static partial void* @new(uint p0)
	{
		return (void*)Marshal.AllocHGlobal((int)p0);
	}

	/// <summary>
	/// p0 * p1 is not checked for overflow here, unlike the CRT's calloc, which returns null when
	/// the product would overflow.
	/// </summary>
	internal static partial void* calloc(uint p0, uint p1)
	{
		return memset(@new(p0 * p1), 0, p0 * p1);
	}

	internal static void* memset(void* p0, int p1, uint p2)
	{
		for (uint index = 0; index < p2; index++)
		{
			((byte*)p0)[index] = (byte)p1;
		}
		return p0;
	}

	internal static partial void delete(void* p0)
	{
		Marshal.FreeHGlobal((IntPtr)p0);
	}

	internal static partial void DeleteArray(void* p0)
	{
		delete(p0);
	}

	internal static partial void free(void* p0)
	{
		delete(p0);
	}

	internal static partial int memcpy_s(void* p0, uint p1, void* p2, uint p3)
	{
		if (p3 == 0)
		{
			return 0;
		}
		if (p0 == null)
		{
			return 22;
		}
		if (p2 == null || p1 < p3)
		{
			memset(p0, 0, p1);
			return (p2 == null) ? 22 : 34;
		}
		Buffer.MemoryCopy(p2, p0, p1, p3);
		return 0;
	}

	internal static partial int memmove_s(void* p0, uint p1, void* p2, uint p3)
	{
		if (p3 == 0)
		{
			return 0;
		}
		if (p0 == null || p2 == null)
		{
			return 22;
		}
		if (p1 < p3)
		{
			return 34;
		}
		// Through a copy, so overlapping ranges move correctly.
		byte[] bytes = new byte[p3];
		Marshal.Copy((IntPtr)p2, bytes, 0, (int)p3);
		Marshal.Copy(bytes, 0, (IntPtr)p0, (int)p3);
		return 0;
	}

	internal static partial sbyte* lstrcpynA(sbyte* p0, sbyte* p1, int p2)
	{
		int index = 0;
		for (; index < p2 - 1 && p1[index] != 0; index++)
		{
			p0[index] = p1[index];
		}
		if (p2 > 0)
		{
			p0[index] = 0;
		}
		return p0;
	}

	internal static partial int lstrcmpiA(sbyte* p0, sbyte* p1)
	{
		return string.Compare(new string(p0), new string(p1), StringComparison.CurrentCultureIgnoreCase);
	}

	internal static partial long _time64(long* p0)
	{
		long time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (p0 != null)
		{
			*p0 = time;
		}
		return time;
	}

	/// <summary>
	/// Throws a .NET ArgumentException, whereas MFC throws a CInvalidArgException pointer, so a
	/// catch for that MFC type does not see it.
	/// </summary>
	internal static partial void AfxThrowInvalidArgException()
	{
		throw new ArgumentException();
	}

	/// <summary>
	/// Throws a .NET OutOfMemoryException, whereas MFC throws a CMemoryException pointer.
	/// </summary>
	internal static partial void AfxThrowMemoryException()
	{
		throw new OutOfMemoryException();
	}

	/// <summary>
	/// Ignores the file name argument and throws a .NET exception carrying only the cause. MFC
	/// instead throws a CArchiveException pointer that also keeps the file name.
	/// </summary>
	internal static partial void AfxThrowArchiveException(int p0, sbyte* p1)
	{
		throw new CArchiveException(p0);
	}

	// No exception links are kept, so there is nothing to pop.
	internal static partial void AfxTryCleanup()
	{
	}

	internal static partial CStringA* StrConstruct(CStringA* p0, sbyte* p1)
	{
		int length = 0;
		while (p1 != null && p1[length] != 0)
		{
			length++;
		}
		sbyte* chars = (sbyte*)@new((uint)(length + 1));
		*chars = 0;
		if (p1 != null)
		{
			lstrcpynA(chars, p1, length + 1);
		}
		*(sbyte**)p0 = chars;
		return p0;
	}

	internal static partial void StrDestroy(CStringA* p0)
	{
		delete(*(void**)p0);
		*(int*)p0 = 0;
	}

	internal static partial sbyte* StrGetString(CSimpleStringA* p0)
	{
		return *(sbyte**)p0;
	}

	/// <summary>
	/// CArray::SetSize for 4-byte elements: new elements are zeroed, growing past the capacity
	/// reallocates by the grow-by step (MFC's default when 0) and copies, size 0 frees the buffer.
	/// </summary>
	internal static void ArraySetSize(void* p, int nNewSize, int nGrowBy)
	{
		if (nNewSize < 0)
		{
			AfxThrowInvalidArgException();
		}
		if (nGrowBy >= 0)
		{
			*(int*)((int)p + 16) = nGrowBy;
		}
		int* data = *(int**)((int)p + 4);
		int size = *(int*)((int)p + 8);
		int maxSize = *(int*)((int)p + 12);
		if (nNewSize == 0 && data != null)
		{
			DeleteArray(data);
			data = null;
			maxSize = 0;
		}
		else if (nNewSize > maxSize)
		{
			int growBy = *(int*)((int)p + 16);
			if (growBy == 0)
			{
				growBy = Math.Min(1024, Math.Max(4, size / 8));
			}
			maxSize = Math.Max(nNewSize, maxSize + growBy);
			int* newData = (int*)calloc((uint)maxSize, 4u);
			if (data != null)
			{
				Buffer.MemoryCopy(data, newData, maxSize * 4, size * 4);
				DeleteArray(data);
			}
			data = newData;
		}
		for (int index = size; index < nNewSize; index++)
		{
			data[index] = 0;
		}
		*(int**)((int)p + 4) = data;
		*(int*)((int)p + 8) = nNewSize;
		*(int*)((int)p + 12) = maxSize;
	}

	internal static void RecInfoCennikaArraySetSize(CArrayRecInfoCennika* p, int nNewSize, int nGrowBy)
	{
		ArraySetSize(p, nNewSize, nGrowBy);
	}

	internal static void IntArraySetSize(CArrayInt* p, int nNewSize, int nGrowBy)
	{
		ArraySetSize(p, nNewSize, nGrowBy);
	}

	internal static void PakietApiArraySetSize(CArrayPakietApi* p, int nNewSize, int nGrowBy)
	{
		ArraySetSize(p, nNewSize, nGrowBy);
	}

	internal static void WskNarzInfoArraySetSize(CArrayWskNarzInfo* p, int nNewSize, int nGrowBy)
	{
		ArraySetSize(p, nNewSize, nGrowBy);
	}

	internal static partial CPtrArray* PtrArrayConstruct(CPtrArray* p0)
	{
		memset(p0, 0, 20u);
		return p0;
	}

	internal static partial void PtrArraySetAtGrow(CPtrArray* p0, int p1, void* p2)
	{
		if (p1 >= *(int*)((int)p0 + 8))
		{
			ArraySetSize(p0, p1 + 1, -1);
		}
		*(void**)(p1 * 4 + *(int*)((int)p0 + 4)) = p2;
	}

	internal static partial CStringArray* StringArrayConstruct(CStringArray* p0)
	{
		memset(p0, 0, 20u);
		return p0;
	}

	internal static partial void StringArraySetAtGrow(CStringArray* p0, int p1, sbyte* p2)
	{
		int size = *(int*)((int)p0 + 8);
		if (p1 < size)
		{
			StrDestroy((CStringA*)(p1 * 4 + *(int*)((int)p0 + 4)));
		}
		else
		{
			ArraySetSize(p0, p1 + 1, -1);
			for (int index = size; index < p1; index++)
			{
				StrConstruct((CStringA*)(index * 4 + *(int*)((int)p0 + 4)), (sbyte*)null);
			}
		}
		StrConstruct((CStringA*)(p1 * 4 + *(int*)((int)p0 + 4)), p2);
	}

	internal static partial void StringArrayDestroy(CStringArray* p0)
	{
		for (int index = 0; index < *(int*)((int)p0 + 8); index++)
		{
			StrDestroy((CStringA*)(index * 4 + *(int*)((int)p0 + 4)));
		}
		ArraySetSize(p0, 0, -1);
	}

	internal static partial CPlex* PlexCreate(CPlex** p0, uint p1, uint p2)
	{
		CPlex* block = (CPlex*)@new(4 + p1 * p2);
		*(CPlex**)block = *p0;
		*p0 = block;
		return block;
	}

	internal static partial void PlexFreeDataChain(CPlex* p0)
	{
		while (p0 != null)
		{
			CPlex* next = *(CPlex**)p0;
			delete(p0);
			p0 = next;
		}
	}

	internal static partial CMapWordToPtr* MapWordToPtrConstruct(CMapWordToPtr* p0, int p1)
	{
		memset(p0, 0, 28u);
		*(int*)((int)p0 + 24) = p1;
		return p0;
	}

	internal static partial void** MapWordToPtrAt(CMapWordToPtr* p0, ushort p1)
	{
		int assoc = *(int*)((int)p0 + 4);
		while (assoc != 0 && *(ushort*)(assoc + 4) != p1)
		{
			assoc = *(int*)assoc;
		}
		if (assoc == 0)
		{
			assoc = (int)calloc(1u, 12u);
			*(int*)assoc = *(int*)((int)p0 + 4);
			*(ushort*)(assoc + 4) = p1;
			*(int*)((int)p0 + 4) = assoc;
			*(int*)((int)p0 + 12) = *(int*)((int)p0 + 12) + 1;
		}
		return (void**)(assoc + 8);
	}

	internal static partial void MapWordToPtrDestroy(CMapWordToPtr* p0)
	{
		int assoc = *(int*)((int)p0 + 4);
		while (assoc != 0)
		{
			int next = *(int*)assoc;
			free((void*)assoc);
			assoc = next;
		}
		*(int*)((int)p0 + 4) = 0;
		*(int*)((int)p0 + 12) = 0;
	}

	internal static partial uint ArchiveRead(CArchive* p0, void* p1, uint p2)
	{
		uint available = (uint)(*(int*)((int)p0 + 12) - *(int*)((int)p0 + 8));
		uint count = Math.Min(p2, available);
		Buffer.MemoryCopy((void*)(*(int*)p0 + *(int*)((int)p0 + 8)), p1, p2, count);
		*(int*)((int)p0 + 8) += (int)count;
		return count;
	}

	internal static partial void ArchiveWrite(CArchive* p0, void* p1, uint p2)
	{
		int length = *(int*)((int)p0 + 12);
		if (length + p2 > *(uint*)((int)p0 + 4))
		{
			int capacity = Math.Max(2 * *(int*)((int)p0 + 4), length + (int)p2);
			void* buffer = @new((uint)capacity);
			Buffer.MemoryCopy(*(void**)p0, buffer, capacity, length);
			delete(*(void**)p0);
			*(void**)p0 = buffer;
			*(int*)((int)p0 + 4) = capacity;
		}
		Buffer.MemoryCopy(p1, (void*)(*(int*)p0 + length), p2, p2);
		*(int*)((int)p0 + 12) = length + (int)p2;
	}

	/// <summary>
	/// MFC's count form: a WORD, or 0xFFFF followed by a DWORD.
	/// </summary>
	internal static partial uint ArchiveReadCount(CArchive* p0)
	{
		ushort count = 0;
		uint bigCount = 0;
		if (ArchiveRead(p0, &count, 2u) != 2 || (count == ushort.MaxValue && ArchiveRead(p0, &bigCount, 4u) != 4))
		{
			AfxThrowArchiveException(3, null);
		}
		return (count == ushort.MaxValue) ? bigCount : count;
	}

	internal static partial void ArchiveWriteCount(CArchive* p0, uint p1)
	{
		ushort count = (ushort)Math.Min(p1, ushort.MaxValue);
		ArchiveWrite(p0, &count, 2u);
		if (count == ushort.MaxValue)
		{
			ArchiveWrite(p0, &p1, 4u);
		}
	}

	/// <summary>
	/// Zeroes the object and keeps the name pointer. Unlike MFC's constructor, it does not register
	/// the object as the module's current application.
	/// </summary>
	internal static partial CWinApp* WinAppConstruct(CWinApp* p0, sbyte* p1)
	{
		memset(p0, 0, (uint)sizeof(CWinApp));
		*(sbyte**)((int)p0 + 4) = p1;
		return p0;
	}

	internal static partial int WinAppInitInstance(CWinApp* p0)
	{
		return 1;
	}

	internal static partial void WinAppDestroy(CWinApp* p0)
	{
		*(int*)((int)p0 + 4) = 0;
	}
}
