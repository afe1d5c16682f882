// Stand-in for the EmitToolbox package, which no registry serves; the files use none of it.
namespace EmitToolbox.Utilities { }
