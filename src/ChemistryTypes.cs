// Declarations of the native types that Module1.Chemistry.cs reaches by byte offset; the code
// declares no fields.
namespace cs
{
	/// <summary>
	/// These empty structs are only pointer targets; sizeof gives 1, so their fields are read
	/// through byte offsets.
	/// </summary>
	internal struct csRange { }
	internal struct csRange_double { }
	internal struct csRealNum { }
	internal struct csValenceList { }
	internal struct csIsotope { }
	internal struct csElement { }
	internal struct csPeriodicTable { }

	/// <summary>
	/// Implicit values: Solid 0, Liquid 1, Gas 2.
	/// </summary>
	internal enum cs_ElementState
	{
		Solid,
		Liquid,
		Gas
	}
}

internal struct CDXAttribute { }
internal struct CDXObject { }
internal struct CDXAttributes { }
internal struct CDXObjectsByTag { }
internal struct CDXString { }
internal struct CDXFontTable { }
internal struct CDXColorTable { }
internal struct CSWColor { }
internal struct CSWFloatColor { }
internal struct ModelDisplayProperties { }
/// <summary>
/// These declare no members, so values arrive as casts such as (ModelDisplayOption)3.
/// </summary>
internal enum ModelDisplayOption { }
internal enum ModelDisplayMode { }
internal enum ccObjectType { }
internal enum ElementNumber { }
internal struct ccObject { }
internal struct ccSparseSet_Unit { }
internal struct NameValueCollection { }
internal struct ColorByAtomProp { }

internal struct ValType
{
	/// <summary>
	/// Values run from 0 for Type_Bool to 11 for Type_StdString, and the tests check ValTypeOf
	/// against this order.
	/// </summary>
	internal enum Type
	{
		Type_Bool,
		Type_Int8,
		Type_Int16,
		Type_Int32,
		Type_Int64,
		Type_UInt8,
		Type_UInt16,
		Type_UInt32,
		Type_UInt64,
		Type_Float,
		Type_Double,
		Type_StdString
	}
}
