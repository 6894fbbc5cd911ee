using UnityEngine;

// buff減速組件
public class BuffComp_Slow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
