/*
 * xUnit tests drive Module1's chemistry, CDX, color table and display routines on memory laid out
 * by hand, with 32-bit fields written at byte offsets and vectors stored as first, last and end
 * words. Helpers build isotopes, elements and a two-element periodic table through the real
 * setters, so later tests compare, look up and tear down real structures. Freeing is checked
 * through the arena: delete on a block that is already freed finds no entry in arenaBlockSizes and
 * throws KeyNotFoundException, so each Assert.Throws of it shows that the routine under test
 * released that block.
 */
using System.Collections.Generic;
using System.Linq;
using cs;
using Xunit;
using static Module1;
using static Native;

public unsafe class ChemistryTests
{
    delegate void Edit(csElement* e);

    const string Note = "carbon twelve, the usual one";
    static readonly int[] Zeros = { 0, 0, 0 };
    /// <summary>
    /// Six setter calls used by Element and by the modified-flag test, which runs each one twice.
    /// </summary>
    static readonly Edit[] Edits =
    {
        e => ElementSetSymbol(e, Str("C")),
        e => ElementSetName(e, Str("Carbon")),
        e => fdx(e, 77),
        e => ElementSetGroup(e, 14),
        e => ElementSetPeriod(e, 2),
        e => fea(e, Str("the basis of organic chemistry")),
    };

    /// <summary>
    /// Reads three ints at byte offset at, such as a vector's first, last and end words; Zeros is
    /// what a cleared vector shows.
    /// </summary>
    static int[] Words(void* p, int at = 0)
    {
        int* w = (int*)((byte*)p + at);
        return new[] { w[0], w[1], w[2] };
    }

    /// <summary>
    /// Points the first three words of an objectSize-byte object at storage holding items, with
    /// last equal to end, so the vector starts full and any push must grow it; with objectSize 16,
    /// word 3 is left for the caller.
    /// </summary>
    static int* Vector(uint objectSize, params int[] items)
    {
        int* v = Block<int>(objectSize), storage = Block<int>((uint)items.Length * 4);
        for (int i = 0; i < items.Length; i++) storage[i] = items[i];
        v[0] = (int)storage;
        v[1] = v[2] = (int)(storage + items.Length);
        return v;
    }

    /// <summary>
    /// A 56-byte isotope whose first word is 12; its Note text is read back later at +32 of the
    /// copy an element keeps.
    /// </summary>
    static csIsotope* Isotope()
    {
        csIsotope* i = Block<csIsotope>(56);
        *(int*)i = 12;
        StringAssign(fcm(i), Str(Note));
        return i;
    }

    // Every setter, an isotope, melting point 10n and boiling point 100n.
    static csElement* Element(csElement* e, int n)
    {
        foreach (Edit edit in Edits) edit(e);
        ElementAddIsotope(e, Isotope());
        *(double*)((byte*)e + 128) = 10 * n;
        *(double*)((byte*)e + 144) = 100 * n;
        return e;
    }

    /// <summary>
    /// A 40-byte table whose vector at +4 holds three 256-byte slots, with slot n at first + n *
    /// 256; only slots 1 and 2 are filled, and the tests expect a count of 2 and null for 0 and 3.
    /// </summary>
    static csPeriodicTable* Table()
    {
        csPeriodicTable* t = Block<csPeriodicTable>(40);
        int* words = (int*)((byte*)t + 4);
        words[0] = (int)Block<byte>(3 * 256);
        words[1] = words[2] = words[0] + 3 * 256;
        for (int n = 1; n <= 2; n++) Element((csElement*)(words[0] + n * 256), n);
        return t;
    }

    [Fact]
    public void Families_and_period_row_of_atomic_numbers()
    {
        System.Func<int, bool>[] families =
        {
            IsMetal, IsTransitionMetal, IsSBlockOrTransitionMetal, IsMainGroup, IsLanthanide, IsActinide, IsAlkaliMetal,
            IsAlkalineEarthMetal, IsBoronGroup, IsGroup13, IsCarbonGroup, IsGroup14, IsNitrogenGroup, IsPnictogen,
            IsGroup15, IsOxygenGroup, IsChalcogen, IsHeavyChalcogen, IsHalogen, IsNobleGas, ffi,
        };
        // One bit per family above, in groups: IsMetal..IsMainGroup, IsLanthanide IsActinide,
        // IsAlkaliMetal IsAlkalineEarthMetal, IsBoronGroup IsGroup13, IsCarbonGroup IsGroup14,
        // IsNitrogenGroup..IsGroup15, IsOxygenGroup..IsHeavyChalcogen, IsHalogen..ffi.
        string[] expected =
        {
            "6: 0001 00 00 00 11 000 000 001 row 1", "7: 0001 00 00 00 00 111 000 001 row 1",
            "13: 1001 00 00 11 00 000 000 000 row 2", "17: 0001 00 00 00 00 000 000 100 row 2",
            "18: 0001 00 00 00 00 000 000 010 row 2", "34: 0001 00 00 00 00 000 111 000 row 3",
            "58: 1110 10 00 00 00 000 000 000 row 5", "87: 1011 00 10 00 00 000 000 000 row 6",
            "88: 1011 00 01 00 00 000 000 000 row 6", "89: 1110 01 00 00 00 000 000 000 row 6",
            "130: 1000 00 00 00 00 000 000 000 row -1",
        };
        foreach (string line in expected)
        {
            int e = int.Parse(line.Split(':')[0]);
            // One character per family in the order of families, lining up with the groups in
            // expected; for 13 the first group reads 1001 because, of the first four tests, only
            // IsMetal and IsMainGroup hold.
            string bits = new string(families.Select(f => f(e) ? '1' : '0').ToArray());
            Assert.Equal(line.Replace(" ", ""), $"{e}:{bits}row{PeriodRow(e)}");
        }
    }

    [Fact]
    public void Period_row_steps_after_each_noble_gas()
    {
        // Rows count from 0 and step just after each noble gas: up to 2, even -1, gives 0; 3 and
        // 10 give 1; 11 gives 2; 86 gives 5; 87 to 124 give 6; 125 gives -1.
        int[] numbers = { -1, 0, 2, 3, 10, 11, 18, 19, 36, 37, 54, 55, 86, 87, 88, 124, 125 };
        int[] rows = { 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6, -1 };
        Assert.Equal(rows, numbers.Select(PeriodRow).ToArray());
    }

    [Fact]
    public void Periodic_table_counts_looks_up_compares_and_tears_down()
    {
        csPeriodicTable* a = Table(), b = Table();
        Assert.Equal(2, PeriodicTableCount(a));
        Assert.Equal(Words(a, 4)[0] + 512, (int)PeriodicTableElement(a, 2));
        Assert.Equal((int)PeriodicTableElement(a, 1), (int)PeriodicTableElementConst(a, 1));
        Assert.True(PeriodicTableElement(a, 0) == null && PeriodicTableElement(a, 3) == null && PeriodicTableElementConst(a, 3) == null);
        // Element 1 melts at 10 and boils at 100, element 2 at 20 and 200; the state changes only
        // above a point, so 2 at 20 is still solid and 1 at 100 is still liquid.
        Assert.Equal(cs_ElementState.Gas, PeriodicTableElementState(a, 1, 150f));
        Assert.Equal(cs_ElementState.Liquid, PeriodicTableElementState(a, 2, 150f));
        Assert.Equal(cs_ElementState.Solid, PeriodicTableElementState(a, 2, 20f));
        Assert.Equal(cs_ElementState.Liquid, ElementState(PeriodicTableElement(a, 1), 100f));
        Assert.Equal(cs_ElementState.Gas, ElementState(PeriodicTableElement(a, 1), 150f));

        Assert.False(PeriodicTableNotEquals(a, b));
        // Two tables built alike compare equal until a single fdx edit to element 2 of b.
        fdx(PeriodicTableElement(b, 2), 99);
        Assert.True(PeriodicTableNotEquals(a, b));

        // Slot array, description text, isotope list and isotope text.
        byte* first = (byte*)PeriodicTableElement(a, 1);
        int[] freed = { Words(a, 4)[0], *(int*)(first + 204), *(int*)(first + 24), *(int*)(*(int*)(first + 24) + 32) };
        // Flag 0 tears down the contents but keeps the table's own block, so delete(a, 40) works;
        // flag 1 frees b too, so deleting b again throws.
        PeriodicTableDelete(a, 0);
        Assert.Equal(Zeros, Words(a, 4));
        foreach (int block in freed) Assert.Throws<KeyNotFoundException>(() => delete((void*)block, 0));
        delete(a, 40);
        PeriodicTableDelete(b, 1);
        Assert.Throws<KeyNotFoundException>(() => delete(b, 40));
    }

    [Fact]
    public void Element_setters_mark_real_changes_and_isotopes_are_own_copies()
    {
        csElement* e = Block<csElement>(256);
        // Byte +0 is the modified flag: each setter runs twice from a cleared flag, and the second
        // run, writing the same value, must leave it clear.
        foreach (Edit edit in Edits)
        {
            *(byte*)e = 0;
            edit(e);
            Assert.True(ElementIsModified(e));
            *(byte*)e = 0;
            edit(e);
            Assert.False(ElementIsModified(e));
        }

        csIsotope* isotope = Isotope();
        ElementAddIsotope(e, isotope);
        // Rewriting and freeing the source string after the add shows that the element holds its
        // own 56-byte copy, still reading Note.
        StringAssign(fcm(isotope), Str(Note.ToUpper()));
        StringFree(fcm(isotope));
        int* list = (int*)ElementIsotopes(e);
        Assert.Equal(56, list[1] - list[0]);
        Assert.Equal(12, *(int*)list[0]);
        Assert.Equal(Note, Text((std.basic_string*)(list[0] + 32)));

        csElement* twin = Element(Block<csElement>(256), 0);
        Assert.False(ElementNotEquals(e, twin));
        StringAssign((std.basic_string*)(*(int*)ElementIsotopes(twin) + 32), Str("carbon thirteen"));
        // The comparison covers isotope text, since carbon thirteen makes the elements differ;
        // with the text restored, a period of 3 alone also makes them differ.
        Assert.True(ElementNotEquals(e, twin));
        StringAssign((std.basic_string*)(*(int*)ElementIsotopes(twin) + 32), Str(Note));
        ElementSetPeriod(twin, 3);
        Assert.True(ElementNotEquals(e, twin));
    }

    [Fact]
    public void Cdx_attribute_replaces_its_data_and_reads_it_little_endian()
    {
        byte* attribute = Block<byte>(12), old = Block<byte>(2), data = Block<byte>(4);
        *(int*)attribute = (int)old;
        *(int*)(attribute + 4) = 2;
        *(ushort*)(attribute + 8) = 0x0421;
        data[0] = 0xFE;
        data[1] = data[2] = data[3] = 0xFF;
        var a = (CDXAttribute*)attribute;
        // Layout: data at +0, size at +4, tag at +8. The old 2-byte data is freed, and
        // little-endian FE FF FF FF reads as -2 signed, 0xFFFE and 0xFFFFFFFE unsigned.
        CDXAttributeSetData(a, (sbyte*)data, 4);
        Assert.Throws<KeyNotFoundException>(() => delete(old, 2));
        Assert.Equal(((short)-2, (ushort)0xFFFE, -2, 0xFFFFFFFEu), (CDXAttributeInt16(a), CDXAttributeUInt16(a), CDXAttributeInt32(a), CDXAttributeUInt32(a)));
        Assert.Equal((4u, (ushort)0x0421), (CDXAttributeSize(a), CDXAttributeTag(a)));
    }

    [Fact]
    public void Color_table_is_copied_moved_and_destroyed()
    {
        int* source = Vector(12, 0xFF0000, 0x00FF00, 0x0000FF), a = Block<int>(12), b = Block<int>(12);
        // Assign and Copy each give the target its own 12-byte storage, so the pointers differ
        // while the colors match.
        CDXColorTableAssign((CDXColorTable*)a, (CDXColorTable*)source);
        CDXColorTableCopy((CDXColorTable*)b, (CDXColorTable*)source);
        foreach (int* copy in new[] { a, b })
        {
            Assert.NotEqual(source[0], copy[0]);
            Assert.Equal(12, copy[1] - copy[0]);
            Assert.Equal(new[] { 0xFF0000, 0x00FF00, 0x0000FF }, Words((void*)copy[0]));
        }

        int[] storage = Words(source);
        // A move passes the three words over unchanged and zeroes the source; Free zeroes them and
        // releases the storage.
        CDXColorTableMoveAssign((CDXColorTable*)a, (CDXColorTable*)source);
        Assert.Equal(storage, Words(a));
        Assert.Equal(Zeros, Words(source));
        CDXColorTableMove((CDXColorTable*)b, (CDXColorTable*)a);
        Assert.Equal(storage, Words(b));
        Assert.Equal(Zeros, Words(a));
        CDXColorTableFree((CDXColorTable*)b);
        Assert.Equal(Zeros, Words(b));
        Assert.Throws<KeyNotFoundException>(() => delete((void*)storage[0], 0));
    }

    [Fact]
    public void Real_numbers_and_valence_lists()
    {
        double* x = Block<double>(16), y = Block<double>(16);
        x[0] = y[0] = 1.5;
        x[1] = y[1] = -2;
        Assert.False(RealNumNotEquals((csRealNum*)x, (csRealNum*)y));
        y[1] = -2.5;
        Assert.True(RealNumNotEquals((csRealNum*)x, (csRealNum*)y));
        // With tolerance 0.01, -0.001 counts as zero but 0.02 and -0.02 do not.
        foreach (var (value, zero) in new[] { (-0.001, true), (0.02, false), (-0.02, false) })
        {
            x[0] = value;
            Assert.Equal(zero, RealNumIsZero((csRealNum*)x, 0.01));
        }

        // Equality needs both the int items and word 3 to match; Count gives 2 for 8 bytes of
        // ints.
        int* list = Vector(16, 2, 4), copy = Block<int>(16);
        list[3] = 1;
        csValenceList* l = (csValenceList*)list, c = (csValenceList*)copy;
        ValenceListAssign(c, l);
        Assert.True(ValenceListEquals(c, l));
        Assert.Equal(2, ValenceListCount(c));
        copy[3] = 3;
        Assert.False(ValenceListEquals(c, l));
        copy[3] = 1;
        ((int*)copy[0])[1] = 6;
        Assert.False(ValenceListEquals(c, l));
        ValenceListFree(c);
        Assert.Equal(Zeros, Words(copy));
    }

    [Fact]
    public void Model_display_option_and_mode_record_the_change()
    {
        byte* m = Block<byte>(44);
        // Byte 40 marks a change, 41 holds the mode and 42 the option: option 3 gives 1, 0, 3;
        // after byte 40 is cleared, mode 2 gives 1, 2, 3.
        DisplayPropertiesSetOption((ModelDisplayProperties*)m, (ModelDisplayOption)3);
        Assert.Equal(new byte[] { 1, 0, 3 }, new[] { m[40], m[41], m[42] });
        m[40] = 0;
        DisplayPropertiesSetMode((ModelDisplayProperties*)m, (ModelDisplayMode)2);
        Assert.Equal(new byte[] { 1, 2, 3 }, new[] { m[40], m[41], m[42] });
    }

    [Fact]
    public void Value_types_names_color_props_and_ccObject()
    {
        ValType.Type[] types =
        {
            ValTypeOf(true), ValTypeOf((sbyte)1), ValTypeOf((short)1), ValTypeOf(1), ValTypeOf(1L),
            ValTypeOf((byte)1), ValTypeOf((ushort)1), ValTypeOf(1u), ValTypeOf(1ul), ValTypeOf(1f),
            ValTypeOf(1.0), ValTypeOf(Str("1")),
        };
        Assert.Equal(Enumerable.Range(0, 12).Select(i => (ValType.Type)i).ToArray(), types);
        // Only the 2- to 8-byte numbers count as multi-byte, so Bool, Int8, UInt8 and StdString
        // read 0.
        Assert.Equal("001110111110", new string(types.Select(t => ValTypeIsMultiByteNumber(t) ? '1' : '0').ToArray()));

        // Entries are 28 bytes with the name string at +0, in a vector at +4; IndexOf gives the
        // first match, so the duplicate beta gives 1 both times, and gamma gives -1.
        byte* names = Block<byte>(16), entries = Block<byte>(3 * 28);
        string[] entryNames = { "alpha", "beta", "beta" };
        for (int i = 0; i < 3; i++) StringAssign((std.basic_string*)(entries + i * 28), Str(entryNames[i]));
        *(int*)(names + 4) = (int)entries;
        *(int*)(names + 8) = *(int*)(names + 12) = (int)entries + 3 * 28;
        int[] found = entryNames.Concat(new[] { "gamma" }).Select(n => NameValueCollectionIndexOf((NameValueCollection*)names, Str(n))).ToArray();
        Assert.Equal(new[] { 0, 1, 1, -1 }, found);
        Assert.Equal(-1, NameValueCollectionIndexOf((NameValueCollection*)Block<byte>(16), Str("alpha")));

        byte* from = Block<byte>(72), to = Block<byte>(72);
        StringAssign((std.basic_string*)from, Str("charge"));
        // At 27 chars this name is longer than the 15 inline chars, so the assign is also checked
        // on heap text.
        StringAssign((std.basic_string*)(from + 24), Str("a palette name over sixteen"));
        *(int*)(from + 48) = 7;
        *(double*)(from + 56) = -1.5;
        *(double*)(from + 64) = 2.5;
        ColorByAtomPropAssign((ColorByAtomProp*)to, (ColorByAtomProp*)from);
        Assert.Equal(("charge", "a palette name over sixteen"), (Text((std.basic_string*)to), Text((std.basic_string*)(to + 24))));
        Assert.Equal((7, -1.5, 2.5), (*(int*)(to + 48), *(double*)(to + 56), *(double*)(to + 64)));

        ccObject* o = Block<ccObject>(8);
        // Both flags return o; after flag 1 the block is gone, so the following delete throws.
        Assert.True(ObjectDelete(o, 0) == o && ObjectDelete(o, 1) == o);
        Assert.Throws<KeyNotFoundException>(() => delete(o, 8));
    }
}
