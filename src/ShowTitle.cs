/*
 * Shows the watermark while this object is enabled and hides it when disabled.
 */
using UnityEngine;

public class ShowTitle : MonoBehaviour 
{
	private GameControl gameControl;
	
	void Awake () 
	{
		// Found in Awake, which Unity runs before the first OnEnable.
		gameControl = FindObjectOfType<GameControl>();
	}

	void OnEnable()
	{
		gameControl.ShowWatermark(true);
	}
	
	void OnDisable()
	{
		gameControl.ShowWatermark(false);
	}
}
