/*
 * Keeps a fixed pool of decoration objects and places one at random intervals on the latest
 * building while the player is alive. Objects are created inactive under GameLogic, then activated
 * at a random spawn point with random rotation and scale and reparented to the last building.
 * Update deactivates any that fall below y -50 or behind z -20 so they can be reused.
 * Notifications stop the placement chain when the player is destroyed and rebuild the pool when
 * play restarts.
 */
using UnityEngine;

public class AtrezzoPool : MonoBehaviour 
{
	public GameObject[] AtrezzoPrefabs;

	public Transform[] PositionForAtrezzo;

	public int PoolSize;	
	private GameObject[] AtrezzoObjectPool;

	public BuildingPool Buildings;
	private bool playerDestroyed;

	// Use this for initialization
	void Start () 
	{
		AtrezzoObjectPool = new GameObject[PoolSize];
		Transform parent = GameObject.Find("GameLogic").transform;

		for (int i = 0; i < PoolSize; i++) 
		{
			// Prefabs are cycled by index: 3 prefabs with PoolSize 7 give prefab indices
			// 0,1,2,0,1,2,0.
			AtrezzoObjectPool[i] = Instantiate(AtrezzoPrefabs[i % AtrezzoPrefabs.Length],new Vector3(0,0,0),Quaternion.identity) as GameObject;
			AtrezzoObjectPool[i].transform.parent = parent;
			AtrezzoObjectPool[i].SetActive(false);
		}

		Invoke("PlaceAtrezzo", Random.Range(2,4));

		NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.addListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
	}

	void OnDestroy()
	{
		NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.removeListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);	
	}

	// Update is called once per frame
	void Update () 
	{
		for (int i = 0; i < AtrezzoObjectPool.Length; i++) 
		{
			if(AtrezzoObjectPool[i].transform.position.y < -50 || AtrezzoObjectPool[i].transform.position.z < -20)
				AtrezzoObjectPool[i].SetActive(false);
		}
	}

	void PlaceAtrezzo()
	{
		// With every prop in use, none is placed this time.
		if (System.Array.Exists(AtrezzoObjectPool, atrezzo => !atrezzo.activeInHierarchy))
		{
			int index = Random.Range (0,AtrezzoObjectPool.Length);

			// The Exists check guarantees a free slot, so these random retries end, though several
			// draws may be needed when most slots are active.
			while (AtrezzoObjectPool[index].activeInHierarchy) 
			{
				index = Random.Range (0,AtrezzoObjectPool.Length);
			}

			ActivateAtrezzo(AtrezzoObjectPool[index]);
		}
	 
		// Each call schedules the next, so placement stops once the player is destroyed and
		// restarts only from OnPressedPlayAgain.
		if(!playerDestroyed)
			Invoke("PlaceAtrezzo", Random.Range(1, 5));
	}


	void ActivateAtrezzo(GameObject atrezzo)
	{
		atrezzo.transform.position = PositionForAtrezzo[Random.Range(0,PositionForAtrezzo.Length)].position;
		atrezzo.transform.eulerAngles = new Vector3(-90, Random.Range(0,359),0);
		float Scale = Random.Range(0.4f, 0.7f);
		atrezzo.transform.localScale = new Vector3(Scale, Scale, atrezzo.transform.localScale.z);

		// Parenting to the latest building makes the prop move with it.
		atrezzo.transform.parent = Buildings.GetLastBuilding().transform;
		atrezzo.SetActive(true);
	}

	private void OnPressedPlayAgain(Notification note)
	{
		playerDestroyed = false;
		Transform parent = GameObject.Find("GameLogic").transform;
		
		for (int i = 0; i < AtrezzoObjectPool.Length; i++) 
		{
			// Objects may now be children of buildings, so each is destroyed and recreated
			// inactive under GameLogic.
			Destroy(AtrezzoObjectPool[i]);
			AtrezzoObjectPool[i] = Instantiate(AtrezzoPrefabs[i % AtrezzoPrefabs.Length],new Vector3(0,0,0),Quaternion.identity) as GameObject;
			AtrezzoObjectPool[i].transform.parent = parent;
			AtrezzoObjectPool[i].SetActive(false);
		}		

		// Placing starts again as in Start; a pending placement is cancelled so one chain runs.
		CancelInvoke("PlaceAtrezzo");
		Invoke("PlaceAtrezzo", Random.Range(2,4));
	}
	
	private void OnPlayerDestroyed(Notification note)
	{
		playerDestroyed = true;
	}
}
