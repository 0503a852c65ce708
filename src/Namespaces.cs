/*
 * OnlineDataCom imports the namespaces SBS and MP.Utility, the in-game GUI (GUI_Manager, GUI_Editor,
 * IG_OptionMenu, IG_PBD_GUI) Eclipse.* and GALMEZA.Util, but they use nothing from them. An empty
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

namespace Eclipse.Math
{
	internal class NamespaceAnchor {}
}

namespace Eclipse.Input
{
	internal class NamespaceAnchor {}
}

namespace Eclipse.Time
{
	internal class NamespaceAnchor {}
}

namespace Eclipse.Utils
{
	internal class NamespaceAnchor {}
}

namespace GALMEZA.Util
{
	internal class NamespaceAnchor {}
}
