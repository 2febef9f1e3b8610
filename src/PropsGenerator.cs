/*
 * Spawns gun boxes and power-ups on two endless timers and tracks which spawn slots are taken.
 * Start reads the map's spawn intervals and turns its flag arrays into candidate id lists, then
 * launches one coroutine per kind. Each tick picks a random candidate, reserves a free slot with
 * GetInitIndex and instantiates the Props prefab under this object. Props call RemovePropsListNow
 * through the static Instance when collected or expired, which drops them from propsList and frees
 * the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropsGenerator : MonoBehaviour {

	public static PropsGenerator Instance;

	private GameData gameData;

	private MapData mapdata;

	private float gunBornTime;

	private float powerUpBornTime;

	/// <summary>
	/// One flag per entry of propsBornPoint; true while a live prop holds that slot.
	/// </summary>
	private bool[] propsPositionOccupyFlagArray;

	public LinkedList<Transform> propsList = new LinkedList<Transform>();

	private GameObject propsPrefab;
	/// <summary>
	/// Indices of true entries in the map's flag arrays; power-up flags {false, true, true} give
	/// {1, 2}.
	/// </summary>
	private List<int> candidateGunList = new List<int>();
	private List<int> candidatePowupList = new List<int>();

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	private void Start () {

		gameData = DataCenter.Instance.GameData;
		mapdata = DataCenter.Instance.CurrentMapData;

		gunBornTime = mapdata.gunBornTime;
		powerUpBornTime = mapdata.propsBornTime;
		
		for (int i = 0; i < mapdata.gunPropsFlagArray.Length; i++) {
			if (mapdata.gunPropsFlagArray[i]) {
				candidateGunList.Add(i);
			}
		}
		
		for (int i = 0; i < mapdata.powerUpPropsFlagArray.Length; i++) {
			if (mapdata.powerUpPropsFlagArray[i]) {
				candidatePowupList.Add(i);
			}
		}
		
		propsPrefab = Resources.Load<GameObject> ("Prefab/Props/Props");

		// StartCoroutine runs each loop only up to its first WaitForSeconds, so the occupancy
		// array allocated below exists before any spawn uses it.
		StartCoroutine (RandomInstItem ());
		StartCoroutine (RandomInstGun ());

		propsPositionOccupyFlagArray = new bool[PlatformData.Instance.propsBornPoint.Count];
	}

	public IEnumerator RandomInstGun()
	{
		while (true) {
			yield return new WaitForSeconds (gunBornTime);
			// Uniform pick among candidate gun ids; the list needs at least one entry for this
			// lookup to succeed.
			int gunIdex = candidateGunList[Random.Range(0, candidateGunList.Count)];
			InstaniteGun(gunIdex);
		}
	}

	public IEnumerator RandomInstItem () {
		while (true) {
			yield return new WaitForSeconds (powerUpBornTime);
			int pIndex = candidatePowupList[Random.Range(0, candidatePowupList.Count)];
			InstaniteItem(pIndex);
		}
	}

	/// <summary>
	/// Gunes the inst.
	/// </summary>
	/// <param name="gunId">Gun identifier.</param>
	private void InstaniteGun (int gunId)
	{		
		int index = GetInitIndex ();
		if (index == -1) {
			return;
		}
		
		Vector3 pos = Vector3.zero;
		// Fixed-point guns sit at the reserved spawn slot. Otherwise the box drops from one of the
		// first four characterAndPropsBornPoints, yet the reserved slot is still passed on so its
		// release stays balanced.
		if(DataCenter.Instance.CurrentMapData.fixedPointBornGun){
			pos = PlatformData.Instance.propsBornPoint [index].position;
			GameObject prop =Instantiate (propsPrefab, 
				new Vector3 (pos.x, pos.y + 0.5f, 0), 
				Quaternion.identity,
				transform);
			Props gunProps = prop.GetComponent<Props> ();
            // Disable the border blinking animation
			prop.GetComponent<Animator>().enabled=false;
			gunProps.InitGun (gunId, index,DataCenter.Instance.CurrentMapData.fixedPointBornGun);
			propsList.AddLast(prop.transform);
		}else{
			pos = PlatformData.Instance.characterAndPropsBornPoints [Random.Range (0, 4)].position;
			GameObject prop =Instantiate (propsPrefab, 
				new Vector3 (pos.x, pos.y + 0.5f, 0), 
				Quaternion.identity,
				transform);
			Props gunProps = prop.GetComponent<Props> ();
			gunProps.InitGun(gunId, index,DataCenter.Instance.CurrentMapData.fixedPointBornGun);
			propsList.AddLast(prop.transform);
		}
	}

	/// <summary>
	/// Instanites the item.
	/// 
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	private void InstaniteItem (int itemId)
	{
		int index = GetInitIndex ();
		if (index == -1) {
			return;
		}
		Vector3 pos = PlatformData.Instance.propsBornPoint [index].position;
		GameObject prop =Instantiate (propsPrefab, 
			              new Vector3 (pos.x, pos.y + Props.PowerUpPropsYShift, 0), 
			              Quaternion.identity,
			              transform);
		// Candidate ids index powerUpPropsFlagArray, so that array's order is taken to match
		// PowerUpPropsType.
		Props powerUpProps = prop.GetComponent<Props> ();
		// Cast ItemID to PowerUp Type
		powerUpProps.Init ((PowerUpPropsType)itemId, index);
		propsList.AddLast(powerUpProps.transform);
	}

	/// <summary>
	/// Tries up to 100 random slots and claims the first free one. Integer Random.Range excludes
	/// the upper bound and starts at 1 here, so with 5 points it picks 1 to 4 and slot 0 is never
	/// used. Returns -1, and the caller skips the spawn, if every try hits an occupied slot.
	/// </summary>
	private int GetInitIndex()
	{
		int index = 0;
		int max = 100;	// Max try time. 
		while (max > 0) {
			max--;
			index = Random.Range (1, PlatformData.Instance.propsBornPoint.Count);
			if (!propsPositionOccupyFlagArray [index]) {
				propsPositionOccupyFlagArray [index] = true;
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index must be the slot reserved by GetInitIndex; clearing it lets a later spawn reuse that
	/// point.
	/// </summary>
	public void RemovePropsListNow(Transform props,int index)
	{
		propsList.Remove (props.transform);
		propsPositionOccupyFlagArray [index] = false;
	}
}
