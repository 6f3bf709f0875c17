/*
 * Extends the battle card view for a class character, adding frame in and out transitions, queries
 * on the current animation clip's time and motion type, and Spine object cleanup.
 */
using UnityEngine;
using Wizard.Battle.Animation;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.Sound;
using Wizard.Battle.Unit;
using Wizard.Battle.View.Vfx;
using Object = UnityEngine.Object;

namespace Wizard.Battle.View
{
    public interface IClassBattleCardView : IBattleCardView
    {
        IClassCharacter ClassCharacter { get; }

        void StartOutFrame();
        void StartIntoFrame();

        float GetCurrentClipTime();

        bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType);
        void ClearSpineObject();
    }
}
