/*
 * OnlineDataCom imports the namespaces SBS and MP.Utility but uses nothing from them. An empty
 * namespace is not emitted, so each holds one empty internal class for its using to compile.
 */
namespace SBS
{
	internal class NamespaceAnchor {}
}

namespace MP.Utility
{
	internal class NamespaceAnchor {}
}
