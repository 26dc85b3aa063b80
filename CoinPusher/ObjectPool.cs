/*
 * Keeps inactive copies of prefabs, one free list per prefab name, parented under an "ObjectPool"
 * object created at Start. The objectDePool variants take the first free copy, then detach,
 * activate and rename it to its key. The CoinPusherObjectData overloads first turn category and
 * number into an enum name, which must match a prefab name. objectEnPool returns an object to the
 * list named by obj.name, so that name is what routes it back. A separate queue holds reward
 * objects in order for the red and blue light bonuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	public static ObjectPool instance;
	public int objectsBufferDefaultSize = 1;

	public GameObject objectPartical; 					// use for earn object flay effect

	public GameObject[] objectsPrefab; 			// for preparing object
	public int[] objectsBufferSize;

	private Dictionary<string, List<GameObject>> objectsUnuse;  // un using objects
	private Dictionary<string, GameObject> objectDictionary;    // for get prefab object
	protected GameObject containerObject;	

	Vector3 ZeroVector3 = new Vector3(0,0,0);
	
	private List<GameObject> rewardObjectsQueue = new List<GameObject>();

	// Use this for initialization
	void Awake(){
		instance = this;
	}
	void Start () {
		containerObject = new GameObject("ObjectPool");

		objectsUnuse = new Dictionary<string, List<GameObject>>();
		objectDictionary = new Dictionary<string, GameObject>();
		int count = 0;
		foreach(GameObject prefab in objectsPrefab) {		
			int BufferSize;
			// Sizes pair with prefabs by position, and prefabs past the end of objectsBufferSize
			// get objectsBufferDefaultSize. For example, sizes {5,2} with three prefabs give 5, 2
			// and 1 copies.
			if(count < objectsBufferSize.Length) {
				BufferSize = objectsBufferSize[count++];
			}else{
				BufferSize = objectsBufferDefaultSize;
			}			
			List<GameObject> unuse = new List<GameObject>();			
			for(int i = 0; i < BufferSize; i++) {
				GameObject temp = (GameObject)Instantiate(prefab);
				temp.SetActive(false);
				temp.transform.parent = containerObject.transform;				
				unuse.Add(temp);				
			}			
			// Dictionary.Add throws on a repeated name, so prefab names must be unique.
			objectsUnuse.Add(prefab.name, unuse);			
			objectDictionary.Add (prefab.name, prefab);			
		}			
		
	}
	//================================================
	// 树池
	//================================================
	public GameObject objectDePool(CoinPusherObjectData cpod){

		string str_coinpusher = coinpusherObjectDataToString(cpod); 
		// An unknown key makes the indexer throw rather than return null.
		List<GameObject> unuse = objectsUnuse[str_coinpusher];

		if(unuse.Count > 0) {			
			GameObject temp = unuse[0];			
			unuse.RemoveAt(0);			
			temp.transform.parent = null;			
			temp.SetActive(true);
			
			temp.name = str_coinpusher;			
			return temp;	
		}		
		// Null means the list is empty; the NotNull variants create a new copy instead.
		return null;
	}
	public GameObject objectDePool(string name){

		List<GameObject> unuse = objectsUnuse[name];
		
		if(unuse.Count > 0) {			
			GameObject temp = unuse[0];			
			unuse.RemoveAt(0);			
			temp.transform.parent = null;			
			temp.SetActive(true);
			
			temp.name = name;			
			return temp;	
		}		
		return null;
	}

	public GameObject objectDePoolNotNull(string name){
		
		List<GameObject> unuse = objectsUnuse[name];
		
		if(unuse.Count > 0) {			
			GameObject temp = unuse[0];			
			unuse.RemoveAt(0);			
			temp.transform.parent = null;			
			temp.SetActive(true);
			
			temp.name = name;			
			return temp;
		}		
		
		GameObject pref = objectDictionary[name];
		GameObject tempObj = (GameObject)Instantiate(pref);
		// The clone gets the plain prefab name rather than Instantiate's "(Clone)" suffix.
		// objectEnPool then adds it to the list, so the pool grows by one.
		tempObj.name = pref.name;
		
		return tempObj;
	}

	public GameObject objectDePoolNotNull(CoinPusherObjectData cpod){		

		string str_coinpusher = coinpusherObjectDataToString (cpod);
		List<GameObject> unuse = objectsUnuse[str_coinpusher];
		
		if(unuse.Count > 0) {			
			GameObject temp = unuse[0];			
			unuse.RemoveAt(0);			
			temp.transform.parent = null;			
			temp.SetActive(true);
			
			temp.name = str_coinpusher;			
			return temp;	
		}
		
		GameObject pref = objectDictionary[str_coinpusher];
		GameObject tempObj = (GameObject)Instantiate(pref);
		tempObj.name = pref.name;
		
		return tempObj;
	}

	public void objectEnPool(GameObject obj) {
		obj.SetActive(false);
		obj.transform.parent = containerObject.transform;
		// Needs a Rigidbody. Clearing both velocities stops a reused object from keeping its old
		// motion.
		obj.rigidbody.velocity = ZeroVector3;
		obj.rigidbody.angularVelocity = ZeroVector3;
		List<GameObject> unuse = objectsUnuse[obj.name];
		unuse.Add(obj);
	}
	
	private string coinpusherObjectDataToString(CoinPusherObjectData cpod){
		switch((ObjectCategory)cpod.category){
		case ObjectCategory.Coin:
			return ((CoinNumber)cpod.number).ToString();
		case ObjectCategory.Prize:
			return ((PrizeNumber)cpod.number).ToString();
		case ObjectCategory.BonusItem:
			return ((BonusItemNumber)cpod.number).ToString();
		case ObjectCategory.Collection:
			return ((CollectionNumber)cpod.number).ToString();
		case ObjectCategory.Font3D:
			return ((Font3DNumber)cpod.number).ToString();
		}
		// Unlisted categories give null, which fails as a dictionary key.
		return null;
	}

	public GameObject getObjectPrefab(CoinPusherObjectData cpod){
		string str_coinpusher = coinpusherObjectDataToString(cpod);
		return objectDictionary[str_coinpusher];
	}
	public GameObject getObjectPrefab(string name){
		return objectDictionary[name];
	}
	
	
	
	//************************************************
	//	红蓝灯光的奖品批量生成
	//************************************************
	public void addRewardObjectsToQueue(GameObject obj){
		obj.SetActive(false);
		obj.transform.parent = containerObject.transform;
		rewardObjectsQueue.Add(obj);
	}
	public GameObject getRewardObjectFromQueue(){
		if(rewardObjectsQueue.Count > 0) {
			GameObject obj = rewardObjectsQueue[0];
			rewardObjectsQueue.RemoveAt(0);
			return obj;			
		}
		return null;
	}
}
