/*
 * Reads and writes the fields of native structs at fixed byte offsets: CDX attributes and objects,
 * colors, ranges, display properties, real numbers, valence lists, elements and a periodic table
 * built from 256-byte element slots. The periodic table functions call the element functions:
 * PeriodicTableEquals compares element by element through ElementEquals, and PeriodicTableFree
 * releases each slot's strings and isotope list before the slot array. Element setters share one
 * rule: the modified byte at offset 0 is set only when the stored value actually changes. Element
 * numbers start at 1, and the lookups never return slot 0. The static Is* predicates and PeriodRow
 * classify a plain integer element number without touching any table.
 */
using System.Runtime.InteropServices;
using std;
using cs;

internal partial class Module1
{
	/// <summary>
	/// A CDX attribute keeps its data pointer in the first four bytes, its size at offset 4 and its
	/// 16-bit tag at offset 8. This passes the data pointer to CDXFreeData.
	/// </summary>
	internal unsafe static void CDXAttributeFree(CDXAttribute* self)
	{
		CDXFreeData(*(int*)self);
	}

	internal unsafe static ushort CDXAttributeTag(CDXAttribute* self)
	{
		return *(ushort*)((nint)self + 8);
	}

	/// <summary>
	/// The size is stored as an int and reinterpreted as unsigned, so a stored -1 reads back as
	/// 4294967295.
	/// </summary>
	internal unsafe static uint CDXAttributeSize(CDXAttribute* self)
	{
		return (uint)(*(int*)((nint)self + 4));
	}

	/// <summary>
	/// Returns the stored pointer itself, so the block stays owned by the attribute.
	/// </summary>
	internal unsafe static void* CDXAttributeData(CDXAttribute* self)
	{
		return (void*)(*(int*)self);
	}

	/// <summary>
	/// The typed readers decode from the start of the data block through the little-endian CDXRead
	/// helpers. The block must hold at least as many bytes as the width read: 2 for the 16-bit
	/// forms and 4 for the 32-bit forms.
	/// </summary>
	internal unsafe static short CDXAttributeInt16(CDXAttribute* self)
	{
		return CDXReadInt16(*(int*)self);
	}

	internal unsafe static ushort CDXAttributeUInt16(CDXAttribute* self)
	{
		return CDXReadUInt16(*(int*)self);
	}

	internal unsafe static int CDXAttributeInt32(CDXAttribute* self)
	{
		return CDXReadInt32(*(int*)self);
	}

	internal unsafe static uint CDXAttributeUInt32(CDXAttribute* self)
	{
		return CDXReadUInt32(*(int*)self);
	}

	/// <summary>
	/// After this call the attribute owns data, and a later CDXAttributeFree or CDXAttributeSetData
	/// passes that pointer to CDXFreeData.
	/// </summary>
	internal unsafe static void CDXAttributeSetData(CDXAttribute* self, sbyte* data, uint siz)
	{
		// CDXFreeData is called on the old pointer before the new data pointer and size are stored.
		// Reversing these steps would lose the old pointer.
		CDXFreeData(*(int*)self);
		*(int*)self = (int)data;
		*(int*)((nint)self + 4) = (int)siz;
	}

	/// <summary>
	/// ezv has an empty body, and ezw returns true whatever object it is given.
	/// </summary>
	internal unsafe static void ezv(CDXObject* self)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ezw(CDXObject* self)
	{
		return true;
	}

	/// <summary>
	/// CDX object fields sit at fixed offsets: the id at 4, the children pointer at 8, the
	/// attributes pointer at 16 and the parent pointer at 20.
	/// </summary>
	internal unsafe static int CDXObjectId(CDXObject* self)
	{
		return *(int*)((nint)self + 4);
	}

	internal unsafe static CDXObject* CDXObjectParent(CDXObject* self)
	{
		return (CDXObject*)(*(int*)((nint)self + 20));
	}

	/// <summary>
	/// Reads the same parent field as CDXObjectParent.
	/// </summary>
	internal unsafe static CDXObject* CDXObjectParentConst(CDXObject* self)
	{
		return (CDXObject*)(*(int*)((nint)self + 20));
	}

	internal unsafe static CDXAttributes* CDXObjectAttributes(CDXObject* self)
	{
		return (CDXAttributes*)(*(int*)((nint)self + 16));
	}

	internal unsafe static void CDXObjectSetId(CDXObject* self, int id)
	{
		*(int*)((nint)self + 4) = id;
	}

	internal unsafe static CDXObjectsByTag* CDXObjectChildren(CDXObject* self)
	{
		return (CDXObjectsByTag*)(*(int*)((nint)self + 8));
	}

	/// <summary>
	/// faf, fag and fah have empty bodies and ignore their arguments.
	/// </summary>
	internal unsafe static void faf(CDXObject* self, CDXString* inString)
	{
	}

	internal unsafe static void fag(CDXObject* self, CDXFontTable* inFontTable)
	{
	}

	internal unsafe static void fah(CDXObject* self, CDXFontTable* inFontTable)
	{
	}

	/// <summary>
	/// A CDXColorTable is cast to ty and handed to the matching ColorVector helper. The assign,
	/// copy and move forms return self so calls can be chained.
	/// </summary>
	internal unsafe static void CDXColorTableFree(CDXColorTable* self)
	{
		ColorVectorFree((ty*)self);
	}

	internal unsafe static CDXColorTable* CDXColorTableAssign(CDXColorTable* self, CDXColorTable* other)
	{
		ColorVectorAssign((ty*)self, (ty*)other);
		return self;
	}

	internal unsafe static CDXColorTable* CDXColorTableMoveAssign(CDXColorTable* self, CDXColorTable* other)
	{
		ColorVectorMoveAssign((ty*)self, (ty*)other);
		return self;
	}

	internal unsafe static CDXColorTable* CDXColorTableCopy(CDXColorTable* self, CDXColorTable* other)
	{
		ColorVectorCopy((ty*)self, (ty*)other);
		return self;
	}

	internal unsafe static CDXColorTable* CDXColorTableMove(CDXColorTable* self, CDXColorTable* other)
	{
		ColorVectorMove((ty*)self, (ty*)other);
		return self;
	}

	/// <summary>
	/// A csRange is two ints at offsets 0 and 4. Assign and move-assign both copy the ints, so the
	/// source keeps its values.
	/// </summary>
	internal unsafe static csRange* RangeAssign(csRange* self, csRange* op2)
	{
		*(int*)self = *(int*)op2;
		*(int*)((nint)self + 4) = *(int*)((nint)op2 + 4);
		return self;
	}

	internal unsafe static csRange* RangeMoveAssign(csRange* self, csRange* op2)
	{
		*(int*)self = *(int*)op2;
		*(int*)((nint)self + 4) = *(int*)((nint)op2 + 4);
		return self;
	}

	/// <summary>
	/// The double form lays out two doubles at offsets 0 and 8 and copies them the same way,
	/// leaving the source as it was.
	/// </summary>
	internal unsafe static csRange_double* RangeDoubleAssign(csRange_double* self, csRange_double* op2)
	{
		*(double*)self = *(double*)op2;
		*(double*)((nint)self + 8) = *(double*)((nint)op2 + 8);
		return self;
	}

	internal unsafe static csRange_double* RangeDoubleMoveAssign(csRange_double* self, csRange_double* op2)
	{
		*(double*)self = *(double*)op2;
		*(double*)((nint)self + 8) = *(double*)((nint)op2 + 8);
		return self;
	}

	/// <summary>
	/// A CSWColor is three bytes at offsets 0, 1 and 2. Init zeroes all three, and Assign copies
	/// them one by one.
	/// </summary>
	internal unsafe static CSWColor* CSWColorInit(CSWColor* self)
	{
		*(sbyte*)self = 0;
		*(sbyte*)((nint)self + 1) = 0;
		*(sbyte*)((nint)self + 2) = 0;
		return self;
	}

	internal unsafe static CSWColor* CSWColorAssign(CSWColor* self, CSWColor* rhs)
	{
		*(sbyte*)self = *(sbyte*)rhs;
		*(sbyte*)((nint)self + 1) = *(sbyte*)((nint)rhs + 1);
		*(sbyte*)((nint)self + 2) = *(sbyte*)((nint)rhs + 2);
		return self;
	}

	/// <summary>
	/// Each double is narrowed to a float at offsets 0, 4, 8 and 12. The stored value is the
	/// nearest float, so 0.1 is not held exactly, and values beyond float range become infinity.
	/// </summary>
	internal unsafe static CSWFloatColor* CSWFloatColorInit(CSWFloatColor* self, double ir, double ig, double ib, double ia)
	{
		*(float*)self = (float)ir;
		*(float*)((nint)self + 4) = (float)ig;
		*(float*)((nint)self + 8) = (float)ib;
		*(float*)((nint)self + 12) = (float)ia;
		return self;
	}

	/// <summary>
	/// Only the low byte of the enum value is stored, at offset 42.
	/// </summary>
	internal unsafe static void DisplayPropertiesSetOption(ModelDisplayProperties* self, ModelDisplayOption value)
	{
		*(sbyte*)((nint)self + 42) = (sbyte)value;
		// DisplayPropertiesChanged is called after the option byte is written, so the code behind
		// it reads the new value.
		DisplayPropertiesChanged(self);
	}

	/// <summary>
	/// Stores the mode's low byte at offset 41, then raises the changed byte in the same way as the
	/// option setter.
	/// </summary>
	internal unsafe static void DisplayPropertiesSetMode(ModelDisplayProperties* self, ModelDisplayMode value)
	{
		*(sbyte*)((nint)self + 41) = (sbyte)value;
		DisplayPropertiesChanged(self);
	}

	/// <summary>
	/// Returns the zero value of ccObjectType for any object, null included.
	/// </summary>
	internal unsafe static ccObjectType ObjectGetType(ccObject* self)
	{
		return default(ccObjectType);
	}

	/// <summary>
	/// Copies only the int at offset 4; the first four bytes of self are not written.
	/// </summary>
	internal unsafe static ccObject* ObjectAssign(ccObject* self, ccObject* other)
	{
		*(int*)((nint)self + 4) = *(int*)((nint)other + 4);
		return self;
	}

	/// <summary>
	/// ObjectFree has an empty body. The pointer is returned even when bit 0 caused the block to be
	/// freed, and the caller must not dereference it in that case.
	/// </summary>
	internal unsafe static void* ObjectDelete(ccObject* self, uint flags)
	{
		ObjectFree(self);
		// Bit 0 of flags controls whether the 8-byte block is also freed after ObjectFree. Without
		// it the object is only torn down in place.
		if ((flags & 1u) != 0u)
		{
			delete((void*)self, 8u);
		}
		return (void*)self;
	}

	/// <summary>
	/// A csRealNum is two doubles: the value at offset 0, which both value getters read, and a
	/// second double at offset 8, which fbt reads.
	/// </summary>
	internal unsafe static double RealNumValue(csRealNum* self)
	{
		return *(double*)self;
	}

	internal unsafe static double RealNumValueConst(csRealNum* self)
	{
		return *(double*)self;
	}

	internal unsafe static double fbt(csRealNum* self)
	{
		return *(double*)((nint)self + 8);
	}

	/// <summary>
	/// RealNumEquals compares both doubles exactly. A NaN in either one makes this return true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RealNumNotEquals(csRealNum* self, csRealNum* v2)
	{
		return !RealNumEquals(self, v2);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RealNumIsZero(csRealNum* self, double tol)
	{
		double value = *(double*)self;
		double magnitude = value > 0.0 ? value : 0.0 - value;
		return magnitude <= tol;
	}

	/// <summary>
	/// Copies both doubles, the value and the second field.
	/// </summary>
	internal unsafe static csRealNum* RealNumAssign(csRealNum* self, csRealNum* other)
	{
		*(double*)self = *(double*)other;
		*(double*)((nint)self + 8) = *(double*)((nint)other + 8);
		return self;
	}

	/// <summary>
	/// The list is compared as an int vector plus the int at offset 12, which fcf returns. The
	/// vector test runs first and short-circuits the int comparison.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ValenceListEquals(csValenceList* self, csValenceList* rhs)
	{
		return IntVectorEquals((lk*)self, (lk*)rhs) && *(int*)((nint)self + 12) == *(int*)((nint)rhs + 12);
	}

	internal unsafe static int ValenceListCount(csValenceList* self)
	{
		// Begin pointer at 0, end at 4, and each entry is 4 bytes wide. Begin 0x1000 and end
		// 0x100C give 12 >> 2 = 3; in C# subtraction binds tighter than the shift.
		return *(int*)((nint)self + 4) - *(int*)self >> 2;
	}

	internal unsafe static int fcf(csValenceList* self)
	{
		return *(int*)((nint)self + 12);
	}

	internal unsafe static void ValenceListFree(csValenceList* self)
	{
		IntVectorFree((lk*)self);
	}

	/// <summary>
	/// Assigns the vector part first, then copies the int at offset 12.
	/// </summary>
	internal unsafe static csValenceList* ValenceListAssign(csValenceList* self, csValenceList* other)
	{
		IntVectorAssign((lk*)self, (lk*)other);
		*(int*)((nint)self + 12) = *(int*)((nint)other + 12);
		return self;
	}

	/// <summary>
	/// Returns a pointer to the string at offset 32 inside the isotope, the same string
	/// ElementEquals compares in each 56-byte isotope.
	/// </summary>
	internal unsafe static basic_string* fcm(csIsotope* self)
	{
		return (basic_string*)((nint)self + 32);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ElementNotEquals(csElement* self, csElement* other)
	{
		return !ElementEquals(self, other);
	}

	/// <summary>
	/// Appends to the isotope list at offset 24, which ElementIsotopes returns and
	/// PeriodicTableFree releases.
	/// </summary>
	internal unsafe static void ElementAddIsotope(csElement* self, csIsotope* i)
	{
		IsotopeVectorPushBack((ll*)((nint)self + 24), i);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fcu(csElement* self)
	{
		return *(int*)((nint)self + 60) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ElementIsModified(csElement* self)
	{
		// Offset 0 is the modified byte that the element setters raise.
		return *(byte*)self != 0;
	}

	/// <summary>
	/// Getters returning csRealNum* or basic_string* hand back addresses inside the element.
	/// Writing through them does not set the modified byte.
	/// </summary>
	internal unsafe static csRealNum* fcw(csElement* self)
	{
		return (csRealNum*)((nint)self + 8);
	}

	internal unsafe static ll* ElementIsotopes(csElement* self)
	{
		return (ll*)((nint)self + 24);
	}

	internal unsafe static ElementNumber ElementAtomicNumber(csElement* self)
	{
		return (ElementNumber)(*(int*)((nint)self + 36));
	}

	internal unsafe static short fda(csElement* self)
	{
		return *(short*)((nint)self + 40);
	}

	internal unsafe static basic_string* ElementSymbol(csElement* self)
	{
		return (basic_string*)((nint)self + 44);
	}

	internal unsafe static short fdc(csElement* self)
	{
		// Reads the 4-byte int at offset 80 and truncates it to short, so 70000 comes back as
		// 4464.
		return (short)(*(int*)((nint)self + 80));
	}

	internal unsafe static basic_string* ElementName(csElement* self)
	{
		return (basic_string*)((nint)self + 84);
	}

	internal unsafe static csRealNum* fdf(csElement* self)
	{
		return (csRealNum*)((nint)self + 112);
	}

	internal unsafe static csRealNum* ElementMeltingPoint(csElement* self)
	{
		return (csRealNum*)((nint)self + 128);
	}

	internal unsafe static csRealNum* ElementBoilingPoint(csElement* self)
	{
		return (csRealNum*)((nint)self + 144);
	}

	internal unsafe static csRealNum* fdi(csElement* self)
	{
		return (csRealNum*)((nint)self + 160);
	}

	internal unsafe static csRealNum* fdj(csElement* self)
	{
		return (csRealNum*)((nint)self + 176);
	}

	internal unsafe static int fdk(csElement* self)
	{
		return *(int*)((nint)self + 192);
	}

	internal unsafe static int ElementGroup(csElement* self)
	{
		return *(int*)((nint)self + 196);
	}

	internal unsafe static int ElementPeriod(csElement* self)
	{
		return *(int*)((nint)self + 200);
	}

	internal unsafe static basic_string* fdn(csElement* self)
	{
		return (basic_string*)((nint)self + 204);
	}

	/// <summary>
	/// When the new symbol equals the stored one, nothing is written and the modified byte stays as
	/// it was. Each setter below follows the same compare-then-write pattern.
	/// </summary>
	internal unsafe static void ElementSetSymbol(csElement* self, basic_string* sym)
	{
		basic_string* asym = (basic_string*)((nint)self + 44);
		if (!StringEquals(sym, asym))
		{
			*(sbyte*)self = 1;
			StringAssign(asym, sym);
		}
	}

	internal unsafe static void ElementSetName(csElement* self, basic_string* name)
	{
		basic_string* name2 = (basic_string*)((nint)self + 84);
		if (!StringEquals(name2, name))
		{
			*(sbyte*)self = 1;
			StringAssign(name2, name);
		}
	}

	/// <summary>
	/// fdx writes the int at offset 192 that fdk reads, under the same change-only rule.
	/// </summary>
	internal unsafe static void fdx(csElement* self, int rad)
	{
		if (rad != *(int*)((nint)self + 192))
		{
			*(sbyte*)self = 1;
			*(int*)((nint)self + 192) = rad;
		}
	}

	internal unsafe static void ElementSetGroup(csElement* self, int group)
	{
		if (group != *(int*)((nint)self + 196))
		{
			*(sbyte*)self = 1;
			*(int*)((nint)self + 196) = group;
		}
	}

	internal unsafe static void ElementSetPeriod(csElement* self, int period)
	{
		if (period != *(int*)((nint)self + 200))
		{
			*(sbyte*)self = 1;
			*(int*)((nint)self + 200) = period;
		}
	}

	/// <summary>
	/// fea assigns the string at offset 204 that fdn reads, marking the element modified only when
	/// the string differs.
	/// </summary>
	internal unsafe static void fea(csElement* self, basic_string* disc)
	{
		basic_string* disc2 = (basic_string*)((nint)self + 204);
		if (!StringEquals(disc, disc2))
		{
			*(sbyte*)self = 1;
			StringAssign(disc2, disc);
		}
	}

	/// <summary>
	/// The boiling point at 144 is tested before the melting point at 128, using each csRealNum's
	/// value field. With a melting point of 0 and a boiling point of 100, 150 gives Gas, 100 and 25
	/// give Liquid, and 0 gives Solid, because both comparisons are strict.
	/// </summary>
	internal unsafe static cs_ElementState ElementState(csElement* self, float degreesCelsius)
	{
		if (degreesCelsius > *(double*)((nint)self + 144))
		{
			return cs_ElementState.Gas;
		}
		if (degreesCelsius > *(double*)((nint)self + 128))
		{
			return cs_ElementState.Liquid;
		}
		return cs_ElementState.Solid;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PeriodicTableNotEquals(csPeriodicTable* self, csPeriodicTable* other)
	{
		return !PeriodicTableEquals(self, other);
	}

	/// <summary>
	/// The slot vector's begin is at offset 4 and its end at 8, with 256-byte slots. Slot 0 is not
	/// an element, so 119 slots give 118, and an empty vector gives -1.
	/// </summary>
	internal unsafe static int PeriodicTableCount(csPeriodicTable* self)
	{
		return (*(int*)((nint)self + 4 + 4) - *(int*)((nint)self + 4) >> 8) - 1;
	}

	/// <summary>
	/// Element numbers 1 through the count map to begin + elmNo * 256, so 6 gives begin + 1536.
	/// Zero, negative or too-large numbers give null.
	/// </summary>
	internal unsafe static csElement* PeriodicTableElement(csPeriodicTable* self, int elmNo)
	{
		bool inRange = elmNo > 0 && elmNo <= (*(int*)((nint)self + 4 + 4) - *(int*)((nint)self + 4) >> 8) - 1;
		return (csElement*)(inRange ? (elmNo * 256 + *(int*)((nint)self + 4)) : 0);
	}

	internal unsafe static csElement* PeriodicTableElementConst(csPeriodicTable* self, int elmNo)
	{
		bool inRange = elmNo > 0 && elmNo <= (*(int*)((nint)self + 4 + 4) - *(int*)((nint)self + 4) >> 8) - 1;
		return (csElement*)(inRange ? (elmNo * 256 + *(int*)((nint)self + 4)) : 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsMetal(int e)
	{
		if (e < 11)
		{
			return e == 3 || e == 4;
		}
		if (e <= 13)
		{
			return true;
		}
		// Subtracting the lower bound and comparing as uint checks both ends at once: for e = 18,
		// e - 19 wraps to 4294967295 and fails the test.
		if ((uint)(e - 19) <= 13u || (uint)(e - 37) <= 14u || (uint)(e - 55) <= 29u)
		{
			return true;
		}
		return e >= 87;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsTransitionMetal(int e)
	{
		// Accepts 21 to 30, 39 to 48, 57 to 80 and 89 to 118.
		return (uint)(e - 21) <= 9u || (uint)(e - 39) <= 9u || (uint)(e - 57) <= 23u || (uint)(e - 89) <= 29u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSBlockOrTransitionMetal(int e)
	{
		switch (e)
		{
		case 3:
		case 4:
		case 11:
		case 12:
			return true;
		}
		// With the cases above, this accepts 3, 4, 11, 12, 19 to 30, 37 to 48, 55 to 80 and 87 to
		// 118.
		return (uint)(e - 19) <= 11u || (uint)(e - 37) <= 11u || (uint)(e - 55) <= 25u || (uint)(e - 87) <= 31u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsMainGroup(int e)
	{
		// This is true for 1 through 103 except the numbers IsTransitionMetal accepts, so e = 0 and
		// any e above 103 give false.
		return (uint)(e - 1) <= 102u && !IsTransitionMetal(e);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLanthanide(int e)
	{
		// Accepts 57 to 71; IsActinide below accepts 89 to 103.
		return (uint)(e - 57) <= 14u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsActinide(int e)
	{
		return (uint)(e - 89) <= 14u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsAlkaliMetal(int e)
	{
		switch (e)
		{
		case 3:
		case 11:
		case 19:
		case 37:
		case 55:
		case 87:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsAlkalineEarthMetal(int e)
	{
		// The offsets from 4 select 4, 12, 20, 38, 56 and 88.
		return (uint)(e - 4) switch
		{
			0u => true, 
			8u => true, 
			16u => true, 
			34u => true, 
			52u => true, 
			84u => true, 
			_ => false, 
		};
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsBoronGroup(int e)
	{
		// The offsets from 5 select 5, 13, 31, 49 and 81, the same set IsGroup13 lists.
		return (e - 5) switch
		{
			0 => true, 
			8 => true, 
			26 => true, 
			44 => true, 
			76 => true, 
			_ => false, 
		};
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsGroup13(int e)
	{
		switch (e)
		{
		case 5:
		case 13:
		case 31:
		case 49:
		case 81:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCarbonGroup(int e)
	{
		// IsCarbonGroup and IsGroup14 accept the same five numbers. IsNitrogenGroup, IsPnictogen
		// and IsGroup15 share one set, and IsOxygenGroup and IsChalcogen share another.
		switch (e)
		{
		case 6:
		case 14:
		case 32:
		case 50:
		case 82:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsGroup14(int e)
	{
		switch (e)
		{
		case 6:
		case 14:
		case 32:
		case 50:
		case 82:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNitrogenGroup(int e)
	{
		switch (e)
		{
		case 7:
		case 15:
		case 33:
		case 51:
		case 83:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPnictogen(int e)
	{
		switch (e)
		{
		case 7:
		case 15:
		case 33:
		case 51:
		case 83:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsGroup15(int e)
	{
		switch (e)
		{
		case 7:
		case 15:
		case 33:
		case 51:
		case 83:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsOxygenGroup(int e)
	{
		switch (e)
		{
		case 8:
		case 16:
		case 34:
		case 52:
		case 84:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsChalcogen(int e)
	{
		switch (e)
		{
		case 8:
		case 16:
		case 34:
		case 52:
		case 84:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsHeavyChalcogen(int e)
	{
		// The same set as IsChalcogen without 8.
		switch (e)
		{
		case 16:
		case 34:
		case 52:
		case 84:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsHalogen(int e)
	{
		// Every listed number is odd, so the parity test only lets even numbers skip the switch;
		// the results are the same without it.
		if ((e & 1) == 0)
		{
			return false;
		}
		switch (e)
		{
		case 9:
		case 17:
		case 35:
		case 53:
		case 85:
			return true;
		default:
			return false;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNobleGas(int e)
	{
		// Every listed number is even, so odd numbers return false before the switch.
		if ((e & 1) != 0)
		{
			return false;
		}
		switch (e)
		{
		case 2:
		case 10:
		case 18:
		case 36:
		case 54:
		case 86:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The index steps up after each noble gas: 2, 10, 18, 36, 54 and 86. It is 6 for 87 through 124
	/// and -1 above 124.
	/// Zero and negative numbers give 0.
	/// </summary>
	internal static int PeriodRow(int e)
	{
		// 26 passes the e <= 18 test and stops at e <= 36, giving 3. 3 gives 1.
		if (e <= 2)
		{
			return 0;
		}
		if (e <= 10)
		{
			return 1;
		}
		if (e <= 18)
		{
			return 2;
		}
		if (e <= 36)
		{
			return 3;
		}
		if (e <= 54)
		{
			return 4;
		}
		if (e <= 86)
		{
			return 5;
		}
		return e > 124 ? -1 : 6;
	}

	/// <summary>
	/// True for 1, 6 to 9 and 14 to 16; every other number, 0 and negatives included, gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ffi(int e)
	{
		bool result;
		if (e != 1)
		{
			if ((uint)(e - 6) <= 3u || (uint)(e - 14) <= 2u)
			{
				return true;
			}
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ffj(csPeriodicTable* self)
	{
		return *(byte*)((nint)self + 37) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ffk(csPeriodicTable* self)
	{
		// True only when the byte at 37 is zero and the slot vector is non-empty, that is, when
		// begin differs from end.
		return *(byte*)((nint)self + 37) == 0 && *(int*)((nint)self + 4) != *(int*)((nint)self + 4 + 4);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PeriodicTableIsModified(csPeriodicTable* self)
	{
		return *(byte*)((nint)self + 36) != 0;
	}

	/// <summary>
	/// Writes the flag at offset 36 directly, so it can also clear the flag. The elements' own
	/// modified bytes are not touched.
	/// </summary>
	internal unsafe static void PeriodicTableSetModified(csPeriodicTable* self, [MarshalAs(UnmanagedType.U1)] bool mod)
	{
		*(bool*)((nint)self + 36) = mod;
	}

	internal unsafe static cs_ElementState PeriodicTableElementState(csPeriodicTable* self, int e, float degreesCelsius)
	{
		// PeriodicTableElementConst returns null for an out-of-range element number, and the reads
		// below do not check for it. Callers must keep e in range, as checked by
		// PeriodicTableHasElement.
		csElement* ptr = PeriodicTableElementConst(self, e);
		return degreesCelsius > *(double*)((nint)ptr + 144) ? cs_ElementState.Gas : degreesCelsius > *(double*)((nint)ptr + 128) ? cs_ElementState.Liquid : cs_ElementState.Solid;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PeriodicTableHasElement(csPeriodicTable* self, int elmNo)
	{
		// Uses the same range test as PeriodicTableElement, so it is true exactly for the numbers
		// that lookup resolves.
		return elmNo > 0 && elmNo <= (*(int*)((nint)self + 4 + 4) - *(int*)((nint)self + 4) >> 8) - 1;
	}

	/// <summary>
	/// As with ObjectDelete, self is returned even after the block has been freed.
	/// </summary>
	internal unsafe static void* PeriodicTableDelete(csPeriodicTable* self, uint flags)
	{
		PeriodicTableFree(self);
		if ((flags & 1u) != 0u)
		{
			// Bit 0 decides whether the 40-byte table block is freed after PeriodicTableFree has
			// run.
			delete((void*)self, 40u);
		}
		return (void*)self;
	}

	/// <summary>
	/// ffs has an empty body.
	/// </summary>
	internal unsafe static void ffs(ccSparseSet_Unit* self)
	{
	}

	/// <summary>
	/// The argument's value is never read; overload resolution on its static type picks the result.
	/// ValTypeOf((short)5) gives Type_Int16, while a bare 5 binds to the int overload and gives
	/// Type_Int32.
	/// </summary>
	internal static ValType.Type ValTypeOf([MarshalAs(UnmanagedType.U1)] bool value)
	{
		return ValType.Type.Type_Bool;
	}

	internal static ValType.Type ValTypeOf(sbyte value)
	{
		return ValType.Type.Type_Int8;
	}

	internal static ValType.Type ValTypeOf(short value)
	{
		return ValType.Type.Type_Int16;
	}

	internal static ValType.Type ValTypeOf(int value)
	{
		return ValType.Type.Type_Int32;
	}

	internal static ValType.Type ValTypeOf(long value)
	{
		return ValType.Type.Type_Int64;
	}

	internal static ValType.Type ValTypeOf(byte value)
	{
		return ValType.Type.Type_UInt8;
	}

	internal static ValType.Type ValTypeOf(ushort value)
	{
		return ValType.Type.Type_UInt16;
	}

	internal static ValType.Type ValTypeOf(uint value)
	{
		return ValType.Type.Type_UInt32;
	}

	internal static ValType.Type ValTypeOf(ulong value)
	{
		return ValType.Type.Type_UInt64;
	}

	internal static ValType.Type ValTypeOf(float value)
	{
		return ValType.Type.Type_Float;
	}

	internal static ValType.Type ValTypeOf(double value)
	{
		return ValType.Type.Type_Double;
	}

	/// <summary>
	/// Returns Type_StdString for any pointer, null included.
	/// </summary>
	internal unsafe static ValType.Type ValTypeOf(basic_string* value)
	{
		return ValType.Type.Type_StdString;
	}

	/// <summary>
	/// True for the numeric types wider than one byte: bool, the 8-bit types and strings are
	/// excluded.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ValTypeIsMultiByteNumber(ValType.Type type)
	{
		switch (type)
		{
		case ValType.Type.Type_Int16:
		case ValType.Type.Type_Int32:
		case ValType.Type.Type_Int64:
		case ValType.Type.Type_UInt16:
		case ValType.Type.Type_UInt32:
		case ValType.Type.Type_UInt64:
		case ValType.Type.Type_Float:
		case ValType.Type.Type_Double:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Entries are 28 bytes, each with its name string at offset 0, in a vector at offset 4. The
	/// scan is linear and returns the first match, so with duplicate names the lowest index wins.
	/// It returns -1 when nothing matches.
	/// </summary>
	internal unsafe static int NameValueCollectionIndexOf(NameValueCollection* self, basic_string* name)
	{
		int index = 0;
		sl* entries = (sl*)((nint)self + 4);
		// The emptiness check guards the do-while, whose body would otherwise run once and read
		// past an empty vector.
		if ((uint)((*(int*)((nint)entries + 4) - *(int*)entries) / 28) > 0u)
		{
			int offset = 0;
			do
			{
				if (StringEquals((basic_string*)(offset + *(int*)entries), name))
				{
					return index;
				}
				index++;
				offset += 28;
			}
			while ((uint)index < (uint)((*(int*)((nint)entries + 4) - *(int*)entries) / 28));
		}
		return -1;
	}

	/// <summary>
	/// Copies the two strings at 0 and 24, then the int at 48 and the doubles at 56 and 64.
	/// </summary>
	internal unsafe static ColorByAtomProp* ColorByAtomPropAssign(ColorByAtomProp* self, ColorByAtomProp* other)
	{
		StringAssign((basic_string*)self, (basic_string*)other);
		StringAssign((basic_string*)((nint)self + 24), (basic_string*)((nint)other + 24));
		*(int*)((nint)self + 48) = *(int*)((nint)other + 48);
		*(double*)((nint)self + 48 + 8) = *(double*)((nint)other + 48 + 8);
		*(double*)((nint)self + 48 + 8 + 8) = *(double*)((nint)other + 48 + 8 + 8);
		return self;
	}

	/// <summary>
	/// Frees a CDX attribute's data block.
	/// </summary>
	internal unsafe static void CDXFreeData(int block)
	{
		delete((void*)block, 0uL);
	}

	/// <summary>
	/// CDX data is little-endian: these read an INT16, UINT16, INT32 and UINT32 at the address.
	/// </summary>
	internal static short CDXReadInt16(int data)
	{
		return (short)CDXReadUInt16(data);
	}

	internal unsafe static ushort CDXReadUInt16(int data)
	{
		// The low byte comes first: bytes 0x34, 0x12 give 0x1234, and the signed form turns 0xFFFF
		// into -1.
		return (ushort)(*(byte*)data | *(byte*)(data + 1) << 8);
	}

	internal static int CDXReadInt32(int data)
	{
		return (int)CDXReadUInt32(data);
	}

	internal static uint CDXReadUInt32(int data)
	{
		// Two 16-bit reads make one 32-bit value: bytes 78 56 34 12 give 0x12345678.
		return CDXReadUInt16(data) | (uint)CDXReadUInt16(data + 2) << 16;
	}

	/// <summary>
	/// Records the change: the modified byte sits at offset 40, before the mode (41) and option (42).
	/// </summary>
	internal unsafe static void DisplayPropertiesChanged(ModelDisplayProperties* self)
	{
		*(sbyte*)((nint)self + 40) = 1;
	}

	internal unsafe static void ObjectFree(ccObject* self)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RealNumEquals(csRealNum* self, csRealNum* v2)
	{
		// Both doubles must match exactly; 0.0 equals -0.0, and a NaN never compares equal.
		return *(double*)self == *(double*)v2 && *(double*)((nint)self + 8) == *(double*)((nint)v2 + 8);
	}

	/// <summary>
	/// Two elements are equal when every value the getters read is, isotopes included (count, 32
	/// plain bytes and the string at offset 32 of each 56-byte isotope). The modified byte is not
	/// compared.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ElementEquals(csElement* self, csElement* other)
	{
		// The fields are compared in getter order with short-circuiting, so the first difference
		// returns false.
		if (!RealNumEquals(fcw(self), fcw(other)) || ElementAtomicNumber(self) != ElementAtomicNumber(other) || fda(self) != fda(other) || !StringEquals(ElementSymbol(self), ElementSymbol(other)) || fdc(self) != fdc(other) || !StringEquals(ElementName(self), ElementName(other)) || !RealNumEquals(fdf(self), fdf(other)) || !RealNumEquals(ElementMeltingPoint(self), ElementMeltingPoint(other)) || !RealNumEquals(ElementBoilingPoint(self), ElementBoilingPoint(other)) || !RealNumEquals(fdi(self), fdi(other)) || !RealNumEquals(fdj(self), fdj(other)) || fdk(self) != fdk(other) || ElementGroup(self) != ElementGroup(other) || ElementPeriod(self) != ElementPeriod(other) || !StringEquals(fdn(self), fdn(other)))
		{
			return false;
		}
		ll* isotopes = ElementIsotopes(self);
		ll* others = ElementIsotopes(other);
		// The isotope lists are compared by byte span; because every isotope is 56 bytes, equal
		// spans mean equal counts.
		int span = *(int*)((nint)isotopes + 4) - *(int*)isotopes;
		if (span != *(int*)((nint)others + 4) - *(int*)others)
		{
			return false;
		}
		for (int offset = 0; offset < span; offset += 56)
		{
			nint isotope = *(int*)isotopes + offset;
			nint otherIsotope = *(int*)others + offset;
			// The first 32 bytes of each isotope are compared bitwise as eight ints.
			for (int i = 0; i < 32; i += 4)
			{
				if (*(int*)(isotope + i) != *(int*)(otherIsotope + i))
				{
					return false;
				}
			}
			if (!StringEquals((basic_string*)(isotope + 32), (basic_string*)(otherIsotope + 32)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Two tables are equal when they hold as many elements and each pair is equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PeriodicTableEquals(csPeriodicTable* self, csPeriodicTable* other)
	{
		int count = PeriodicTableCount(self);
		if (count != PeriodicTableCount(other))
		{
			return false;
		}
		// Numbering starts at 1 to match PeriodicTableElement. When both tables are empty the
		// count is -1, the loop is skipped and the result is true.
		for (int elmNo = 1; elmNo <= count; elmNo++)
		{
			if (!ElementEquals(PeriodicTableElement(self, elmNo), PeriodicTableElement(other, elmNo)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The table's destructor: frees every slot's strings and isotope list, then the slot array.
	/// </summary>
	internal unsafe static void PeriodicTableFree(csPeriodicTable* self)
	{
		nint slots = (nint)self + 4;
		// The walk starts at begin, so slot 0 is released along with the element slots.
		for (nint slot = *(int*)slots; slot < *(int*)(slots + 4); slot += 256)
		{
			StringFree((basic_string*)(slot + 44));
			StringFree((basic_string*)(slot + 84));
			StringFree((basic_string*)(slot + 204));
			// Each isotope's string is freed before VectorFree releases the isotope storage; in
			// the other order, the strings would be read from freed memory.
			for (nint isotope = *(int*)(slot + 24); isotope < *(int*)(slot + 28); isotope += 56)
			{
				StringFree((basic_string*)(isotope + 32));
			}
			VectorFree((void*)(slot + 24));
		}
		// The slot array is released only after every slot's own allocations are gone.
		VectorFree((void*)slots);
	}
}
