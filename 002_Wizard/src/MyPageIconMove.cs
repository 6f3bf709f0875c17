/*
 * Animates a row of menu icons through Start, Move, Color and End, one step per Update, after
 * initMove resets the state and caches each icon's UIPanel. Default mode slides the icons in and
 * fades them up. Card mode fans two or three cards at fixed positions and tilts. In End, each card
 * wobbles with a random phase, and a clicked card spins 720 degrees over one second. StopMove
 * jumps straight to End with full opacity.
 */
using UnityEngine;

public class MyPageIconMove : MonoBehaviour
{
	public enum Movement
	{
		Default,
		Card,
		None,
	}
	public enum State
	{
		Start,
		Move,
		Color,
		End,
	}

	private const float RANDOM_TIMER_RANGE = 0.3f;
	private static readonly float[] ANGLES_3 = new float[]{5f, 0f, -5f};
	private static readonly float[] ANGLES_2 = new float[]{5f, -5f};
	/// <summary>
	/// True while a click spin is running or the entry animation has not reached End.
	/// </summary>
	public bool IsCardMoving {
		get {
			return ClickRotateTime > 0f || state != State.End;
		}
	}
	private const float ORIGINAL_POS_X = -22100;
	private const float COLOR_TIME = 0.6f;
	private const float DEFAULT_ORIGINAL_POS_X = -100;
	private const float START_WAIT_TIMER = 0.05f;
	private const float DEFAULT_POS_X = -155;
	private const float DEFAULT_TIME = 0.3f;
	private const float DEFAULT_DELAY_FACTOR = 0.01f;
	private static readonly float[] CARD_POS_Y_3 = new float[]{-30, -10, -30};
	private static readonly float[] CARD_POS_Y_2 = new float[]{-30, -30};
	private const float CARD_ORIGINAL_POS_X = -1000;
	private const float CARD_POS_X_BASE = -155;
	private static readonly float[] CARD_POS_X_3 = new float[]{-604, -234, 134};
	public static readonly float[] CARD_POS_X_2 = new float[]{-440, -30};
	private const float CARD_DELAY_FACTOR = 0.03f;
	private const float CARD_TIME_MOTION = 0.0001f;
	private const float CARD_TIME_BASE = 0.2f;
	private const float CARD_TIME_FACTOR = 0.03f;
	private const float RANDOM_FACTOR = 5;
	private const float ALPHA_FACTOR = 4;
	
	[System.NonSerialized] public Movement Move;
	
	private float ClickRotateTimeTotal;
	private float ClickRotateTime;
	/// <summary>
	/// Held as a float but compared with the integer loop index in UpdateCard.
	/// </summary>
	private float ClickIndex;
	[SerializeField] public GameObject[] Icons;
	private UIPanel[] panels;
	private State state;
	private float timer;
	private float[] RandomTimer;
	private int[] RandomDir;
	private bool IsCutCardMotion = false;

	public void initMove(bool isCutCardMotion)
	{
		state = State.Start;
		timer = 0;
		IsCutCardMotion = isCutCardMotion;

		// Panels are cached once; Update and StopMove rely on them, so initMove must run first.
		if (panels == null) {
			panels = new UIPanel[Icons.Length];
			for (int i = 0; i < Icons.Length; i++) {
				GameObject icon = Icons [i];
				panels [i] = icon.GetComponent<UIPanel> ();
			}
		}

		// With Movement.None, the icons keep their positions, and any running tweens are left
		// alone.
		if (Move != Movement.None) {
			for (int i = 0; i < Icons.Length; i++) {
				GameObject icon = Icons [i];
				Vector3 position = icon.transform.localPosition;
				position.x = ORIGINAL_POS_X;
				icon.transform.localPosition = position;
				iTween.Stop (icon);
			}
		}
	}
	
	private void Update()
	{

		// Nothing animates until the page scene is above 1.
		if( MyPageUINew.GetInstance().getScene() <= 1)
		{
			return;
		}


		switch (Move) {
		case Movement.Default:
			UpdateDefault ();
			break;
		case Movement.Card:
			UpdateCard();
			break;
		}
	}
	
	private void UpdateDefault()
	{
		switch (state) {
		// Icons are held hidden at the start x for START_WAIT_TIMER. timer is not reset
		// afterwards, so the Color phase ends at 0.6 s in total, about 0.55 s after the move.
		case State.Start:
			timer += Time.deltaTime;
			{
				for (int i = 0; i < Icons.Length; i++) {
					GameObject icon = Icons [i];
					Vector3 position = icon.transform.localPosition;
					position.x = DEFAULT_ORIGINAL_POS_X;
					icon.transform.localPosition = position;
				}
			}
			{
				for (int i = 0; i < Icons.Length; i++) {
					panels[i].alpha = 0;
				}
			}
			if (timer >= START_WAIT_TIMER) {
				state++;
			}
			break;
		case State.Move:
			// Tweens are issued once, staggered by 0.01 s per icon, and the state advances on the
			// same frame.
			for (int i = 0; i < Icons.Length; i++) {
				GameObject icon = Icons [i];
				iTween.MoveTo(icon, iTween.Hash("x", DEFAULT_POS_X,
				                                "time", DEFAULT_TIME,
				                                "delay", i * DEFAULT_DELAY_FACTOR,
				                                "islocal", true,
				                                "easetype", iTween.EaseType.easeOutExpo));
			}
			state++;
			break;
		case State.Color:
			timer += Time.deltaTime;
			colorChange(false);
			if (timer >= COLOR_TIME) {
				state++;
				timer = 0;
			}
			break;
		case State.End:
			break;
		}
	}
	
	private void UpdateCard()
	{
		// Two icons use the two-angle tilt table; any other count uses the three-angle one.
		float[] ANGLES = new float[0];
		if (Icons.Length == 2) {
			ANGLES = ANGLES_2;
		} else {
			ANGLES = ANGLES_3;
		}
		switch (state) {
		case State.Start:
			ClickRotateTime = 0;
			{
				
				float[] CARD_POS_Y = Icons.Length == 2 ? CARD_POS_Y_2 : CARD_POS_Y_3;
				timer += Time.deltaTime;
				for (int i = 0; i < Icons.Length; i++) {
					GameObject icon = Icons[i];
					Vector3 position = icon.transform.localPosition;
					position.x = CARD_ORIGINAL_POS_X;
					var y = 0f;
					if (Move == Movement.Card && i < CARD_POS_Y.Length)
					{
						y = CARD_POS_Y[i];
					}
					position.y = y;
					icon.transform.localPosition = position;
					
					icon.transform.localEulerAngles = new Vector3(0f, 0f, ANGLES[i]);
				}
			}
			{
				for (int i = 0; i < Icons.Length; i++) {
					panels[i].alpha = 0;
				}
			}

			if (timer >= START_WAIT_TIMER) {
				state++;
			}
			break;
		case State.Move:
			{
				
				float[] CARD_POS_X = Icons.Length == 2 ? CARD_POS_X_2 : CARD_POS_X_3;
				for (int i = 0; i < Icons.Length; i++) {
					var x = CARD_POS_X_BASE;
					if (Move == Movement.Card && i < CARD_POS_X.Length)
					{
						x = CARD_POS_X[i];
					}
					GameObject icon = Icons [i];
					iTween.MoveTo (icon, iTween.Hash ("x", x,
					                                  "time", (IsCutCardMotion)? CARD_TIME_MOTION : CARD_TIME_BASE + i * CARD_TIME_FACTOR,	// CUTの時だけ変える
					                                  "delay", i * CARD_DELAY_FACTOR,
					                                  "islocal", true,
					                                  "easetype", iTween.EaseType.easeOutExpo));
				}
			}

			if(IsCutCardMotion == false) {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SWITCH_MENU_CARD);
			}

			state++;
			break;
		case State.Color:
			timer += Time.deltaTime;
			colorChange();
			if (timer >= COLOR_TIME) {
				// At the end of the fade, alpha is forced to 1, and the random wobble is seeded
				// before End reads it.
				colorChange(true);
				state++;
				timer = 0;
				InitRandom();
			}
			break;
		case State.End:
			for (int i = 0; i < Icons.Length; i++) {
				var plusAngle = 0f;
				if (i == ClickIndex && ClickRotateTime > 0) {
					ClickRotateTime -= Time.deltaTime;
					if(ClickRotateTime < 0) {
						ClickRotateTime = 0;
					}
					// Quartic ease-out: with t the elapsed fraction, the spin is 720 * (1 - (t -
					// 1)^4), so at t = 0.5 it is 720 * 0.9375 = 675 degrees.
					var tsumuri = (ClickRotateTimeTotal - ClickRotateTime) / ClickRotateTimeTotal;
					tsumuri--;
					tsumuri = -(tsumuri * tsumuri * tsumuri * tsumuri - 1);
					plusAngle = 720 * tsumuri;
				}
				RandomTimer[i] += Time.deltaTime;
				// Negative starting timers of up to 0.3 s delay each card's wobble by a different
				// amount.
				if (RandomTimer[i] >= 0) {
					var icon = Icons[i];
					// Y rotation is the spin plus a wobble of up to 5 degrees; Z is the base tilt
					// plus a swing of up to 1 degree.
					icon.transform.localEulerAngles = new Vector3(0f,
					plusAngle + RandomDir[i] * RANDOM_FACTOR * Mathf.Sin(RandomTimer[i] / 2),
					                                              ANGLES[i] + RandomDir[i] * Mathf.Sin(RandomTimer[i]));
				}
			}
			break;
		}
	}
	
	private void colorChange(bool isForceOpacity = false)
	{
		for (int i = 0; i < Icons.Length; i++) {
			// Alpha rises by 4 per second, so a fade from 0 takes 0.25 s; isForceOpacity sets it
			// to 1 at once.
			if (panels[i].alpha < 1 && !isForceOpacity) {
				var a = panels[i].alpha;
				a += Time.deltaTime * ALPHA_FACTOR;
				if (a >= 1) {
					a = 1;
				}
				panels[i].alpha = a;
				continue;
			}
			panels[i].alpha = 1;
		}
	}
	
	public void OnClicked(int i, bool isPlaySe  = true)
	{
		// A click spin always lasts one second.
		ClickRotateTimeTotal = 1;
		ClickRotateTime = ClickRotateTimeTotal;
		ClickIndex = i;
		if (isPlaySe) {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_MENU_CARD);
		}
	}
	
	public void StopMove()
	{
		state = State.End;
		for (int i = 0; i < Icons.Length; i++) {
			GameObject icon = Icons [i];
			iTween.Stop(icon);
			panels[i].alpha = 1;
		}
		InitRandom();
	}
	
	private void InitRandom()
	{
		RandomDir = new int[Icons.Length];
		RandomTimer = new float[Icons.Length];
		for (int i = 0; i < Icons.Length; i++) {
			// Each card's wobble direction is +1 or -1 with even odds.
			RandomDir[i] = Random.value > 0.5 ? 1 : - 1;
			RandomTimer[i] = Random.Range(-RANDOM_TIMER_RANGE, 0);
		}
	}
}
