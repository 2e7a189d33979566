// Namespaces that the console's files import but whose types are not part of this product's
// code: each gets one empty type so that the using directives compile.
namespace Sydavan.ConfigTool
{
	internal static class NamespaceDoc { }
}

namespace Sydavan.FaultTolerance
{
	internal static class NamespaceDoc { }
}

namespace Sydavan.AgentMgt
{
	internal static class NamespaceDoc { }
}

namespace Sydavan.Console.Logs
{
	internal static class NamespaceDoc { }
}
