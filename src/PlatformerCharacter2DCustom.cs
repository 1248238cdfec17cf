/*
 * Drives a 2D character through a split cycle. Each physics step, FixedUpdate chooses the
 * collision layer, rebuilds the contact flags from a ground-check circle and side raycasts, reacts
 * to water, paint buckets and jail areas through server messages and the UI, and copies the flags
 * into the Animator. Move is called from outside with input and reads those flags to set speed,
 * facing and the jump. Update watches velocity and grounding across frames so that it can send
 * positions to the CharacterContainer at the jump apex and on landing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlatformerCharacter2DCustom : MonoBehaviour
{
	[SerializeField] private float m_MaxSpeed = 10f;
	[SerializeField] private float m_JumpForce = 400f;
	[Range(0, 1)] [SerializeField] private float m_CrouchSpeed = .36f;
	[SerializeField] private bool m_AirControl;
	[SerializeField] private LayerMask m_WhatIsGround;
	/// <summary>
	/// Found by child name in Awake. FixedUpdate uses it without a null check, so a missing
	/// GroundCheck child makes it throw.
	/// </summary>
	private Transform m_GroundCheck;

	private const float k_GroundedRadius = .2f;
	public bool IsGrounded;
	public bool IsHittingLeft = false;
	public bool IsHittingRight = false;
	public bool IsRunning = false;
	public bool IsUserWantPassBelow = false;
	public bool IsSwimming = false;
	public bool IsInJail = false;
	/// <summary>
	/// Holds the previous step's IsInJail, so the jail display starts once on entry and stops once
	/// on exit.
	/// </summary>
	public bool WasInJail = false;
	public bool IsSitting = false;
	public bool IsSleeping = false;
	public bool IsFacingRight = true;


	public AudioSource audioSourceMovement;
	public AudioSource audioSourceEmotion;
	private Transform m_CeilingCheck;
	private const float k_CeilingRadius = .01f;
	private Animator m_Anim;
	private Rigidbody2D m_Rigidbody2D;
	public float slopeFriction = 0.5f;

	private bool isMovingByHisOwn;
	private bool wasGrounded;
	Vector2 previousVelocity = Vector2.zero;
	Vector2 previousPosition = Vector2.zero;

	private SkinManager skinManager;
	/// <summary>
	/// Added to the horizontal velocity in Move. Its x is divided by 1.2 on each Move call, so a
	/// push of 12 falls to 10 and then to about 8.33.
	/// </summary>
	public Vector2 customForce = Vector2.zero;

	public void PlayThrowBall()
	{
		m_Anim.Play("ThrowBall");
	}
	private void Awake()
	{
		m_GroundCheck = transform.Find("GroundCheck");
		m_CeilingCheck = transform.Find("CeilingCheck");
		m_Anim = GetComponentInChildren<Animator>();
		m_Rigidbody2D = GetComponent<Rigidbody2D>();
	}
	public float GetSpeed()
	{
		return m_MaxSpeed;
	}


	private void FixedUpdate()
	{
		// Runs before the flags are reset, so it sees IsGrounded from the last step and
		// IsUserWantPassBelow from the last Move.
		ChangeLayerPassoverIfNeeded();
		// Every contact flag is rebuilt from scratch each step, so a flag stays true only while
		// its overlap or ray hit continues.
		IsGrounded = false;
		IsHittingLeft = false;
		IsHittingRight = false;
		IsSwimming = false;
		IsInJail = false;

		Collider2D[] hitColliderAround;
		
		hitColliderAround = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
		for (int i = 0; i < hitColliderAround.Length; i++)
		{
			// The character's own collider is ignored only for grounding; the bounciness and tag
			// checks below still run on it.
			if (hitColliderAround[i].gameObject != gameObject)
				IsGrounded = true;

			// Any overlapping collider with a bounciness above 1 replaces the whole velocity with
			// 15 units per second straight up.
			if (hitColliderAround[i].bounciness > 1.0f)
			{
				m_Rigidbody2D.velocity = Vector2.up * 15f;
			}
			if (hitColliderAround[i].tag == "Water")
			{
				// IsSwimming was reset above, so this is true only for the first water collider
				// found in a step. The reset request is therefore sent at most once per step, but
				// on every step spent in water while effects remain.
				if (!IsSwimming)
				{
					if (Engine.GetAccount().Effects.Count > 0)
					{
						Engine.Main.SendClass(new CTSApplyEffect { Username = Engine.GetAccount().playername, characterEffect = new CharacterEffect() { EffectType = ApplyEffectType.SET_RESET } });
					}
				}
				IsSwimming = true;

			}

			if (hitColliderAround[i].tag == "PaintBucket")
			{
				BucketPrefab bucketPrefab = hitColliderAround[i].gameObject.GetComponentInParent<BucketPrefab>();
				if (bucketPrefab)
				{
					// Sent on every physics step spent overlapping the bucket, with its color as
					// an HTML code string.
					Engine.Main.SendClass(new CTSApplyEffect { Username = Engine.GetAccount().playername, characterEffect = new CharacterEffect() { EffectType = ApplyEffectType.SET_COLOR, stringValue = RecolorElement.colorToHtmlCode(bucketPrefab.color) } });

				}
			}

			if (hitColliderAround[i].tag == "Jail")
			{
				IsInJail = true;
				// True only on the step the character enters a jail area.
				if (!WasInJail)
				{
					CanvasInterface.Instance.panelSpecialMapInfo.DisplayJail();
				}

			}
		}
		// The comparison with the previous step's value detects leaving the jail area.
		if (WasInJail && !IsInJail)
		{
			CanvasInterface.Instance.panelSpecialMapInfo.StopJail();
		}
		WasInJail = IsInJail;
		float raycastDistance = 0.5f;  // Adjust the distance based on your needs
		float heightOffsetMin = 0f;   // Adjust the minimum height offset


		// Perform the raycast
		Vector2 raycastOrigin = transform.position;
		raycastOrigin.y -= heightOffsetMin;
		RaycastHit2D hitDown = Physics2D.Raycast(raycastOrigin, -Vector2.up, raycastDistance, m_WhatIsGround);

		// Check if the raycast hits something at the specified height
		int myTerrainLayer = 17;
		// A side hit counts only if its collider is also on layer 17. The rays start at the
		// transform position and reach 0.5 units.
		RaycastHit2D hitLeft = Physics2D.Raycast(raycastOrigin, -Vector2.right, raycastDistance, m_WhatIsGround);

		if (hitLeft.collider != null && hitLeft.transform.gameObject.layer == myTerrainLayer)
		{
			IsHittingLeft = true;
		}


		RaycastHit2D hitRight = Physics2D.Raycast(raycastOrigin, Vector2.right, raycastDistance, m_WhatIsGround);

		if (hitRight.collider != null)
		{
			Debug.Log("HitRight ");
			Debug.Log(hitRight.collider.tag);
			Debug.Log(hitRight.transform.gameObject.layer);
			Debug.Log( hitRight.transform.gameObject.tag);
			if (hitRight.transform.gameObject.layer == myTerrainLayer)
			{
				IsHittingRight = true;

			}
		}

		m_Anim.SetBool("Ground", IsGrounded);
		m_Anim.SetBool("isSwimming", IsSwimming);
		m_Anim.SetFloat("vSpeed", m_Rigidbody2D.velocity.y);
		isMovingByHisOwn = false;
	}



	/// <summary>
	/// Acts only when grounded on a surface whose normal x exceeds 0.3 in magnitude. Example: with
	/// normal.x 0.5, slopeFriction 0.5 and velocity.x 4, velocity.x becomes 3.75. Because 3.75 −
	/// 0.5 is positive, y then shifts by −0.5 × 3.75 × deltaTime.
	/// </summary>
	void NormalizeSlope()
	{
		if (IsGrounded)
		{
			RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 1f, this.m_WhatIsGround);
			if (hit.collider != null && Mathf.Abs(hit.normal.x) > 0.3f)
			{
				Rigidbody2D rb = GetComponent<Rigidbody2D>();
				rb.velocity = new Vector2(rb.velocity.x - hit.normal.x * slopeFriction, rb.velocity.y);
				Vector3 position = transform.position;
				position.y += -hit.normal.x * Mathf.Abs(rb.velocity.x) * Time.deltaTime * (rb.velocity.x - hit.normal.x > 0 ? 1 : -1);

				transform.position = position;
			}
		}
	}
	/// <summary>
	/// Uses IsGrounded and the side flags from the last FixedUpdate, so input between two physics
	/// steps reads the same contacts.
	/// </summary>
	public void Move(float directionMovingX, bool IsUserWantCrouch, bool IsUserWantJump, bool attacking, bool isUserWantMove, bool isUserWantPassBelow)
	{
		customForce.x = customForce.x / 1.2f;
		IsUserWantPassBelow = isUserWantPassBelow;
		// Releasing crouch is refused while the character is crouched and ground overlaps the
		// ceiling check, which keeps it crouched under low ceilings.
		if (!IsUserWantCrouch)
		{
			if (m_Anim.GetBool("Crouch"))
			{
				if (Physics2D.OverlapCircle(m_CeilingCheck.position, k_CeilingRadius, m_WhatIsGround))
				{
					IsUserWantCrouch = true;
				}
			}
		}

		// Jumping, crouching or moving wakes the character. Passing below ends sitting but does
		// not wake it.
		if (IsUserWantJump | IsUserWantCrouch | isUserWantMove)
		{
			isMovingByHisOwn = true;
			GetComponent<CharacterContainer>().FallAsleep(false);
		}
		m_Anim.SetBool("Crouch", IsUserWantCrouch);
		if (IsUserWantJump | IsUserWantCrouch | isUserWantMove | isUserWantPassBelow)
		{
			SetIsSitting(false);
		}
		//only control the player if grounded or airControl is turned on
		if (IsGrounded || m_AirControl)
		{

			// If crouching
			if (IsUserWantCrouch)
			{


				// Reduce the speed by crouch speed multiplier
				directionMovingX *= m_CrouchSpeed;
			}

			//Slow down if bump into things? except it place it in the right place
			if ((IsHittingRight && directionMovingX > 0f) || (IsHittingLeft && directionMovingX < 0f))
			{
				// Zeroing blocked input also clears IsRunning and the Speed parameter and prevents
				// a flip toward the wall.
				directionMovingX = 0;

			}

			m_Anim.SetFloat("Speed", Mathf.Abs(directionMovingX));

			if (Mathf.Abs(directionMovingX) > 0)
			{
				IsRunning = true;


			}
			else
			{
				IsRunning = false;
			}
			// Move the character
			m_Rigidbody2D.velocity = new Vector2(directionMovingX * m_MaxSpeed + customForce.x, m_Rigidbody2D.velocity.y);

			// If the input is moving the player right and the player is facing left...
			if (directionMovingX > 0 && !IsFacingRight)
			{
				// ... flip the player.
				Flip();
			}
			// Otherwise if the input is moving the player left and the player is facing right...
			else if (directionMovingX < 0 && IsFacingRight)
			{
				// ... flip the player.
				Flip();
			}



		}


		// If the player should jump...
		if ((IsGrounded && IsUserWantJump && m_Anim.GetBool("Ground")))
		{
			// Add a vertical force to the player.

			audioSourceEmotion.volume = RessourcesManager.Main.VolumeEffect;
			audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundJump);

			// Clearing both IsGrounded and the Ground parameter stops a second Move before the
			// next FixedUpdate from adding the jump force again.
			IsGrounded = false;
			m_Anim.SetBool("Ground", false);
			m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
		}
	}
	public void SetIsSitting(bool isSitting = true)
	{
		IsSitting = isSitting;
		m_Anim.SetBool("isSitting", IsSitting);

	}
	public void SetIsSleeping(bool isSleeping = true)
	{
		IsSleeping = isSleeping;
		m_Anim.SetBool("isSleeping", isSleeping);

	}
	/// <summary>
	/// Sends a position and queues a snapshot when airborne vertical velocity turns from positive
	/// to negative (the apex), and on the first frame grounded after not being grounded (landing).
	/// The shadow follows IsGrounded on every frame.
	/// </summary>
	public void Update() //< in update to interpole player position
	{
		if (previousVelocity.y > 0 && m_Rigidbody2D.velocity.y < 0 && !IsGrounded)
		{
			GetComponent<CharacterContainer>().SendPosition();
			GetComponent<CharacterContainer>().AddSnapshotSequencePositionToQueue();

		}
		else if (!wasGrounded && IsGrounded)
		{

			GetComponent<CharacterContainer>().SendPosition();
			GetComponent<CharacterContainer>().AddSnapshotSequencePositionToQueue();

		}


		GetComponent<CharacterContainer>().enableShadow(IsGrounded);
		previousVelocity = m_Rigidbody2D.velocity;
		previousPosition = transform.position;
		wasGrounded = IsGrounded;
	}
	/// <summary>
	/// Only asks CharacterContainer to switch side; IsFacingRight is not changed here.
	/// </summary>
	public void Flip()
	{
		GetComponent<CharacterContainer>().UpdateSide(!IsFacingRight);
	}
	/// <summary>
	/// Moving upward, or asking to pass below while grounded, puts the object on layer 10;
	/// otherwise it goes on layer 9. When passing below, the vertical velocity is also forced to
	/// −5.
	/// </summary>
	private void ChangeLayerPassoverIfNeeded()
	{
		if (m_Rigidbody2D.velocity.y > 0 || ((IsUserWantPassBelow) && IsGrounded))
		{
			gameObject.layer = 10;
			if ((IsUserWantPassBelow) && IsGrounded)
			{
				Vector2 velocity = m_Rigidbody2D.velocity;
				velocity.y = -5;
				m_Rigidbody2D.velocity = velocity;
				return;
			}
		}
		else
		{
			gameObject.layer = 9;
		}
	}
}
