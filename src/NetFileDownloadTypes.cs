// Declarations of the native types that Module1.NetFileDownload.cs reaches by byte offset; the code
// declares no fields.
internal struct CGetNetFile { }
internal struct CGetNetFileDlg { }

internal struct ExtensionMenuMap
{
    internal struct MapKey { }
}
