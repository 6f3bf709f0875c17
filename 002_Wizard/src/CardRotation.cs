/*
 * Spins a card about its local Y axis in response to a drag, then coasts it, snaps it or eases it
 * back upright. Update reads one pointer each frame, either the first touch or the left mouse
 * button, and drives a state machine. A press that raycasts onto this object enters HOLD, and the
 * drag sets the angle directly. Release chooses between a free deceleration and a timed spin that
 * lands on a whole turn. When the card comes to rest it waits, then returns to 0 or 360 degrees.
 * Init resets the state and the angle.
 */
using UnityEngine;

public class CardRotation : MonoBehaviour {

	public Camera Camera;

	/// <summary>
	/// Limits the smoothed angular speed, in degrees per second, that is measured while dragging.
	/// </summary>
	public float MaxSpeed = 500;
	public float BackSpeed = 200;
	public float Decceleration = 200;
	/// <summary>
	/// A release counts as a fling only when the pointer has moved more than this many pixels since
	/// the previous HOLD frame.
	/// </summary>
	public int RangePixel = 5;
	public float SpeedFactor = 5;
	
	private enum CardState {IDLE, HOLD, ROTATE_INT, REINIT, ROTATE_SPEED, WAIT};
	private CardState State;
	
	private Vector2 MouseStart;
	private Vector2 MouseLast;
	private float AngleStart;
	private float AngleLast;
	private float Speed;
	/// <summary>
	/// Degrees per pixel of horizontal drag: 100 px turns the card 20 degrees.
	/// </summary>
	private float RotationFactor = 0.2f;
	
	private float MouseX;
	private float MouseX2;
	
	private float IntTime;
	private float IntTotalTime;
	private float IntValueStart;
	private float IntValueEnd;
	private float WaitTime;
	
	void Start(){

	}

	public void Init(){
		State = CardState.IDLE;
		this.transform.localEulerAngles = Vector3.zero;
	}
	
	void Update () {
		
		bool TouchPressed = false;
		// Defaults to the last pointer position, so a release frame still has a position to
		// compare against.
		Vector2 InputPos = MouseLast;
		if(Input.touchCount == 0){
			if(Input.GetMouseButton(0)){
				InputPos = Input.mousePosition;
				TouchPressed = true;
			}
		}else{
			InputPos = Input.GetTouch(0).position;
			TouchPressed = true;
		}
		MouseLast = InputPos;
		
		if(State == CardState.HOLD){
			if(TouchPressed){
				Vector3 a = transform.localEulerAngles;
				// The minus sign makes a rightward drag lower the Y angle.
				a.y = AngleStart + -(InputPos.x - MouseStart.x) * RotationFactor;
				transform.localEulerAngles = a;
				
				MouseX2 = MouseX;
				MouseX = InputPos.x;

				// Eases the stored speed toward this frame's angular velocity rather than jumping
				// to it.
				Speed = Mathf.Lerp(Speed, (a.y - AngleLast) / Time.deltaTime, Time.deltaTime * SpeedFactor);
				Speed = Mathf.Clamp(Speed, -MaxSpeed, MaxSpeed);
				
				AngleLast = a.y;
				
			}else{
				
				if(Mathf.Abs(MouseX2-InputPos.x) > RangePixel){
				
					// Time to stop at Decceleration. With Speed 400 and Decceleration 200, Time1
					// is 2 and Dist is 800 + 400 = 1200.
					float Time1 = Mathf.Abs(Speed) / Decceleration;				
					float Dist = Time1 * Mathf.Abs(Speed) + Time1*Time1 * Decceleration / 2;
				
					if(Speed < 0)
						Dist *= -1;
				
					if(Mathf.Abs(Dist) >= 360)
					{
						State = CardState.ROTATE_INT;
						// C# % keeps the sign of its left operand. For angle 0 and Dist 1200, mod
						// is 120 and Dist becomes 1080, which is a whole number of turns.
						float mod = ((transform.localEulerAngles.y + Dist) %360);
					
						if(Mathf.Abs(mod) < 180)
						{
							Dist -= mod;
						}
						else
						{
							if(Dist > 0)
								Dist += 360-mod;
							else
								Dist -= 360+mod;
						}
					}
					else State = CardState.ROTATE_SPEED;
				
					IntValueEnd = Dist;
					IntValueStart = transform.localEulerAngles.y;
					IntTime = 0;
					IntTotalTime = Time1;
				}
				else
				{
					State = CardState.WAIT;
					WaitTime = Time.time;
					Speed = 0;
				}
			}
			return;
		}
		else if(State == CardState.ROTATE_SPEED){
			
			if(Speed > 0){
				Speed -= Decceleration * Time.deltaTime;
				if(Speed < 0)
					Speed = 0;
			}
			else if(Speed < 0){
				Speed += Decceleration * Time.deltaTime;
				if(Speed > 0)
					Speed = 0;
			}

			if(Speed == 0)
			{
				WaitTime = Time.time;
				State = CardState.WAIT;
			}	
			
			Vector3 a = transform.localEulerAngles;
			a.y += Speed * Time.deltaTime;
			transform.localEulerAngles = a;
		}
		else if(State == CardState.ROTATE_INT){
			Speed = 0;

			Vector3 a = transform.localEulerAngles;
			IntTime += Time.deltaTime;
			
			if(IntTime >= IntTotalTime)
				State = CardState.IDLE;
			
			IntTime = Mathf.Clamp(IntTime, 0, IntTotalTime);
			float T = IntTime / IntTotalTime;
			// Sine ease-out, fast at the start and slowing into the final angle.
			T = Mathf.Sin(T * Mathf.PI / 2);
			float value = Mathf.Lerp(IntValueStart, IntValueStart + IntValueEnd, T);
			
			a.y = value;
			transform.localEulerAngles = a;
		}
		else if(State == CardState.REINIT){
			IntTime += Time.deltaTime;
			if(IntTime >= IntTotalTime)
				State = CardState.IDLE;
			
			IntTime = Mathf.Clamp(IntTime, 0, IntTotalTime);
			
			Vector3 a = transform.localEulerAngles;			
			float progress = IntTotalTime > 0 ? IntTime / IntTotalTime : 1;
			float value = Mathf.Lerp(IntValueStart, IntValueEnd, InOutCubic(progress));
			a.y = value;
			transform.localEulerAngles = a;
		}
		else if(State == CardState.WAIT)
		{
			if(Time.time > WaitTime + 0.3f) {
				State = CardState.REINIT;
				IntTime = 0;
				IntValueStart = transform.localEulerAngles.y;
			
				// A card at 270 goes on to 360, taking 90/BackSpeed seconds.
				if(IntValueStart > 180) {
					IntValueEnd = 360;
					IntTotalTime = (360-IntValueStart) / BackSpeed;
				}
				else {
					IntValueEnd = 0;
					IntTotalTime = IntValueStart / BackSpeed;				
				}
			}
		}
	
		if(!TouchPressed)
			return;
		
		if(Camera == null)
			return;
		
		// No new grab starts while any child carries an iTween component.
		if(GetComponentsInChildren<iTween>().Length > 0)
			return;
		
		Ray ray = Camera.ScreenPointToRay(InputPos);
		
		RaycastHit hit = new RaycastHit();
		// Only colliders on this object's own layer, within 10000 units, can be hit.
		if(Physics.Raycast(ray, out hit, 10000, 1 << gameObject.layer)){
			if(hit.collider.gameObject == gameObject){
					State = CardState.HOLD;
					
					MouseStart = InputPos;
					AngleStart = transform.localEulerAngles.y;
					AngleLast = AngleStart;
					MouseX = AngleStart;
					MouseX2 = AngleStart;
					Speed = 0;
			}
		}
	}    
	float InOutCubic(float f){
		f *= 2;
		// InOutCubic(0.25) is 0.0625 and InOutCubic(0.75) is 0.9375.
		if(f < 1) return 0.5f * f*f*f;
		f -= 2;
		return 0.5f * (f*f*f + 2);
	}
}
