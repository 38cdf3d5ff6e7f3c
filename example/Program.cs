// The host's part, and no more: for each atomic number on the command line, the element's period
// row (PeriodRow) and the families that Module1.Chemistry.cs puts it in.
using System;
using System.Linq;

static class Program
{
    static readonly (string Family, Func<int, bool> Test)[] Families =
    {
        ("metal", Module1.IsMetal),
        ("transition metal", Module1.IsTransitionMetal),
        ("s-, d- or f-block metal", Module1.IsSBlockOrTransitionMetal),
        ("main group", Module1.IsMainGroup),
        ("lanthanide", Module1.IsLanthanide),
        ("actinide", Module1.IsActinide),
        ("alkali metal", Module1.IsAlkaliMetal),
        ("alkaline earth metal", Module1.IsAlkalineEarthMetal),
        ("boron group", Module1.IsBoronGroup),
        ("carbon group", Module1.IsCarbonGroup),
        ("nitrogen group", Module1.IsNitrogenGroup),
        ("oxygen group", Module1.IsOxygenGroup),
        ("chalcogen below oxygen", Module1.IsHeavyChalcogen),
        ("halogen", Module1.IsHalogen),
        ("noble gas", Module1.IsNobleGas),
        ("common nonmetal", Module1.ffi),
    };

    static void Main(string[] args)
    {
        foreach (string arg in args)
        {
            int e = int.Parse(arg);
            string families = string.Join(", ", Families.Where(f => f.Test(e)).Select(f => f.Family));
            Console.WriteLine($"{e}: row {Module1.PeriodRow(e)}; {(families.Length == 0 ? "no family" : families)}");
        }
    }
}
