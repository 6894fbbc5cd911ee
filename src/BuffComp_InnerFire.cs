using UnityEngine;

// buff武鬥意識組件
public class BuffComp_InnerFire : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
