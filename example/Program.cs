// The host's part, and no more: for each atomic number on the command line, the element's period
// row (ffh) and the families that Module1.Chemistry.cs puts it in.
using System;
using System.Linq;

static class Program
{
    static readonly (string Family, Func<int, bool> Test)[] Families =
    {
        ("metal", Module1.fen),
        ("transition metal", Module1.feo),
        ("s-, d- or f-block metal", Module1.fep),
        ("main group", Module1.feq),
        ("lanthanide", Module1.fer),
        ("actinide", Module1.fes),
        ("alkali metal", Module1.fet),
        ("alkaline earth metal", Module1.feu),
        ("boron group", Module1.fev),
        ("carbon group", Module1.fex),
        ("nitrogen group", Module1.fez),
        ("oxygen group", Module1.ffc),
        ("chalcogen below oxygen", Module1.ffe),
        ("halogen", Module1.fff),
        ("noble gas", Module1.ffg),
        ("common nonmetal", Module1.ffi),
    };

    static void Main(string[] args)
    {
        foreach (string arg in args)
        {
            int e = int.Parse(arg);
            string families = string.Join(", ", Families.Where(f => f.Test(e)).Select(f => f.Family));
            Console.WriteLine($"{e}: row {Module1.ffh(e)}; {(families.Length == 0 ? "no family" : families)}");
        }
    }
}
