/*
 * Drives a player character in a physics sandbox. Update reads the keyboard (player 0 outside
 * gamepad mode) or a gamepad, drains or refills breath against the sea height, picks the nearest
 * draggable collider, and lets the player grab it with both hands or glue a held body onto another
 * over a short animation. FixedUpdate turns the xmove, zmove and jump_pressed values that Update
 * leaves in fields into rigidbody velocity and an impulse, so Update must set them before the
 * physics step reads them. On drowning the body loses its constraints and gains a FloatingObject,
 * whose static Damp also slows dragged bodies.
 */
using UnityEngine;

using InControl;

public class BuilderController : MonoBehaviour
{
	/// <summary>
	/// hands and grabpoints share indices: 0 is hand1 and 1 is hand2. Each grab point is kept in
	/// the local space of the held collider's transform, so it follows that object as it moves and
	/// turns.
	/// </summary>
	private Transform[] hands = new Transform[2];
	private Vector3[] grabpoints = new Vector3[2];

	private float DRAG_STRENGTH = 15f;
	private float JUMP_STRENGTH = 0.5f;
	/// <summary>
	/// Multiplied by fixedDeltaTime in FixedUpdate, so with a 0.02 s step full input gives a
	/// horizontal speed of 2.4 units per second.
	/// </summary>
	private float MAX_SPEED = 120f;
	private float FOOT_RAY = 0.1f;
	private float MIN_JUMP_INTERVAL = 0.25f;

	public InputDevice input;
	public int playeridx;
	public bool can_move = true;
	private bool jump_pressed = false;
	private bool grounded;
	private float SINK_SPEED = 0.3f;

	private bool joined_game;

	private float xmove;
	private float zmove;

	private float jumptime;

	private bool dead;
	/// <summary>
	/// Breath in the range 0..1, where 1 is full.
	/// </summary>
	private float air_left;

	private float score;

	private float time_in_water;
	private float time_on_land;
	private float total_movement;
	private int num_emotes;
	private int things_constructed;

	public Material obj_mat;
	public Material outline_mat;
	public Color playercol;

	private GameObject icon_backing;
	private GameObject disconnect_icon;
	private GameObject join_icon;

	private Collider dragging;
	private Collider outline_this;
	private int drag_layermask;
	private int ground_layermask;
	private int player_layer;

	private Speech speech;
	private Vector3 speechpos;
	private Quaternion speechang;
	
	private AudioSource audio_source;

	private void DrawCross(Vector3 origin, float radius, float duration)
	{
		Debug.DrawLine(origin, origin + Vector3.right * radius, Color.red, duration);
		Debug.DrawLine(origin, origin + -Vector3.right * radius, Color.red, duration);
		Debug.DrawLine(origin, origin + Vector3.up * radius, Color.red, duration);
		Debug.DrawLine(origin, origin + -Vector3.up * radius, Color.red, duration);
		Debug.DrawLine(origin, origin + Vector3.forward * radius, Color.red, duration);
		Debug.DrawLine(origin, origin + -Vector3.forward * radius, Color.red, duration);
	}

	// returns a point directly on the surface of collider c and closest to point p
	private Vector3 GetClosestPoint(Collider c, Vector3 p)
	{
		// ClosestPointOnBounds gives a point on the axis-aligned box, which can lie off the real
		// surface. A ray from that point toward the bounds centre, tested against this collider
		// only, moves the point onto the surface. If p is inside the bounds, the box point is p
		// itself; if the ray misses, the box point is returned.
		Vector3 hit = c.ClosestPointOnBounds(p);
		RaycastHit rayhit;
		Ray ray = new Ray(hit, (c.bounds.center - hit).normalized);
		if (c.Raycast(ray, out rayhit, c.bounds.size.magnitude)) {
			hit = rayhit.point;
		}
		return hit;
	}

	private void InitHand(int idx, string name)
	{
		Transform hand = transform.FindChild(name);
		hands[idx] = hand;
		grabpoints[idx] = Vector3.zero;
	}

	private Rigidbody body;
	private Transform mesh;
	private Vector3 facing;

	private Vector3 initialpos;
	private Quaternion initialang;

	/// <summary>
	/// A value of -1 means no glue animation is running; from 0 it counts up toward 1 and beyond
	/// while the held body slides into place.
	/// </summary>
	private float gluing_time;
	private Transform stick_to;
	private Transform stick_from;
	private Rigidbody stick_to_rb;
	private Rigidbody stick_from_rb;
	private Vector3 stick_to_pos;
	private Vector3 stick_from_pos;
	private Vector3 stick_from_dst;

	void Start ()
	{
		initialpos = transform.position;
		initialang = transform.rotation;
		body = GetComponent<Rigidbody>();
		mesh = transform.Find("mesh");

		InitHand(0, "hand1");
		InitHand(1, "hand2");

		jump_pressed = false;

		joined_game = false;

		grounded = false;

		xmove = zmove = 0;

		dead = false;
		air_left = 1f;

		// Starting one interval in the past lets the first frame pass the jump-interval test.
		jumptime = -MIN_JUMP_INTERVAL;

		facing = transform.forward;

		gluing_time = -1;

		speech = transform.Find("speech").GetComponent<Speech>();
		speechpos = speech.transform.localPosition;
		// The bubble's local offset and world rotation are stored here and written back each
		// moving frame in Update.
		speechang = speech.transform.rotation;
		audio_source = GetComponent<AudioSource>();

		int draggable_layer = LayerMask.NameToLayer("Draggable");
		player_layer = LayerMask.NameToLayer("Player");
		// Other players are on the drag mask, so they can be grabbed. The ground mask leaves
		// players out, so the foot check never hits the character's own collider.
		drag_layermask = (1 << player_layer) | (1 << draggable_layer);
		ground_layermask = ~(1 << player_layer);

		Transform prompts = transform.Find("prompts");
		icon_backing = prompts.Find("backing").gameObject;
		disconnect_icon = prompts.Find("disconnect").gameObject;
		join_icon = prompts.Find("join").gameObject;
	}

	bool IsUnderwater()
	{
		// The body test uses the point 0.5 above the pivot and the head test uses 0.7, so a head
		// under water always means the body is under water too.
		float feety = transform.position.y + 0.5f;
		float seay = GameFlow.GetSeaHeight();
		return feety < seay;
	}

	public bool IsHeadUnderwater()
	{
		float eyey = transform.position.y + 0.7f;
		float seay = GameFlow.GetSeaHeight();
		return eyey < seay;
	}

	bool IsUsingKeyboard()
	{
		return !GameFlow.IsGamepadMode() && (playeridx == 0);
	}

	void Update ()
	{
		bool using_keyboard = IsUsingKeyboard();

		disconnect_icon.SetActive(!using_keyboard && (input == null || !input.IsAttached));
		join_icon.SetActive(!using_keyboard && (input != null && input.IsAttached && !joined_game));
		icon_backing.SetActive(!using_keyboard && (input != null && input.IsAttached && !joined_game));

		// Breath drains at 0.15 per second with the head under and refills at 0.3 per second
		// otherwise. A full breath lasts about 6.7 s, and an empty one refills in about 3.3 s. The
		// clamp lets the value reach exactly 0, and the dead flag keeps Die to one call.
		air_left = Mathf.Clamp01(air_left + (IsHeadUnderwater() ? -Time.deltaTime * 0.15f : Time.deltaTime * 0.3f));
		if (air_left == 0 && !dead) {
			Die();
		}

		// The press that joins is still WasPressed later in this frame, so it can also count as a
		// jump.
		if (!joined_game && input != null && input.Action1.WasPressed) {
			joined_game = true;
		}

		// While blocked, movement is zeroed so FixedUpdate stops horizontal motion. Everything
		// below is skipped, so dragging, gluing and hand animation all pause.
		if ((!using_keyboard && (input == null || !input.IsAttached || !joined_game)) || !can_move) {
			xmove = 0;
			zmove = 0;
			return;
		}

		speech.transform.localPosition = speechpos;
		speech.transform.rotation = speechang;

		if (using_keyboard) {
			xmove = 0;
			zmove = 0;
			xmove -= Input.GetKey(KeyCode.A) ? 1 : 0;
			xmove += Input.GetKey(KeyCode.D) ? 1 : 0;
			zmove += Input.GetKey(KeyCode.W) ? 1 : 0;
			zmove -= Input.GetKey(KeyCode.S) ? 1 : 0;
		} else {
			xmove = input.LeftStickX.Value;
			zmove = input.LeftStickY.Value;
		}
		
		if (xmove != 0 || zmove != 0) {
			// facing keeps the last non-zero input direction, so hands and mesh hold their heading
			// when the stick is released.
			facing.x = xmove;
			facing.z = zmove;
			facing = facing.normalized;
		}

		// For one interval after a jump, grounded is forced false. The jump test above reads the
		// previous frame's grounded value before the capsule from FOOT_RAY above the pivot down to
		// the pivot, radius 0.3, updates it.
		if (Time.time - jumptime > MIN_JUMP_INTERVAL)
		{
			if (grounded || IsUnderwater()) {
				bool jpressed = using_keyboard ? Input.GetKeyDown(KeyCode.Space) : input.Action1.WasPressed;
				if (jpressed) {
					jump_pressed = true;
					jumptime = Time.time;
				}
			}
			float footoffset = FOOT_RAY;
			Vector3 cp = transform.position;
			cp.y += footoffset;
			grounded = Physics.CheckCapsule(cp, cp + Vector3.down * footoffset, 0.3f, ground_layermask);
		} else {
			grounded = false;
		}
		
		Collider closest = null;

		// The search runs unless a body is held while a glue animation is still running. It skips
		// the held body's own colliders, its own body when nothing is held, and every player
		// collider while something is held.
		if (!dragging || gluing_time == -1) {
			// Half-extents of one make a 2x2x2 box centred on the pivot.
			Collider[] colls = Physics.OverlapBox(transform.position, Vector3.one, Quaternion.identity, drag_layermask);
			float closest_dist = float.MaxValue;
			for (int i = 0; i < colls.Length; i++) {
				if (dragging && colls[i].attachedRigidbody == dragging.attachedRigidbody) {
					continue;
				}
				if ((!dragging && colls[i].attachedRigidbody == body) || (dragging && colls[i].gameObject.layer == player_layer)) {
					continue;
				}
				Bounds b = colls[i].bounds;
				Vector3 center = b.center;
				// The distance is measured to the point 0.5 below the pivot.
				float d = Vector3.SqrMagnitude(center - transform.position + Vector3.up * 0.5f);
				if (d < closest_dist) {
					// Make sure can't drag stuff that's glued to what we're dragging
					if (!dragging || colls[i].attachedRigidbody != dragging.attachedRigidbody) {
						closest_dist = d;
						closest = colls[i];
					}
				}
			}
		}

		if (!dragging && closest) {
			// Grab thing
			bool gpressed = using_keyboard ? Input.GetKeyDown(KeyCode.LeftShift) : input.RightTrigger.Value > 0 && input.RightTrigger.LastValue == 0;
			if (gpressed) {
				Vector3 gp0 = GetClosestPoint(closest, hands[0].transform.position);
				Vector3 gp1 = GetClosestPoint(closest, hands[1].transform.position);
				grabpoints[0] = closest.transform.InverseTransformPoint(gp0);
				grabpoints[1] = closest.transform.InverseTransformPoint(gp1);
				dragging = closest;

				if (Random.value < 0.15f) {
					speech.PlayPickupSound(audio_source);
				} else {
					GrabSound gsound = closest.GetComponent<GrabSound>();
					if (gsound) {
						gsound.PlayGrabSound(audio_source);
					}
				}
			}
		} else if (closest) {
			// Try to connect the two things together
			bool connectable = dragging.attachedRigidbody.gameObject.layer != player_layer;
			if ((using_keyboard ? Input.GetKeyDown(KeyCode.E) : input.Action2.WasPressed) && connectable) {
				things_constructed++;
				stick_from_rb = dragging.attachedRigidbody;
				stick_from = stick_from_rb.transform;
				stick_from_pos = stick_from.position;
				stick_to_rb = closest.attachedRigidbody;
				stick_to = stick_to_rb.transform;
				stick_to_pos = stick_to.position;
				// hitpoint is on the target surface nearest the midpoint of the hands, and
				// dragpoint is on the held collider nearest that point.
				Vector3 hitpoint = GetClosestPoint(closest, (hands[0].transform.position + hands[1].transform.position) * 0.5f);
				Vector3 dragpoint = GetClosestPoint(dragging, hitpoint);
				// The dragged body moves 1.1 times the gap between the two surfaces, so it ends
				// slightly overlapping the other.
				stick_from_dst = stick_from_pos + (dragpoint - hitpoint) * 1.1f;
				gluing_time = 0;
				// Clearing dragging here lets the candidate search resume next frame while the
				// glue animation runs.
				dragging = null;
			}
		}

		if (closest != outline_this) {
			// Clear the outline on the previous closest
			if (outline_this) {
				Renderer r = outline_this.GetComponent<Renderer>();
				if (r) {
					r.material = obj_mat;
				}
			}
			// Add an outline to the new closest
			if (closest) {
				Renderer r = closest.GetComponent<Renderer>();
				if (r) {
					outline_mat.SetColor("_OutlineColour", playercol);
					r.material = outline_mat;
				}
			}
			outline_this = closest;
		}

		if (gluing_time >= 0) {
			// The clock advances 2 per second, so the slide takes 0.5 s. At 0.25 s, gp = sqrt(0.5)
			// ≈ 0.71, so about 71% of the move is already done.
			gluing_time += Time.deltaTime * 2f;
			float gp = Mathf.Min(gluing_time, 1f);
			gp = Mathf.Pow(gp, 0.5f); // fast start, slow end
			// stick_from_dst lies the gap away from the other thing, so the offset from it back to
			// the start moves the body onto the other thing.
			Vector3 offset = stick_from_pos - stick_from_dst;
			stick_from.position = stick_from_pos + Vector3.Lerp(Vector3.zero, offset, gp);
			stick_from_rb.velocity = Vector3.zero;
			stick_from_rb.angularVelocity = Vector3.zero;

			// Both bodies are pinned and their velocities zeroed every frame, so physics cannot
			// pull them apart mid-slide.
			stick_to.position = stick_to_pos;
			stick_to_rb.velocity = Vector3.zero;
			stick_to_rb.angularVelocity = Vector3.zero;

			// The Min clamp and Pow(1, 0.5) = 1 make gp reach exactly 1.
			if (gp == 1) {
				if (GameFlow.GetGameState() == GameState.WAIT) {
					GameFlow.SwitchState(GameState.BUILD);
				}
				// Can't modify parents of glued thing while dragging it, so do it at the last moment
				while (stick_from.childCount > 0) {
					Transform child = stick_from.GetChild(0);
					child.SetParent(stick_to, true);
				}
				// Example: masses of 2 and 2 give 3.
				stick_to_rb.mass = (stick_to_rb.mass + stick_from_rb.mass) * 3f/4f; // reduce mass a bit since constructions can get beefy
				stick_to_rb.ResetCenterOfMass();
				gluing_time = -1;
				audio_source.PlayOneShot(AudioManager.GetGlueSound());
			}
		}

		// Holding needs the key or trigger kept down. On the grab frame it is already down, so the
		// new hold survives.
		bool releasepressed = using_keyboard ? Input.GetKey(KeyCode.LeftShift) : input.RightTrigger.IsPressed;
		if (dragging && !releasepressed) {
			dragging = null;
		}

		if (dragging) {
			// Hands ease toward their grab points by a factor of deltaTime times 10 each frame.
			Vector3 pos1 = dragging.transform.TransformPoint(grabpoints[0]);
			Vector3 pos2 = dragging.transform.TransformPoint(grabpoints[1]);

			hands[0].transform.position = Vector3.Lerp(hands[0].transform.position, pos1, Time.deltaTime * 10f);
			hands[1].transform.position = Vector3.Lerp(hands[1].transform.position, pos2, Time.deltaTime * 10f);

			Rigidbody rb = dragging.attachedRigidbody;

			// Each hand pulls the body horizontally toward the player. The force grows with
			// distance up to 1.5, which gives at most 22.5 per hand. Damp then halves the body's
			// velocity per second.
			Vector3 v1 = transform.position - hands[0].transform.position;
			Vector3 v2 = transform.position - hands[1].transform.position;
			v1.y = 0;
			v2.y = 0;
			float m1 = v1.magnitude;
			float m2 = v2.magnitude;
			Vector3 d1 = v1 / m1;
			Vector3 d2 = v2 / m2;

			rb.AddForceAtPosition(d1 * DRAG_STRENGTH * Mathf.Min(m1, 1.5f), hands[0].transform.position);
			rb.AddForceAtPosition(d2 * DRAG_STRENGTH * Mathf.Min(m2, 1.5f), hands[1].transform.position);
			rb.velocity = FloatingObject.Damp(rb.velocity, 0.5f, Time.deltaTime);
		} else {
			// Idle hands bob ±0.03 around 0.25 above the pivot, and players with adjacent indices
			// bob in opposite phase. F or the left trigger raise them up to 0.5, and they sit 0.4
			// to each side of facing.
			Vector3 top = transform.position + Vector3.up * (0.25f + Mathf.Sin(Time.time * 4f + Mathf.PI * playeridx) * 0.03f);
			top.y += using_keyboard ? (Input.GetKey(KeyCode.F) ? 0.5f : 0) : input.LeftTrigger.Value * 0.5f;
			Vector3 dest1 = top + Quaternion.LookRotation(facing, Vector3.up) * Vector3.right * 0.4f;
			Vector3 dest2 = top - Quaternion.LookRotation(facing, Vector3.up) * Vector3.right * 0.4f;
			hands[0].transform.position = Vector3.Lerp(hands[0].transform.position, dest1, Time.deltaTime * 30f);
			hands[1].transform.position = Vector3.Lerp(hands[1].transform.position, dest2, Time.deltaTime * 30f);
		}

		// In this else-if chain only one emote fires per frame, checked in the order up, down,
		// left, right.
		if (using_keyboard ? Input.GetKeyDown(KeyCode.Alpha1) : input.DPadUp.WasPressed) { speech.BeHappy(audio_source); num_emotes++; } else
		if (using_keyboard ? Input.GetKeyDown(KeyCode.Alpha2) : input.DPadDown.WasPressed) { speech.BeSad(audio_source); num_emotes++; } else
		if (using_keyboard ? Input.GetKeyDown(KeyCode.Alpha3) : input.DPadLeft.WasPressed) { speech.BeAngry(audio_source); num_emotes++; } else
		if (using_keyboard ? Input.GetKeyDown(KeyCode.Alpha4) : input.DPadRight.WasPressed) { speech.BeScared(audio_source); num_emotes++; }
		
		if (IsUnderwater()) {
			time_in_water += Time.deltaTime;
		} else {
			time_on_land += Time.deltaTime;
		}

		if (xmove != 0 || zmove != 0) total_movement += Time.deltaTime;
	}

	private void Die()
	{
		// The sound check runs before dead is set, because IsInGame needs the player alive.
		if (IsInGame()) {
			speech.PlayDrownSound(audio_source);
		}
		dead = true;
		score = GameFlow.GetScore();
		can_move = false;
		body.constraints = RigidbodyConstraints.None;
		// Default strength 20 becomes 0.6. With constraints removed, a random spin, and
		// FixedUpdate no longer zeroing angular velocity once dead, the body tumbles.
		FloatingObject f = gameObject.AddComponent<FloatingObject>();
		f.strength *= 0.03f;
		f.minangvel = 1f;
		body.angularVelocity = Random.insideUnitSphere * 1.5f;
	}

	public float GetScore()
	{
		return score;
	}

	public float GetTimeInWater()
	{
		return time_in_water;
	}

	public float GetTimeOnLand()
	{
		return time_on_land;
	}

	public float GetTotalMovement()
	{
		return total_movement;
	}

	public int GetNumEmotes()
	{
		return num_emotes;
	}

	public int GetThingsConstructed()
	{
		return things_constructed;
	}

	public bool IsAlive()
	{
		return !dead;
	}

	void FixedUpdate()
	{
		// Input sets horizontal speed directly each step, with no acceleration. Only falls faster
		// than SINK_SPEED under water are eased back toward it.
		Vector3 vel = body.velocity;
		vel.x = xmove * Time.fixedDeltaTime * MAX_SPEED;
		vel.z = zmove * Time.fixedDeltaTime * MAX_SPEED;

		if (IsUnderwater() && vel.y < -SINK_SPEED) {
			vel.y = Mathf.Lerp(vel.y, -SINK_SPEED, Time.fixedDeltaTime * 10f);
		}
		body.velocity = vel;

		if (!dead) {
			body.angularVelocity = Vector3.zero;
		}

		if (xmove != 0 || zmove != 0) {
			if (!dead) {
				// The mesh turns, not the body. A ±10° yaw wobble at 20 rad/s is applied only
				// while grounded.
				Quaternion wobble = grounded ? Quaternion.Euler(Vector3.up * Mathf.Sin(Time.time * 20f) * 10f) : Quaternion.identity;
				Quaternion target = Quaternion.LookRotation(facing, Vector3.up) * wobble;
				mesh.transform.rotation = Quaternion.Lerp(mesh.transform.rotation, target, Time.fixedDeltaTime * 10f);
			}
		}
		
		if (jump_pressed) {
			body.AddForce(Vector3.up * JUMP_STRENGTH, ForceMode.Impulse);
		}
		// Clearing the flag after each step means several Update frames before one physics step
		// still give a single impulse.
		jump_pressed = false;
	}

	/// <summary>
	/// Restores position and rotation only; velocity and the dead state stay as they are.
	/// </summary>
	public void ResetPosition()
	{
		transform.position = initialpos;
		transform.rotation = initialang;
	}

	/// <summary>
	/// Passing true allows movement and false blocks it in Update.
	/// </summary>
	public void SetLocked(bool b)
	{
		can_move = b;
	}

	public float GetAirLeft()
	{
		return air_left;
	}

	public bool IsInGame()
	{
		return (IsUsingKeyboard() || joined_game) && !dead;
	}
}

/// <summary>
/// Applies buoyancy and water drag to its rigidbody whenever the collider's bounds centre is below
/// the sea height.
/// </summary>
public class FloatingObject : MonoBehaviour
{
	private Collider coll;
	private bool is_floating;

	public float strength = 20f;
	public float minangvel = 1f;

	private void Start()
	{
		coll = GetComponent<Collider>();
		is_floating = false;
	}

	/// <summary>
	/// Multiplying by smoothing^dt makes the decay independent of step size. With 0.5 the value
	/// halves each second; a 0.02 s step gives a factor of about 0.986.
	/// </summary>
	public static float Damp(float v, float smoothing, float dt)
	{
		return v * Mathf.Pow(smoothing, dt);
	}

	public static Vector3 Damp(Vector3 v, float smoothing, float dt)
	{
		v.x = v.x * Mathf.Pow(smoothing, dt);
		v.y = v.y * Mathf.Pow(smoothing, dt);
		v.z = v.z * Mathf.Pow(smoothing, dt);
		return v;
	}

	private void FixedUpdate()
	{
		// Reset every step, so IsFloating reports only the latest physics step.
		is_floating = false;
		float seay = GameFlow.GetSeaHeight();
		float bottomy = coll.bounds.center.y;
		if (seay > bottomy) {
			// The push grows with the centre's depth up to 1 unit, where it reaches twice
			// strength. A depth of 0.25 gives dist 0.5, or 10 with the default strength.
			float dist = Mathf.Clamp01(seay - bottomy) * 2f;
			coll.attachedRigidbody.AddForce(Vector3.up * strength * dist , ForceMode.Force);

			Vector3 vel = coll.attachedRigidbody.velocity;
			// Falling faster than 0.5 is eased back toward 0.5, and horizontal speed halves per
			// second.
			if (vel.y < -0.5f) {
				vel.y = Mathf.Lerp(vel.y, -0.5f, Time.fixedDeltaTime * 10f);
			}
			vel.x = Damp(vel.x, 0.5f, Time.fixedDeltaTime);
			vel.z = Damp(vel.z, 0.5f, Time.fixedDeltaTime);
			coll.attachedRigidbody.velocity = vel;

			Vector3 avel = coll.attachedRigidbody.angularVelocity;
			float m = avel.magnitude;
			// Spin above minangvel halves in magnitude per second while keeping its axis; slower
			// spin is left alone.
			if (m > minangvel) {
				coll.attachedRigidbody.angularVelocity = avel * Damp(m, 0.5f, Time.fixedDeltaTime) / m;
			}
			is_floating = true;
		}
	}

	public bool IsFloating()
	{
		return is_floating;
	}
}
