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

namespace Tellalin.Constants { }

namespace Tellalin.Result { }

namespace Tellalin.Utility { }

namespace TellalinGameSystem.Utility { }

namespace TellalinTween { }

namespace ToolboxAutoTest { }

namespace Cute.Lz4 { }

namespace Cute.Network { }

namespace Wizard.Analytics { }

namespace Wizard.Battle.Bounds { }

namespace Wizard.Battle.CameraManager { }

namespace Wizard.Battle.Chat { }

namespace Wizard.Battle.Common.Result { }

namespace Wizard.Battle.Force { }

namespace Wizard.Battle.Infos { }

namespace Wizard.Battle.Models.SkillCondition { }

namespace Wizard.Battle.Network { }

namespace Wizard.Battle.Params { }

namespace Wizard.Battle.View.Common { }

namespace Wizard.BattleData { }

namespace Wizard.CardControl { }

namespace Wizard.CardGame.Events { }

namespace Wizard.Cineraria { }

namespace Wizard.Extensions { }

namespace Wizard.Log { }

namespace Wizard.Logic { }

namespace Wizard.Net { }

namespace Wizard.Quest { }

namespace Wizard.Real { }

namespace Wizard.RoomMatch.RoomStatus { }

namespace Wizard.Scripts.BattleLogic.Automation { }

namespace Wizard.Scripts.Gimmick { }

namespace Wizard.Scripts.Iap { }

namespace Wizard.Scripts.Network.Data.DataDefine.Master { }

namespace Wizard.Scripts.Network.Data.DataDefine.Profile { }

namespace Wizard.Scripts.Network.Packet { }

namespace Wizard.Scripts.mutual.Network.Lobby { }

namespace Wizard.SleeveRotation { }

namespace Wizard.Text { }

namespace Wizard.Tutorial { }

namespace Wizard.Zone { }
