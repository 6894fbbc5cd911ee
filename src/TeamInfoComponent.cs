/*
 * Keeps an AI's team name and shows it, and sets the colour of its UI label.
 */
using UnityEngine;

// 團隊編號資訊組件
public class TeamInfoComponent : MonoBehaviour {
	[SerializeField]
	protected UnityEngine.UI.Text TeamName;
	
	public string AiName { get; protected set; }
	
	//-----
	
	public void SetName(string name) {
		AiName = name;
		TeamName.text = name;
	}
	
	public void SetColor(Color cr) {
		TeamName.color = cr;
	}
}
