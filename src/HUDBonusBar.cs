/*
 * Shows a "+ value" label that floats 64 units up over one second from wherever it is placed on
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;					// HashSet!

public class HUDBonusBar : MonoBehaviour {

	// UI members cache...
	protected Text			TextValue				= null;
	
	// Call once, when the script has been enabled
	private void Awake()
	{
		TextValue = GetComponentInChildren<Text>();
	}
	
	//
	// Event!
	//
	public void Start()
	{
		// Start runs after any SetPosition call made right after instantiation, so the tween
		// begins from that screen point.
		Vector3 newPos = this.transform.position + Vector3.up * 64;
		TweenPosition tp = TweenPosition.Begin(gameObject, 1.0f, newPos, true);
		tp.from = transform.position;
	}
	
	public void SetPosition(Vector3 newPos)
	{
		this.transform.position = Camera.main.WorldToScreenPoint(newPos);
	}
	
	public void SetValue(int newValue)
	{
		TextValue.text = "+ " + newValue.ToString();
	}
}
