// Empty stand-in for EmitToolbox, which no registry serves.
namespace EmitToolbox.Utilities { }
