/*
 * One entry in the sleeve selection grid, holding its main texture and a new mark. Awake caches
 * the mark's position and alpha tweens, and both restart each time the mark is shown. A missing
 * texture or mark reference turns the calls into no-ops, and in that case GetMainTexture returns
 * null.
 */
using UnityEngine;

namespace Wizard {
    public class SelectSleeveItem : MonoBehaviour {
        [SerializeField] private UITexture _tex_main;
        [SerializeField] private GameObject _obj_newMark;

        private TweenPosition _tweenPos_newMark;
        private TweenAlpha _tweenAlpha_newMark;

        void Awake() {
            if(_obj_newMark != null) {
                _tweenPos_newMark = _obj_newMark.GetComponent<TweenPosition>();
                _tweenAlpha_newMark = _obj_newMark.GetComponent<TweenAlpha>();
            }
        }
        public void SetMainTexture(Texture texture) {
            if(_tex_main != null) _tex_main.mainTexture = texture;
        }
        public Texture GetMainTexture() {
            if(_tex_main != null) return _tex_main.mainTexture;
            return null;
        }
        public void SetActiveNewMark(bool isActive) {
            if(_obj_newMark == null) return;
            
            // SetActive runs only when the state changes, but the tweens restart on every call
            // with true.
            if(_obj_newMark.activeSelf != isActive) {
                _obj_newMark.SetActive(isActive);
            }

            if(isActive) {
                _tweenPos_newMark.ResetToBeginning();
                _tweenPos_newMark.PlayForward();

                _tweenAlpha_newMark.ResetToBeginning();
                _tweenAlpha_newMark.PlayForward();
            }

        }
    }
}
