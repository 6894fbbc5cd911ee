/*
 * Scatters barrack prefabs around marker points. For each element, every Waypos under RndTrans
 * gets one barrack, placed randomly within SpawnRadius on the ground plane and chosen from
 * PrefabObjs between MinVal and MaxVal. Each barrack is parented to this object and given the
 * EnableLost setting. Building runs from Awake when PlayOnStart is set, or on demand through
 * MakeProduce.
 */
using UnityEngine;

// BarrackClusterBuilder generates barracks according to the parameters

public class BarrackClusterBuilder : MonoBehaviour {
	[System.Serializable]
	public class TBarrackElems
	{
		public Transform RndTrans;
		/// <summary>
		/// Both bounds are inclusive indices into PrefabObjs and must lie within the array.
		/// </summary>
		public int MinVal;
		public int MaxVal;
		public float SpawnRadius = 2.0f;
	}
	
	// parameters
	[SerializeField]
	protected GameObject[] PrefabObjs;
	[SerializeField]
	protected TBarrackElems[] Elems;
	[SerializeField]
	protected bool PlayOnStart = true;
	[SerializeField]
	protected bool EnableLost = true;
	
	//------------------------------------------------------------------------
	void Awake()
	{
		if(PlayOnStart)
		{
			MakeProduce();
		}
	}
	
	//------------------------------------------------------------------------
	public void MakeProduce()
	{
		// make villlage
		foreach(TBarrackElems it in Elems)
		{
			makeElemsProduce(it);
		}
	}
	
	//------------------------------------------------------------------------
	void makeElemsProduce(TBarrackElems elem)
	{
		Waypos[] allWpt = elem.RndTrans.GetComponentsInChildren<Waypos>();
		foreach(Waypos wp in allWpt)
		{
			spawnOneUnit(wp.transform.position.x, wp.transform.position.z, elem.MinVal, elem.MaxVal, elem.SpawnRadius);
		}
	}

	//------------------------------------------------------------------------
	void spawnOneBaseUnit(float x, float y)
	{
		// The y argument becomes world z. This variant always uses prefab 0 and adds no random
		// offset.
		Vector3 spawnPosition = new Vector3(x, 0, y);
		GameObject newBarrack = Instantiate(PrefabObjs[0], spawnPosition, Quaternion.identity, transform) as GameObject;
		if(null != newBarrack)
		{
			ABarrack barrack = newBarrack.GetComponent<ABarrack>();
			if(null != barrack)
			{
				barrack.SetForceEnableLost(EnableLost);
			}
		}
	}

	//------------------------------------------------------------------------
	void spawnOneUnit(float x, float y, int minID, int maxID, float radius)
	{
		Vector3 spawnPosition = new Vector3(x, 0, y);
		Vector2 vrnd = Random.insideUnitCircle * radius;
		spawnPosition.x += vrnd.x;
		spawnPosition.z += vrnd.y;

		// maxID + 1 is needed because the int overload excludes its upper bound, so MinVal 1 and
		// MaxVal 3 picks 1, 2 or 3.
		int randPrefab = Random.Range(minID, maxID + 1);
		GameObject newBarrack = Instantiate(PrefabObjs[randPrefab], spawnPosition, Quaternion.identity, transform) as GameObject;
		if(null != newBarrack)
		{
			ABarrack barrack = newBarrack.GetComponent<ABarrack>();
			if(null != barrack)
			{		
				barrack.SetForceEnableLost(EnableLost);
			}
		}
	}
}
