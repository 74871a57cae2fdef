/*
 * Builds the game scene in code: snowball and effect templates, pools, a state manager, player and
 * enemy holders and a dead area. It then runs one frame so that every Start has run. Private
 * serialized fields are set by reflection while their object is still inactive, so Awake finds
 * them filled.
 */
using System.Reflection;
using HyperCasual;
using UnityEngine;

public class Scene
{
	public BallHolderController Player, Enemy;

	public Transform PlayerAnchor;

	public Collider DeadArea;

	public static Scene Load()
	{
		// Left inactive, the template never updates, and its copies stay inactive until the pool
		// rents them.
		var ball = Inactive("SnowBall");
		ball.tag = "SnowBall";
		ball.AddComponent<Rigidbody>().useGravity = false;
		new GameObject("Model").transform.SetParent(ball.transform);
		var snowBall = Serialize(ball.AddComponent<SnowBall>(), "mainCamera", new GameObject("Main Camera").transform);
		Serialize(snowBall, "modelTransform", ball.transform.GetChild(0));
		// Kept inactive until both templates are set, because PoolManager's Awake builds the pools
		// from them.
		var pools = Inactive("PoolManager");
		var poolManager = Serialize(pools.AddComponent<PoolManager>(), "snowballTemplate", snowBall);
		Serialize(poolManager, "crashEffectTemplate", Inactive("CrashEffect").AddComponent<CrashEffect>());
		pools.SetActive(true);
		new GameObject("StateManager").AddComponent<StateManager>();
		var player = Holder("Player", Vector3.zero, true);
		// The player's anchor sits one unit ahead, at (0, 0, 1), and the enemy stands at (0, 0,
		// 5).
		var scene = new Scene { Player = player, Enemy = Holder("Enemy", new Vector3(0f, 0f, 5f), false), PlayerAnchor = player.transform.GetChild(0) };
		scene.DeadArea = new GameObject("DeadArea") { tag = "DeadArea" }.AddComponent<Collider>();
		PlayerLoop.Load();
		PlayerLoop.Frame();
		return scene;
	}

	private static GameObject Inactive(string name)
	{
		var gameObject = new GameObject(name);
		gameObject.SetActive(false);
		return gameObject;
	}

	private static BallHolderController Holder(string name, Vector3 position, bool isPlayer)
	{
		var holder = new GameObject(name) { tag = "Player" };
		holder.transform.position = position;
		holder.AddComponent<Rigidbody>();
		new GameObject("Anchor").transform.SetParent(holder.transform);
		holder.transform.GetChild(0).position = position + Vector3.forward;
		return Serialize(holder.AddComponent<BallHolderController>(), "isPlayer", isPlayer);
	}

	private static T Serialize<T>(T component, string field, object value)
	{
		// GetField finds only fields declared on T itself, so an unknown name gives null and then
		// a NullReferenceException.
		typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		return component;
	}
}
