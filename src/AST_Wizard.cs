using UnityEngine;

// 魔術師能力
// 吸血鬼能力
public class AST_Wizard : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
