/*
 * Handles a touch on an evolve mark and lasts for exactly one Update frame, whatever the input
 * does. Its End tells OperateMgr that the card is about to evolve and then passes control to a
 * next processor. If any select skills were given, it runs the OnStartEvolveSkillTargetSelect
 * callbacks and asks the injected factory for a skill target-select processor. If not, it moves
 * straight to an EvolutionCardProcessor built with the same skills and the after-drag callback.
 * Start and Update produce no visual effects.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Touch;


namespace Wizard.Battle.Touch
{
  /// <summary>
  /// IP133
  /// ・下記3つのカード選択が可能な進化マークに触れた時にパネルを開くために用意する
  /// ①DetailPanelボタン。現行処理
  /// ②単体選択しかない対象ハンドカードのアートに×ボタン付きで進化元マークが表示されている状態でアートをタッチしたとき（進化した際のプレイ後服）
  /// ③フィールドモンスターのコストが表示されない。緑の火と選択状態と×ボタン付きの進化マークが表示されている状態でコストをタッチした時（進化した際のプレイ後服）
  /// ・NGパターン
  ///  最初に進化マークを選択したときに対象カードを選択する必要がない場合。表示もされないので考慮しないはず。
  /// </summary>
  public class CheckEvolutionCardProcessor : ITouchProcessor
  {
    protected InputMgr _inputMgr;
    private readonly OperateMgr _operateMgr;
    private readonly BattleMgrBase _battleManager;

    private readonly BattleCardBase _actCard;

    private SkillBase _selectSkill;
    private List<SkillBase> _selectSkills;

    /// <summary>
    /// Factory for the skill target-select processor; End calls it with the acting card, a null
    /// card list, the skills and true.
    /// </summary>
    private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
    /// <summary>
    /// 進化先も含めた単体選択スキルを使える場合に、対象を探す時に実行するメソッド
    /// </summary>
    private Func<VfxBase> OnStartEvolveSkillTargetSelect;
    /// <summary>
    /// （フィールドカードのケース）切った瞬間タッチするとExitキャンセルされるので、ドラッグ始動したタイミングで処理を行う
    /// （進化不可能なカードのケース）
    /// 切った瞬間タッチするとExitキャンセルされるので、ドラッグ始動したタイミングで表示処理を行う
    /// </summary>
    private Func<VfxBase> OnAfterEvolveDragSelect;

    public CheckEvolutionCardProcessor(
        BattleMgrBase battleMgr,
        BattleCardBase actCard,
        InputMgr inputMgr,
        List<SkillBase> selectSkills,
        Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc,
        Func<VfxBase> onStartEvolveSkillTargetSelect = null, Func<VfxBase> onAfterEvolveDragSelect = null
      )
    {
      _battleManager = battleMgr;
      _operateMgr = battleMgr.OperateMgr;
      _actCard = actCard;
      _inputMgr = inputMgr;

      _selectSkills = selectSkills;
      _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
      OnStartEvolveSkillTargetSelect = onStartEvolveSkillTargetSelect;
      OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
    }

    public VfxBase Start()
    {
      return NullVfx.GetInstance();
    }

    /// <summary>
    /// Counts Update calls, and CheckIsEnd turns true after the first one, so End follows one frame
    /// after Start.
    /// </summary>
    private int _count;
    public VfxBase Update(float dt, Camera camera)
    {
      _count++;
      return NullVfx.GetInstance();
    }

    /// <summary>
    /// 各進化パターンに処理を移す
    /// </summary>
    /// <returns><c>VfxBase</c>.</returns>
    public VfxWith<ITouchProcessor> End()
    {
      // Called before the branch, so both the skill-selection path and the direct evolution path
      // run after it.
      _operateMgr.BeforeEvolutionCard(_actCard);

      var vfx = NullVfx.GetInstance() as VfxBase;
      ITouchProcessor nextProcessor = null;

      // A null list and an empty list both take the direct evolution branch.
      if (_selectSkills != null && _selectSkills.Any()) {
        // 選択対象を絞る必要あり
        vfx = OnStartEvolveSkillTargetSelect.GetAllFuncVfxResults();
        nextProcessor = _getSkillTargetSelectTouchProcessorFunc(_actCard, null, _selectSkills, true);
      }
      // 進化マークで進化可能であれば、すぐに移る
      else {
        // _selectSkills passed here is always null or empty, because any entries would have taken
        // the first branch.
        nextProcessor = new EvolutionCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, null, OnAfterEvolveDragSelect);
      }

      return new VfxWith<ITouchProcessor>(vfx, nextProcessor);
    }

    public virtual bool CheckIsEnd()
    {
      return _count > 0;
    }
  }
}
