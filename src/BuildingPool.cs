using UnityEngine;

/// <summary>
/// The level's buildings: a fixed set in a row ahead of the player, moving towards it; one that
/// passes behind is placed again in front of the last.
/// </summary>
public class BuildingPool : MonoBehaviour
{
	public GameObject[] BuildingPrefabs;

	public int PoolSize;
	private GameObject[] BuildingObjectPool;
	private GameObject lastBuilding;

	private const float Spacing = 30;
	private const float Speed = 20;

	void Start ()
	{
		BuildingObjectPool = new GameObject[PoolSize];
		Transform parent = GameObject.Find("GameLogic").transform;

		for (int i = 0; i < PoolSize; i++)
		{
			BuildingObjectPool[i] = Instantiate(BuildingPrefabs[i % BuildingPrefabs.Length], new Vector3(0, 0, i * Spacing), Quaternion.identity) as GameObject;
			BuildingObjectPool[i].transform.parent = parent;
		}
		lastBuilding = BuildingObjectPool[PoolSize - 1];
	}

	void Update ()
	{
		for (int i = 0; i < BuildingObjectPool.Length; i++)
		{
			Transform building = BuildingObjectPool[i].transform;
			building.position += new Vector3(0, 0, -Speed * Time.deltaTime);

			// The whole row moves as one, so a jump of its length puts this one just ahead of the last.
			if (building.position.z < -Spacing)
			{
				building.position += new Vector3(0, 0, PoolSize * Spacing);
				lastBuilding = BuildingObjectPool[i];
			}
		}
	}

	public GameObject GetLastBuilding()
	{
		return lastBuilding;
	}
}
