/*
 * Rents a pooled snowball for its holder and keeps it until OnDestroyOwnsBall names that same
 * ball. A hit adds the given power to the holder's Rigidbody, and only a player holder counts its
 * enemy hits as kills.
 */
using UnityEngine;

public class BallHolderController : MonoBehaviour
{
	[SerializeField] private bool isPlayer;

	private SnowBall ball;

	public SnowBall MakeSnowBall(Transform anchor, float size)
	{
		ball = PoolManager.Instance.snowballPool.Rent();
		ball.Init(this, anchor, size);
		return ball;
	}

	public void OnHitBySnowBall(Vector3 power, float size, BallHolderController attacker) => GetComponent<Rigidbody>().AddForce(power);

	public void HitSnowballToEnemy()
	{
		if (isPlayer)
		{
			ScoreManager.Instance.AddKill();
		}
	}

	public void OnDestroyOwnsBall(SnowBall ball)
	{
		if (this.ball == ball)
		{
			this.ball = null;
		}
	}
}
