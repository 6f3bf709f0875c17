// Namespaces that the battle view files import but that hold nothing the game uses; declaring
// them lets those using directives resolve.

namespace Wizard.Battle.Animation { }

namespace Wizard.Battle.Cemetery { }

namespace Wizard.Battle.Ep { }

namespace Wizard.Battle.EnumType { }

namespace Wizard.Battle.Extension { }

namespace Wizard.Battle.Model.BattleCard { }

namespace Wizard.Battle.Pp { }

namespace Wizard.Battle.View.Cache { }

namespace Wizard.Battle.View.Hand { }

namespace Wizard.Battle.View.Vfx.View { }

namespace Wizard.Battle.Def { }

namespace Wizard.Battle.Info { }

namespace Wizard.Battle.Server { }

namespace Wizard.Battle.Skill { }

namespace Wizard.Battle.ToolboxBattleAction { }

namespace Wizard.Battle.ToolboxBattleMgr.Ability { }

namespace Wizard.Character { }

namespace UI.Battle { }
