/*
 * A pooled snowball that is carried at a holder's anchor, rolls along AccelDirection, grows with
 * the distance it covers and spins its model to match. OnEnable resets the motion state each time
 * the ball is taken from the pool, and Init attaches it to a holder and sets its size. Collisions
 * with other snowballs compare sizes to decide whether this ball breaks, bounces or stays. Hitting
 * a player pushes that player and breaks the ball, and entering a DeadArea trigger breaks it too.
 * Breaking spawns a pooled effect, returns the ball to its pool and tells the owner.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using HyperCasual;

public class SnowBall : MonoBehaviour
{
	[SerializeField] private Transform mainCamera;

	[SerializeField] private Transform modelTransform;

	[SerializeField]
	private float speed = 0.28f;

	public float SizeUpRatio { get; set; }

	public Vector3 AccelDirection { get; set; }
        
	public BallHolderController owner { get; private set; }

	public float Size { get; set; }

	public Transform HolderAnchor = null;

	private Vector3 prevPos;
	
	private Rigidbody rigid;

	/// <summary>
	/// Guards the Title subscription so it is made only once, since OnEnable runs again each time
	/// the ball is reused from the pool.
	/// </summary>
	private bool isInited = false; 

	private void OnEnable()
	{
		if(!isInited)
		{
			isInited = true;

			StateManager.Title.OnStart.Subscribe(_ =>
			{
				// Only active balls are returned, so balls already sitting in the pool are not
				// returned a second time.
				if(gameObject.activeSelf) 
					PoolManager.Instance.snowballPool.Return(this);
			});
		}

		// Resetting prevPos keeps the first RollModel call from spinning the model over the
		// distance from the ball's previous use.
		prevPos = transform.position;

		if (rigid == null)
		{
			rigid = GetComponent<Rigidbody>();
		}

		// A reused ball may still carry motion from its last life, so direction, velocities and
		// rotation are all cleared.
		AccelDirection = Vector3.zero;

		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}

	private void FixedUpdate()
	{
		UpdateRolling();
		RollModel();
	}

	public void Init(BallHolderController owner, Transform anchor, float size)
	{
		this.owner = owner;
		Move(anchor);

		prevPos = anchor.position;

		Size = size;

		transform.localScale = Vector3.one * size;

		HolderAnchor = anchor;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("SnowBall"))
		{
			OnHitSnowBall(collision.gameObject.GetComponent<SnowBall>(), collision);
		}
		else if (collision.gameObject.CompareTag("Player"))
		{
			OnHitPlayer(this.Size, collision.gameObject);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("DeadArea"))
		{
			OnExitField();
		}
	}

	public void Move(Transform holder)
	{
		transform.position = holder.position;
		transform.rotation = holder.rotation;
	}

	private void UpdateRolling()
	{
		// The position is stored before any move, so RollModel sees this step's whole
		// displacement, including following the anchor.
		prevPos = transform.position;

		if (HolderAnchor != null)
		{
			Move(HolderAnchor);
		}

		if (AccelDirection.magnitude <= 0f)
		{
			return;
		}

		// Each FixedUpdate moves a fixed step. With speed 0.28 and a unit direction, the ball
		// moves 0.28 per step.
		Vector3 delta = AccelDirection * speed;
		Vector3 nextPos = transform.position + delta;
		
		float moveDistance = (nextPos - transform.position).magnitude;

		transform.position = nextPos;

		UpdateSize(moveDistance);
	}
	
	public void UpdateSize(float distance)
	{
		// Growth shrinks as size rises. With SizeUpRatio 1, distance 0.28 and Size 0.9, size grows
		// by 0.28/1.0 = 0.28. The +0.1 keeps the divisor above zero at size 0.
		Size += SizeUpRatio * distance / (Size + 0.1f);
		transform.localScale = new Vector3(Size, Size, Size);
	}

	private void RollModel()
	{
		Vector3 posDelta = transform.position - prevPos;
		// The axis is perpendicular to up and to the move direction, so the model turns forward.
		// It turns 140·distance/Size degrees, so 0.28 at size 1 gives 39.2°.
		Vector3 revY = Vector3.Cross(Vector3.up, posDelta.normalized);
		modelTransform.Rotate(revY, posDelta.magnitude * 140f / Size, Space.World);
	}

	private void OnHitSnowBall(SnowBall otherBall, Collision collision)
	{
		if (SettingManager.Instance.EnableSnowballBounce)
		{
			// In bounce mode, a size ratio above 1.5 decides. At 2 vs 1 this ball breaks, and at
			// 1.2 vs 1 it bounces.
			float powerFactor = 1.5f;

			//相手の方が強い
			if (otherBall.Size / this.Size > powerFactor)
			{
				AttackedDirectlyBySnowball();
			}
			//自分の方が強い
			else if (Size / otherBall.Size > powerFactor)
			{
				return;
			}
			//同じ
			else
			{
				Bound(collision);
			}

		}
		else
		{
			// Without bounce, this ball survives only if it is more than 0.2 larger. Each ball
			// runs its own OnCollisionEnter, so two balls of near-equal size, such as 1.1 and 1.0,
			// both break.
			float bound = 0.2f;
			if (Size - otherBall.Size < -bound)
			{
				AttackedDirectlyBySnowball();
			}
			else if (Size - otherBall.Size > bound)
			{
				return;
			}
			else
			{
				AttackedDirectlyBySnowball();
			}
		}
	}

	private void OnHitPlayer(float size, GameObject player)
	{
		if (player == null || owner == null)
		{
			Crash();
			return;
		}
		// Touching its own holder does nothing.
		if(player.Equals(owner.gameObject))
		{
			return;
		}
		//攻撃された時の方向を、プレイヤーが雪玉を打っている方向から横にずらす
		Vector3 direction = player.transform.position - (transform.position + transform.forward * 0.5f);
		direction = direction.normalized;
		direction.y = Mathf.Abs(direction.x) + Mathf.Abs(direction.z);
		direction.y *= 0.7f;
		direction *= 750f;

		Vector3 power = (1.0f + size) * direction;

		player.GetComponent<BallHolderController>().OnHitBySnowBall(power, Size, owner);
		owner.HitSnowballToEnemy();
		Crash();

	}

	private void OnExitField()
	{
		Crash();
	}

	public void AttackedDirectlyBySnowball()
	{
		if (owner != null)
		{
			owner.OnDestroyOwnsBall(this);
		}
		
		Crash();
	}

	public void Crash()
	{
		var ef = PoolManager.Instance.crashEffectPool.Rent();
		// The effect sits at the first child, moved one unit toward the camera.
		ef.transform.position = transform.GetChild(0).position - mainCamera.transform.forward;
		ef.transform.localScale = transform.localScale * 0.3f;
		ef.Play(0.7f,
			 PoolManager.Instance.crashEffectPool, null);

		PoolManager.Instance.snowballPool.Return(this);
		if (owner != null) owner.OnDestroyOwnsBall(this);
		owner = null;
	}

	public void Bound(Collision collision)
	{
		//バウンドは上に飛ばしてから下に落とす
		Vector3 direction = -collision.relativeVelocity;
		direction.y = 0f;
		direction = direction.normalized;
		direction.y = 1.3f;

		rigid.AddForce(direction * 400f, ForceMode.Acceleration);

		//プレイヤーが落としたやつで地面に接してない場合はここでベクトルを決定
		if (AccelDirection.magnitude < 0.1f)
		{
			AccelDirection = direction;
		}

		//プレイヤーの持っている部分は重力で落とす
		rigid.useGravity = true;

		// Reflecting off the first contact normal sends the ball rolling away from what it hit.
		AccelDirection = Vector3.Reflect(AccelDirection, collision.contacts[0].normal);

		if (owner != null) owner.OnDestroyOwnsBall(this);

		// Clearing the anchor stops UpdateRolling from snapping the ball back to its holder.
		HolderAnchor = null;

		var ef = PoolManager.Instance.crashEffectPool.Rent();
		// Here the camera offset scales with the ball's size.
		ef.transform.position = transform.GetChild(0).position - mainCamera.transform.forward * transform.localScale.x;
		ef.transform.localScale = transform.localScale * 0.3f;
		ef.Play(0.7f, PoolManager.Instance.crashEffectPool, null);
	}
}
