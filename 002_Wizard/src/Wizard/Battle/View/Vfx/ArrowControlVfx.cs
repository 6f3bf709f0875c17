/*
 * Three instant steps that drive the battle manager's arrow: show it from a start object to a
 * head, nudge the head toward a point, and hide it. Each step marks itself ended inside Play, so a
 * player moves on right away. The move step keeps only the head and target point; the battle
 * manager it is given is not stored.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class StartArrowMoveVfx : VfxBase
    {
        private readonly GameObject m_object;

        private readonly GameObject _startObject;
        private readonly GameObject _arrowHead;
        private readonly BattleMgrBase _battleMgr;

        public StartArrowMoveVfx(BattleMgrBase battleMgr, GameObject startObject, GameObject arrowHead)
        {
            this._startObject = startObject;
            this._arrowHead = arrowHead;
            this._battleMgr = battleMgr;
        }

        public override void Play()
        {
            var arrowControl = this._battleMgr.m_ArrowControl;
            // This reads m_ArrowControl when Play runs, not when the step is built.
            arrowControl.ShowArrow(this._startObject, this._arrowHead);
            this.IsEnd = true;
        }
    }

    public class AttackArrowMoveVfx : VfxBase
    {
        private readonly Vector3 _pos;
        private readonly GameObject _arrowHead;

        public AttackArrowMoveVfx(BattleMgrBase battleMgr, GameObject arrowHead, Vector3 Pos)
        {
            this._pos = Pos;
            this._arrowHead = arrowHead;
        }

        public override void Play()
        {
            this.MoveArrow(this._arrowHead);
            this.IsEnd = true;
        }

        private void MoveArrow(GameObject arrowHead)
        {
            // Each Play moves the head half the remaining distance and tilts it by that distance.
            // For example, with the head at (0,0,0) and the target at (2,0,0), the rotation
            // becomes Euler(0,-200,0) and the head moves to (1,0,0).
            Vector3 distance = _pos - arrowHead.transform.position;
            arrowHead.transform.rotation = Quaternion.Euler(distance.y * 100, distance.x * -100, 0);
            arrowHead.transform.position += distance * 0.5f;
        }
    }

    public class StopArrowMoveVfx : VfxBase
    {
        private readonly BattleMgrBase _battleMgr;

        public StopArrowMoveVfx(BattleMgrBase battleMgr)
        {
            this._battleMgr = battleMgr;
        }

        public override void Play()
        {
            var arrowControl = this._battleMgr.m_ArrowControl;
            // The arrow is hidden through the manager's arrow control.
            arrowControl.HideArrow();
            this.IsEnd = true;
        }
    }
}
