/*
 * Fills rectangular areas with randomly sized tree prefabs. In border mode, every whole-unit grid
 * point of each area gets a tree at its exact spot. Otherwise the grid uses SpawnSpan and is
 * shuffled, and points inside SpawnPoint ranges or near listed colliders are skipped. Those trees
 * are jittered, and placement stops at TotalSpawnedUnits per area. Building runs on Start when
 * PlayOnStart is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeClusterBuilder : MonoBehaviour {

	// parameters
	[SerializeField]
	protected GameObject[] PrefabObjects;
	[SerializeField]
	protected List<Transform> WorldAreas;
	[SerializeField]
	protected bool isBorderTile = false;
	[SerializeField]
	protected List<Transform> IgnoreSetGOs;
	[SerializeField]
	protected List<SpawnPoint> IgnorePointGOs;
	
	[SerializeField]
	protected bool PlayOnStart = true;
	[SerializeField]
	protected int TotalSpawnedUnits = 1000;
	[SerializeField]
	protected float SpawnSpan = 1;
	[SerializeField]
	protected float SpawnRadius = 1.0f;
	[SerializeField]
	protected float RatioLargeTree = 10;
	[SerializeField]
	protected float RatioMediumTree = 20;
	
	protected int numberOfUnits;
	protected int totalNumberOfUnits;
	
	void Start () 
    {
		if(PlayOnStart)
		{
			MakeProduce();
		}
	}

	//------------------------------------------------------------------------
	public void MakeProduce()
	{
		// make trees
		if(isBorderTile)
		{
			foreach(Transform world in WorldAreas)
			{
				makeBorderTiles(world);
			}
		}
		else
		{
			foreach(Transform world in WorldAreas)
			{
				makeGridTiles(world);
			}
		}
	}
	
	//------------------------------------------------------------------------
	protected List<Vector3> genEmptyGridTiles(Transform WorldTrans, bool isBorder)
	{
		List<Vector3> allVectors = new List<Vector3>();
		// Half the area's x and z scale, truncated, sets the grid extent around its center, and
		// both ends are included: a 10 by 6 area with span 1 gives 11 by 7 = 77 points.
		int boundW = (int)(WorldTrans.localScale.x * 0.5f);
		int boundH = (int)(WorldTrans.localScale.z * 0.5f);
		float px = WorldTrans.position.x;
		float pz = WorldTrans.position.z;
		float span = (isBorder)? 1.0f : SpawnSpan;
		for(float height = -boundH; height <= boundH; height += span)
		{
			for(float width = -boundW; width <= boundW; width += span)
			{
				allVectors.Add(new Vector3(px + width, 0, pz + height));
			}
		}
		if(!isBorder)
		{
			MathUtility.RandomShuffle(ref allVectors);
		}	
		return allVectors;
	}

	//------------------------------------------------------------------------
	protected List<Collider> getIgnoreColliders()
	{
		List<Collider> returnColliders = new List<Collider>();
		foreach (Transform it in IgnoreSetGOs) 
		{
			// Only the direct children of each entry count, and only those that have a Collider.
			int numChildren = it.childCount;
			for (int i = 0; i < numChildren; i++) 
			{
				Transform thisChild = it.GetChild(i);
				if(null != thisChild && null != thisChild.GetComponent<Collider>())
				{
					returnColliders.Add(thisChild.GetComponent<Collider>());
				}
			}
		}
		return returnColliders;
	}

	//------------------------------------------------------------------------
	protected void makeBorderTiles(Transform WorldTrans)
	{
		List<Vector3> allVectors = genEmptyGridTiles(WorldTrans, true);
		foreach(Vector3 it in allVectors)
		{
			spawnOneUnit(it.x, it.z, false);
		}
	}

	//------------------------------------------------------------------------
	protected void makeGridTiles(Transform WorldTrans)
	{
		List<Vector3> allVectors = genEmptyGridTiles(WorldTrans, false);
		List<Collider> allColliders = getIgnoreColliders();
		
		// The counter resets for each area, so the cap applies to every area separately; border
		// trees never add to it.
		numberOfUnits = 0;

		foreach(Vector3 vpos in allVectors)
		{
			if(numberOfUnits >= TotalSpawnedUnits)
				break;
			
			bool ignorePoint = false;
			foreach(var v in IgnorePointGOs)
			{
				if(v.InRange(vpos))
				{
					ignorePoint = true;
					break;
				}
			}
			if(ignorePoint)
				continue;
			
			//inside a box, check Intersects point.
			Bounds localBounds = new Bounds(vpos, Vector3.one * SpawnRadius * 2.0f);
			
			ignorePoint = false;
			foreach(var collider in allColliders)
			{
				if(collider.bounds.Contains(vpos) || localBounds.Intersects(collider.bounds))
				{
					ignorePoint = true;
					break;
				}
			}
			if(!ignorePoint)
			{
				spawnOneUnit(vpos.x, vpos.z);
			}
		}
	}
	
	//------------------------------------------------------------------------
	void spawnOneUnit(float x, float z, bool addNumber = true)
	{
		Vector3 spawnPosition = new Vector3(x, 0, z);
		if(addNumber)
		{
			Vector2 vrnd = Random.insideUnitCircle * SpawnRadius;
			spawnPosition.x += vrnd.x;
			spawnPosition.z += vrnd.y;
		}
		
		// This is the int overload, giving 1 to 99. With ratios 10 and 20, values 1 to 9 make
		// large trees, 10 to 19 medium ones, and the rest small ones.
		float randPercent = Random.Range(1, 100);
		
		int randPrefab = Random.Range(0, PrefabObjects.Length);
		
		GameObject newTree = Instantiate(PrefabObjects[randPrefab], spawnPosition, Quaternion.identity, transform) as GameObject;

		if(randPercent < RatioLargeTree)
		{
			newTree.transform.localScale = Vector3.one * Random.Range(1.6f, 2.0f);	// large
		}
		else if(randPercent < RatioMediumTree)
		{
			newTree.transform.localScale = Vector3.one * Random.Range(1.2f, 1.6f);	// medium
		}
		else
		{
			newTree.transform.localScale = Vector3.one * Random.Range(0.8f, 1.2f);	// small
		}
		
		if(addNumber)
			numberOfUnits++;
		
		// Counts every tree across all calls, border trees included.
		totalNumberOfUnits++;
	}
}
