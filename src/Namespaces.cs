// Namespaces that using directives name and that hold no type used by the game.
namespace SGSXML { }
namespace SGSXML.tools { }
namespace PELSARAXml { }
namespace PELSARACore.Lib { }
namespace PELSARACore.Helpers { }
namespace PELSARACore.Graphics { }
