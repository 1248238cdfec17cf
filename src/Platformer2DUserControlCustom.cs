/*
 * Turns player input into movement, jumps and ball throws for the PlatformerCharacter2DCustom on
 * the same object. Update decides jumps and throws. A jump needs a 250 ms cooldown, ground contact
 * and an energy charge. A throw needs a 200 ms interval, the throw feature flag and an energy
 * charge; it then plays the throw animation locally and sends a CTSThrowBall message. FixedUpdate
 * gathers direction, crouch and pass-below, hands them to Move together with the pending jump and
 * attack flags, then clears the jump flag. A jump chosen in Update is therefore applied by the
 * next physics step. While an interface input field is busy, direction, jump, throw and pass-below
 * input are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(PlatformerCharacter2DCustom))]
public class Platformer2DUserControlCustom : MonoBehaviour
{
	private PlatformerCharacter2DCustom m_Character;

	private bool m_Jump;

	private bool m_Attacking;

	public AudioSource audioSourceEmotion;

	/// <summary>
	/// Starts at the default DateTime, far in the past, so the first throw request passes the
	/// interval check at once.
	/// </summary>
	private DateTime lastThrowingBallTime = new DateTime();

	private const double MILLISECONDS_THROW_BALL_INTERVAL = 200.0;

	[SerializeField]
	private float slopeForce = 0;
	[SerializeField]
	private float slopeForceRayLength;
	[SerializeField]
	private float characterHeight;
	/// <summary>
	/// Milliseconds, because 10000 ticks make one millisecond. It is set when the component is
	/// created, so jumping is blocked for the first 250 ms.
	/// </summary>
	public long lastJumpTime = DateTime.Now.Ticks / 10000;



	private void Awake()
	{
		m_Character = GetComponent<PlatformerCharacter2DCustom>();
	}

	/// <summary>
	/// Gives true only once strictly more than 200 ms have passed since the last throw. With a
	/// throw at time t, a request at t+150 ms is refused and one at t+201 ms is allowed.
	/// </summary>
	private bool IsIntervalThrowBallPassed()
	{
		if (lastThrowingBallTime.AddMilliseconds(MILLISECONDS_THROW_BALL_INTERVAL) < DateTime.Now)
		{
			return true;
		}
		return false;
	}

	private void Update()
	{
		long timeNow = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		long timeIntervalMilliseconds = 250;
		

		// A pending jump blocks this check, so a jump set here waits for FixedUpdate to consume it
		// before another one is considered.
		if (!m_Jump && lastJumpTime < (timeNow - timeIntervalMilliseconds) && !CanvasInterface.IsUserBusyWithInterfaceInputfield() )
		{
			
			
			m_Jump = IsUserWantJump() && m_Character.IsGrounded;
			// The jump happens only on the ground and if its energy is paid; otherwise the request
			// is dropped.
			if (m_Jump && Engine.Main.RemoveMyEnergyFullFlow(CommonSettings.AMOUNT_ENERGY_JUMP))
			{
				lastJumpTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			}
			else
			{
				// A failed energy charge leaves lastJumpTime unchanged, so while the key is held
				// the jump is tried again on the next frame.
				m_Jump = false;
			}
		}

		// Throwing has its own interval and does not wait for the jump's.
		if (!CanvasInterface.IsUserBusyWithInterfaceInputfield())
		{
			// A mouse release and the on-screen control are both limited by the interval check.
			m_Attacking = ((Engine.Main.isCursorHitEnabled && Input.GetMouseButtonUp(0)) || CanvasInterface.Instance.IsUserWantThrowBall()) && IsIntervalThrowBallPassed();
			// m_Attacking reflects the request and the interval alone, and Move receives it even
			// when this throw is refused. Because of the evaluation order, energy is charged only
			// when throwing is enabled.
			if (m_Attacking && FeaturesManager.Instance.ThrowBallEnabled && Engine.Main.RemoveMyEnergyFullFlow(CommonSettings.AMOUNT_ENERGY_THROW_BALL))
			{
				float ballSpawnPositionX = base.transform.position.x;
				if (m_Character.IsFacingRight)
				{
					ballSpawnPositionX += 0.8f;
				}
				else
				{
					ballSpawnPositionX -= 0.8f;
				}
				var direction =Vector2.zero;
				// A non-zero direction from the on-screen control wins. Otherwise the direction
				// runs from the character to the mouse's world point and is normalised; a relative
				// offset of (3, 4) becomes (0.6, 0.8).
				if (CanvasInterface.Instance.IsUserWantThrowBall() && CanvasInterface.Instance.GetThrowBallInterfaceDirection() != Vector2.zero) {
					direction =  CanvasInterface.Instance.GetThrowBallInterfaceDirection();
				} else {
					// The Vector2 cast drops the z that ScreenToWorldPoint returns, so only the
					// x/y offset counts.
					direction =  (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector2(base.transform.position.x, base.transform.position.y);
					direction = direction.normalized;
				}

				// Only a character that is not running turns toward the throw, so a running one
				// keeps its run direction. A direction.x of exactly 0 turns it left.
				if (!GetComponent<PlatformerCharacter2DCustom>().IsRunning)
				{
					if (direction.x > 0f)
					{
						GetComponent<CharacterContainer>().UpdateSide(true);
					}
					else
					{
						GetComponent<CharacterContainer>().UpdateSide(false);
					}
				}
				GetComponent<CharacterContainer>().ThrowBallAnim(base.transform.position.x, base.transform.position.y, m_Character.IsFacingRight, direction.x, direction.y);
				Engine.Main.SendClass(new CTSThrowBall
				{
					X = base.transform.position.x,
					Y = base.transform.position.y,
					IsRightDirection = m_Character.IsFacingRight,
					DirectionX = direction.x,
					DirectionY = direction.y
				});
				// The interval restarts only after a throw has really happened, so refused
				// requests do not extend the 200 ms wait.
				lastThrowingBallTime = DateTime.Now;
			}
		}
	}

	private void FixedUpdate()
	{
		// Crouch is read straight from LeftControl and, unlike the other inputs, is not blocked
		// while an input field is busy.
		bool crouch = Input.GetKey(KeyCode.LeftControl);
		bool running = false;
		float h = 0;
		// When left and right are both held, left wins and h is -1.
		if (IsUserWantGoLeft())
		{
			h = -1f;
			running = true;
		}
		else
		{
			if (IsUserWantGoRight())
			{
				h = 1f;
				running = true;
			}
			else
			{
				h = 0f;
			}
		}
		var passBelow = IsUserWantPassBelow();
		if (CanvasInterface.IsUserBusyWithInterfaceInputfield() == true)
		{
			h = 0;
			passBelow = false;
		}
		
		
		// m_Jump is cleared after Move so each granted jump is applied once. m_Attacking is not
		// cleared here and keeps its value until Update sets it again.
		m_Character.Move(h, crouch, m_Jump, m_Attacking, running, passBelow);
		m_Jump = false;
	}

	/// <summary>
	/// Casts a 3D ray downward whose length is characterHeight / 2 * slopeForceRayLength; height 2
	/// with a factor of 1.5 gives 1.5 units. A hit whose normal differs in any way from straight up
	/// counts as a slope. The result is always false while a jump is requested.
	/// </summary>
	bool OnSlope() {
		if (IsUserWantJump()) {
			return false;
		}
		RaycastHit hit;
		if (Physics.Raycast(transform.position, Vector3.down, out hit, characterHeight / 2 * slopeForceRayLength))
		{
			if (hit.normal != Vector3.up)
			{
				print("OnSlope");
				return true;
			}
		}
		return false;
	}
	


	/// <summary>
	/// Each IsUserWant check returns false while an input field is busy. Otherwise it accepts
	/// either an arrow key or the matching on-screen control, and tests CanvasInterface.Instance
	/// for existence before calling into it.
	/// </summary>
	public bool IsUserWantGoLeft() {
		return !CanvasInterface.IsUserBusyWithInterfaceInputfield() && (Input.GetKey(KeyCode.LeftArrow) ||  (CanvasInterface.Instance && CanvasInterface.Instance.IsUserWantGoLeft()));
	}

	public bool IsUserWantGoRight() {
		return !CanvasInterface.IsUserBusyWithInterfaceInputfield() && (Input.GetKey(KeyCode.RightArrow) || (CanvasInterface.Instance && CanvasInterface.Instance.IsUserWantGoRight()));
	}

	public bool IsUserWantJump() {
		return !CanvasInterface.IsUserBusyWithInterfaceInputfield() && (Input.GetKey(KeyCode.UpArrow) || (CanvasInterface.Instance && CanvasInterface.Instance.IsUserWantJump()));
	}

	public bool IsUserWantPassBelow() {
		return !CanvasInterface.IsUserBusyWithInterfaceInputfield() && (Input.GetKey(KeyCode.DownArrow) || (CanvasInterface.Instance && CanvasInterface.Instance.IsUserWantPassBelow()));
	}
	
}
