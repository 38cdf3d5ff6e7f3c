// Declaration of the native monomer template that ListItemInfo points at.
internal struct cceMonomerTemplate { }
