using System;
using System.Runtime.InteropServices;
using ATL;
using Valneza.Ceny.Importer.RekordyDanych;

internal unsafe partial class Module1
{
	/// <summary>
	/// No current element (index -1) until GoToRoot. The current [24] and saved [56] roots start
	/// with a null target, [28] holds the tree's root.
	/// </summary>
	internal static CCjpTreeHandler* CjpTreeHandlerConstruct(CCjpTreeHandler* p, CJPTreeElem root)
	{
		memset(p, 0, (uint)sizeof(CCjpTreeHandler));
		*(int*)((int)p + 20) = -1;
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)((int)p + 24) = handle.ToPointer();
		handle = (IntPtr)GCHandle.Alloc(root);
		*(void**)((int)p + 28) = handle.ToPointer();
		handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)((int)p + 56) = handle.ToPointer();
		return p;
	}

	internal static void CjpTreeHandlerDestroy(CCjpTreeHandler* p)
	{
		GcRootCjpTreeElemFree((GcRootCjpTreeElem*)((int)p + 24));
		GcRootCjpTreeElemFree((GcRootCjpTreeElem*)((int)p + 28));
		GcRootCjpTreeElemFree((GcRootCjpTreeElem*)((int)p + 56));
		IntArraySetSize((CArrayInt*)p, 0, -1);
		IntArraySetSize((CArrayInt*)((int)p + 32), 0, -1);
	}

	internal static void IdxStackPush(CIdxStack* p, int index)
	{
		int size = *(int*)((int)p + 8);
		IntArraySetSize((CArrayInt*)p, size + 1, -1);
		*(int*)(size * 4 + *(int*)((int)p + 4)) = index;
	}

	internal static int IdxStackPop(CIdxStack* p)
	{
		int size = *(int*)((int)p + 8) - 1;
		int index = *(int*)(size * 4 + *(int*)((int)p + 4));
		*(int*)((int)p + 8) = size;
		return index;
	}

	internal static void IdxStackCopy(CIdxStack* p, CIdxStack* src)
	{
		IntArraySetSize((CArrayInt*)p, *(int*)((int)src + 8), -1);
		CheckedMemcpy(*(void**)((int)p + 4), (uint)(*(int*)((int)p + 8) * 4), *(void**)((int)src + 4), (uint)(*(int*)((int)src + 8) * 4));
	}

	/// <summary>
	/// The parent's index is pushed, so CjpTreeGoToParent comes back to it.
	/// </summary>
	internal static int CjpTreeGoToFirstChild(CCjpTreeHandler* p)
	{
		int result = 0;
		if (CjpTreeHasChildren(p) != 0)
		{
			IdxStackPush((CIdxStack*)p, *(int*)((int)p + 20));
			*(int*)((int)p + 20) = 0;
			GcRootCjpTreeElem* current = (GcRootCjpTreeElem*)((int)p + 24);
			CJPTreeElem value = GcRootCjpTreeElemGet(current).liscie[0];
			AutoGcRootCjpTreeElemReset((msclr.AutoGcRootCjpTreeElem*)current, value);
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// The current element's subtree as nodes from calloc: the name at 0, a position's unit prices
	/// as a chain at 528 (the record takes the first unit's), the children at 536. Moves the cursor.
	/// </summary>
	internal static POZ_UPR_TREE_NODE* CjpTreeBuildElementTree(CCjpTreeHandler* p, TDbRecKatal* pKatalog)
	{
		CJPTreeElem elem = GcRootCjpTreeElemGet((GcRootCjpTreeElem*)((int)p + 24));
		if (elem == null)
		{
			return null;
		}
		int childsCnt = (elem.liscie != null) ? elem.liscie.Count : 0;
		POZ_UPR_TREE_NODE* node = (POZ_UPR_TREE_NODE*)calloc(1u, (uint)TreeNodeSize(childsCnt));
		if (elem.dane != null)
		{
			lstrcpynA((sbyte*)node, elem.dane.Nazwa, 189);
		}
		RecCenPozycjaCJP pozycja = elem.dane as RecCenPozycjaCJP;
		if (pozycja != null && pozycja.CenyJm.Count > 0)
		{
			TAB_CJP_DLA_JM** next = (TAB_CJP_DLA_JM**)((int)node + 528);
			foreach (CenaJm cenaJm in pozycja.CenyJm)
			{
				TAB_CJP_DLA_JM* cena = (TAB_CJP_DLA_JM*)calloc(1u, (uint)sizeof(TAB_CJP_DLA_JM));
				lstrcpynA((sbyte*)cena, cenaJm.Jm, 21);
				for (int index = 0; index < 4; index++)
				{
					*(double*)((int)cena + 28 + index * 8) = cenaJm.Ceny[index];
				}
				*next = cena;
				next = (TAB_CJP_DLA_JM**)((int)cena + 68);
			}
			UstawCenyDlaJm((REC_POZ_UPR*)node, *(TAB_CJP_DLA_JM**)((int)node + 528));
		}
		if (CjpTreeGoToFirstChild(p) != 0)
		{
			int index = 0;
			do
			{
				*(POZ_UPR_TREE_NODE**)((int)node + 536 + index * 4) = CjpTreeBuildElementTree(p, pKatalog);
				index++;
			}while (CjpTreeGoToNextSibling(p) != 0);
			CjpTreeGoToParent(p);
			*(int*)((int)node + 532) = index;
		}
		return node;
	}

	/// <summary>
	/// Follows the path of names from elem, comparing case-insensitively. Null when a name is not
	/// found, elem for an empty path.
	/// </summary>
	internal static CJPTreeElem CjpTreeFindElement(CCjpTreeHandler* p, CJPTreeElem elem, CStringArray* elemPodst)
	{
		sbyte* nazwa = stackalloc sbyte[189];
		for (int index = 0; index < *(int*)((int)elemPodst + 8) && elem != null; index++)
		{
			sbyte* szukana = StrGetString((CSimpleStringA*)(index * 4 + *(int*)((int)elemPodst + 4)));
			CJPTreeElem parent = elem;
			elem = null;
			foreach (CJPTreeElem lisc in parent.liscie)
			{
				if (lisc.dane != null && lstrcmpiA(lstrcpynA(nazwa, lisc.dane.Nazwa, 189), szukana) == 0)
				{
					elem = lisc;
					break;
				}
			}
		}
		return elem;
	}
}
