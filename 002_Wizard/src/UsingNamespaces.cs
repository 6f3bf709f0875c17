// Namespaces that files import but that hold nothing the game uses; declaring them lets those
// using directives resolve.

namespace CC { }

namespace DataTableRows { }

namespace Extensions { }

namespace GameDataDefine { }

namespace GameDataEditor { }

namespace GSTools { }

namespace Http { }

namespace Master { }

namespace NetWork { }

namespace TellalinGameSystem.Utility { }

namespace TellalinTween { }

namespace ToolboxAutoTest { }

namespace Cute.Lz4 { }

namespace Cute.Network { }
