/*
 * Keeps one object's transform and physics in step between two online peers. On a timer set by
 * sentRate, and on every collision, the Player1 side packs position and, where flagged, velocity,
 * rotation, scale and a child's active state into an UpdateTransform package sent under SendID.
 * Packages arriving for ReciveID are queued with a time stamp and applied in FixedUpdate once that
 * time has passed, and a Force package applies an impulse and resets the turn. On the Player2 side
 * FixedUpdate then blends rotation, position and scale from the previous value to the received one
 * over one send period.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

public class NetObject : MonoBehaviour {

	/// <summary>
	/// Packages per second, which also sets the blend period: 5 gives a send every 0.2 s and a 0.2
	/// s blend.
	/// </summary>
	public int sentRate = 5;
	public string SendID;
	public string ReciveID;

	public bool isRotate;
	public bool isRigidbody;
	public bool isPosLerp;
	public bool isScaleLerp;
	public bool isNoPosRecive;
	/// <summary>
	/// Mirrors received data through the origin: position, velocity and force are negated and 180
	/// degrees is added to the rotation.
	/// </summary>
	public bool isInvertTransform;
	public bool isGlobalTransform;
	/// <summary>
	/// When not zero, the Player2 side also places obj at this distance from the parent of this
	/// component's object, along a direction taken from the blended rotation.
	/// </summary>
	public float offsetRotation;
	public bool isWake;

	private Rigidbody2D rig;

	private Quaternion lerpRotQuartOld;
	private Quaternion lerpRotQuartNew;
	private float lerpRotTimeNew;

	private Vector3 lerpPosOld;
	private Vector3 lerpPosNew;
	private float lerpPosTimeNew;

	private Vector3 lerpScaleOld;
	private Vector3 lerpScaleNew;
	private float lerpScaleTimeNew;

	/// <summary>
	/// Child whose active state is sent and mirrored when isWake is set.
	/// </summary>
	public GameObject wakeObj;

	/// <summary>
	/// Object whose transform is sent and driven; Awake falls back to this component's own
	/// GameObject.
	/// </summary>
	public GameObject obj;

	/// <summary>
	/// Stops Sync from sending, while receiving still works.
	/// </summary>
	public bool isNotSync;

	/// <summary>
	/// Received packages not yet applied. Packages that are due are marked isDelete and collected
	/// in removeActions, and Process takes them out of this list after its loop.
	/// </summary>
	public List<Action> actions;
	public List<Action> removeActions;
	
	/// <summary>
	/// Handler for Net's object messages: only packages whose id equals ReciveID are queued,
	/// together with their time stamp for Process.
	/// </summary>
	public void AddAction(string id, long time, SFSObject package)
	{
		if(ReciveID == id)
		{
			Action act = new Action();
			act.time = time;
			act.package = package;

			lock(act)
			{
				actions.Add(act);
			}
		}
	}

	/// <summary>
	/// One queued package, with the time in Tools.GetMilliSeconds units from which it may be
	/// applied.
	/// </summary>
	public class Action
	{
		public long time;
		public SFSObject package;
		public bool isDelete;
	}

	/// <summary>
	/// Sends only from the Player1 side in online mode, and only Player2 blends the received
	/// values. Each optional group is preceded by a flag, so Process reads those fields only when
	/// they were written.
	/// </summary>
	public void Sync()
	{
		if (Session.CurrentPlayer == Player.eType.Player1 && Session.IsOnlineMode() && !isNotSync)
		{
            SFSObject package = new SFSObject();

			package.PutUtfString("CMD", "UpdateTransform");

			package.PutBool("isRigidbody", isRigidbody);
			if (isRigidbody)
			{
				package.PutFloat("Vel_X", rig.velocity.x);
				package.PutFloat("Vel_Y", rig.velocity.y);
			}

			// Position is world or local depending on isGlobalTransform, and Process reads it back
			// the same way.
			if(isGlobalTransform)
			{
				package.PutFloat("Pos_X", this.obj.transform.position.x);
				package.PutFloat("Pos_Y", this.obj.transform.position.y);
			}else
			{
				package.PutFloat("Pos_X", this.obj.transform.localPosition.x);
				package.PutFloat("Pos_Y", this.obj.transform.localPosition.y);
			}

			package.PutBool("isRotate", isRotate);
			if (isRotate)
			{
				package.PutFloat("Rot_Z", this.obj.transform.rotation.eulerAngles.z);
			}

			package.PutBool("isScaleLerp", isScaleLerp);
			if(isScaleLerp)
			{
                package.PutFloat("Scale_X", this.obj.transform.localScale.x);
				package.PutFloat("Scale_Y", this.obj.transform.localScale.y);
				package.PutFloat("Scale_Z", this.obj.transform.localScale.z);
			}

			package.PutBool("isWake", isWake);
			if(isWake)
			{
				package.PutBool("isWakeObj", wakeObj.gameObject.activeSelf);
			}

            Net.AddData(SendID, package);
		}
	}

	/// <summary>
	/// Applies every queued package whose time has come, in queue order; packages not yet due wait
	/// for a later call. Marking isDelete keeps an applied package from running twice before it is
	/// removed.
	/// </summary>
	public void Process()
	{
		if(actions != null)
		{
			foreach(Action act in actions)
			{
				if( Tools.GetMilliSeconds() >= act.time && !act.isDelete)
				{
					string CMD = act.package.GetUtfString("CMD");

					if(CMD == "UpdateTransform")
					{
						if (act.package.GetBool("isRigidbody"))
						{
							float velX = act.package.GetFloat("Vel_X");
							float velY = act.package.GetFloat("Vel_Y");
							Vector2 velocity = new Vector2(velX, velY);

							if( isInvertTransform)
							{
								velocity *= -1f;
							}

							rig.velocity = velocity;
						}

						// Without isPosLerp the position is set at once; with it, only the blend
						// start, target and end time are stored for FixedUpdate.
						if (!isNoPosRecive)
						{
						    if (!isPosLerp)
							{
								float posX = act.package.GetFloat("Pos_X");
								float posY = act.package.GetFloat("Pos_Y");
								// z comes from the current world position, since only x and y are
								// sent.
								Vector3 position = new Vector3(posX, posY, obj.transform.position.z);

								if( isInvertTransform)
								{
									position *= -1f;
								}

								// localPosition is set first; with isGlobalTransform the world
								// position then overrides it.
								obj.transform.localPosition = position;

								if(isGlobalTransform)
								{
									obj.transform.position = position;
								}
							}
							else
							{
								float posX = act.package.GetFloat("Pos_X");
								float posY = act.package.GetFloat("Pos_Y");
								Vector3 position = new Vector3(posX, posY, obj.transform.position.z);

								if( isInvertTransform)
								{
									position *= -1f;
								}

								lerpPosOld = obj.transform.localPosition;

								if(isGlobalTransform )
								{
									lerpPosOld = obj.transform.position;
								}

								lerpPosNew = position;
								// The blend ends one send period after receipt: with sentRate 5
								// that is 0.2 s later.
								lerpPosTimeNew = Time.time + 1f / sentRate;
							}
						}


						if (act.package.GetBool("isRotate"))
						{
							lerpRotQuartOld = obj.transform.rotation;
							lerpRotQuartNew = Quaternion.Euler(0, 0, act.package.GetFloat("Rot_Z"));
							lerpRotTimeNew = Time.time + 1f / sentRate;

							if(isInvertTransform)
							{
								// Inverted peers turn the target by 180 degrees, to match the
								// negated position.
								lerpRotQuartNew = Quaternion.Euler(0, 0, act.package.GetFloat("Rot_Z") + 180f);
							}
						}

						if(act.package.GetBool("isScaleLerp"))
						{
							float scaleX = act.package.GetFloat("Scale_X");
							float scaleY = act.package.GetFloat("Scale_Y");
							float scaleZ = act.package.GetFloat("Scale_Z");

							lerpScaleOld = obj.transform.localScale;
							lerpScaleNew = new Vector3(scaleX, scaleY, scaleZ);
							lerpScaleTimeNew = Time.time + 1f / sentRate;
						}

						if(act.package.GetBool("isWake"))
						{
							bool isWakeObj = act.package.GetBool("isWakeObj");

							wakeObj.SetActive( isWakeObj );
						}
					}

					// Force applies an impulse to this peer's body, then clears player selections
					// and starts Game's turn-reset steps.
					if(CMD == "Force")
					{
						float x = act.package.GetFloat("x");
						float y = act.package.GetFloat("y");

                        Config.isKicked = true;

						Vector2 force = new Vector2(x, y);

						if (isInvertTransform)
						{
							force *= -1f;
						}

				     	rig.AddForce(force, ForceMode2D.Impulse);

				     	foreach(Player player in Game.Instance.players)
				     	{
				     		player.Deselect();
				     	}

						Game.Instance.SetTimeToResetTurn();
						Game.Instance.SetShaibaToRigidbody();
						Game.Instance.ClearZone();
					    Game.Instance.countStepKick++;
					}
					

					
					act.isDelete = true;
					removeActions.Add(act);
				}
			}
			
		}

		// Removal happens after the loop because changing actions inside its foreach would throw.
		if (removeActions.Count > 0)
		{
			foreach (Action act in removeActions)
            {
                actions.Remove(act);
            }
            removeActions.Clear();
		}
	}

	/// <summary>
	/// The lists are created before Start subscribes AddAction, so no incoming message finds them
	/// null.
	/// </summary>
	void Awake()
	{
		actions = new List<Action>();
		removeActions = new List<Action>();

		if (obj == null)
		{
			obj = gameObject;
		}

		if(isRigidbody)
		{
			rig = obj.GetComponent<Rigidbody2D>();
		}

		// Sync repeats every 1/sentRate seconds, starting after one period: every 0.2 s with
		// sentRate 5.
		float time = 1f/sentRate;
		InvokeRepeating("Sync", time, time);
	}

	void Start()
	{
		Net.instance.OnObjectMessage += AddAction;
	}

	void OnDestroy()
	{
		// Unity's bool test on Net.instance is false once that object is destroyed, so teardown
		// does not touch it after it is gone.
		if(Net.instance)
			Net.instance.OnObjectMessage -= AddAction;
	}

	/// <summary>
	/// Each collision sends an extra update at once, outside the timed schedule.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		Sync();
	}

	void FixedUpdate()
	{
		// Process runs on every peer; only Player2 in online mode blends below.
		Process();

		if(Session.CurrentPlayer == Player.eType.Player2 && Session.IsOnlineMode())
		{
			if(isRotate)
			{
				// Blend fraction: 0 at receipt and 1 one period later. With sentRate 5 and a
				// target time of 10.2 s, at 10.1 s it is 1 - 0.1 / 0.2 = 0.5, halfway.
				// Quaternion.Lerp clamps it to 0..1.
				float offsetTime = 1f - (lerpRotTimeNew - Time.time) / (1f / sentRate);

		    	// A target still all zero (z and w) is treated as no packet received yet, which
		    	// leaves rotation untouched.
		    	if(lerpRotQuartNew.z != 0f || lerpRotQuartNew.w != 0f)
				{
					Quaternion rot = Quaternion.Lerp(lerpRotQuartOld, lerpRotQuartNew, offsetTime);

					// A result containing NaN is skipped and never written to the transform.
					if(!float.IsNaN(rot.x) && !float.IsNaN(rot.y) && !float.IsNaN(rot.z) && !float.IsNaN(rot.w))
					{
						obj.transform.rotation = rot;
					}
                         
					if(offsetRotation != 0)
					{
						Vector2 offsetVector = Tools.Angle2Vector( rot.eulerAngles.z + 90,  1) * offsetRotation;
						obj.transform.position = new Vector2(transform.parent.transform.position.x + offsetVector.x, transform.parent.transform.position.y + offsetVector.y);
					}
				}
			}


			if(isPosLerp)
			{
				float offsetTime = 1f - (lerpPosTimeNew - Time.time) / (1f / sentRate);

				// Position blends only inside the period; outside it the transform is left as it
				// is.
				if(offsetTime >= 0 && offsetTime <= 1)
				{
					Vector2 pos = Vector2.Lerp(lerpPosOld, lerpPosNew, offsetTime);

					if(isGlobalTransform)
					{
						obj.transform.position = new Vector3(pos.x, pos.y, obj.transform.position.z);
					}else
					{
						obj.transform.localPosition = new Vector3(pos.x, pos.y, obj.transform.localPosition.z);
					}
				}
			}

			if(isScaleLerp)
			{
				float offsetTime = 1f - (lerpScaleTimeNew - Time.time) / (1f / sentRate);
				// Vector3.Lerp clamps the fraction, so after the period the scale stays on the
				// target.
				Vector3 scale = Vector3.Lerp(lerpScaleOld, lerpScaleNew, offsetTime);

				obj.transform.localScale = scale;
			}

            
		}
	}
}
