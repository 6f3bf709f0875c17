/*
 * Plays an entrance for the page's extra buttons. Each enabled button starts 100 units left of its
 * layout position, slides back, and fades alpha from 0 to 1, staggered by 0.02 s per button.
 * Layout positions are captured once, on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyPageOtherButtonMove : MonoBehaviour {

	const float DEFAULT_TIME = 0.3f;
	const float DEFAULT_DELAY_FACTOR = 0.02f;
	const float DEFAULT_START_DELAY_FACTOR = 0.01f;

	[SerializeField] private Wizard.MyPageOtherButtons _myPageOtherBtns;

	bool _isInit = false;
	List<UIButton> _otherBtns = new List<UIButton>();

	IList<Vector3> OtherBtnPosList = new List<Vector3>();


	void Start() {
		_Init();
	}


	public void FadeInOtherBtns() {
		if(!_isInit) {
			_Init();
		}

		for (int i = 0; i < _otherBtns.Count; i++) {
			_otherBtns[i].gameObject.SetActive(true);
			// The start is computed from the stored layout position, so replaying the entrance
			// never drifts.
			_otherBtns[i].transform.localPosition = OtherBtnPosList[i] + Vector3.left * 100f;
			iTween.Stop(_otherBtns[i].gameObject);
			iTween.MoveTo(
				_otherBtns[i].gameObject
				, iTween.Hash("position", OtherBtnPosList[i]
					, "time", DEFAULT_TIME
					, "delay", i * DEFAULT_DELAY_FACTOR + DEFAULT_START_DELAY_FACTOR
					, "islocal", true
					, "easetype", iTween.EaseType.easeOutExpo)
			);
			// A zero-length tween sets alpha to 0 immediately, before the delayed fade-in starts.
			TweenAlpha.Begin(_otherBtns[i].gameObject, 0f, 0f);
			var ta = TweenAlpha.Begin(_otherBtns[i].gameObject, 0.2f, 1f);
			ta.delay = i * 0.02f + 0.01f;
			// A per-iteration copy lets each callback whiten its own button once the fade
			// finishes.
			var tmp = _otherBtns[i].gameObject;
			ta.onFinished.Add( new EventDelegate( () => {
				tmp.GetComponent<UIButton>().defaultColor = Color.white; 
			}));
		}

	}


	void _Init() {

		if(_isInit) {
			return;
		}

		// Without MyPageOtherButtons, the list stays empty and FadeInOtherBtns does nothing.
		if(_myPageOtherBtns != null) {
			_myPageOtherBtns.Init();

			_otherBtns = _myPageOtherBtns._enableOtherButtons;

			for (int i = 0; i < _otherBtns.Count; i++) {
				OtherBtnPosList.Add(_otherBtns[i].transform.localPosition);
			}
		}

		_isInit = true;
	}
}
