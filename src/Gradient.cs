/*
 * Colors a mesh as a two-color gradient using GameControl's gradientColor and backColor. This runs
 * once in Start and again on each later enable or UpdateUI call.
 */
using UnityEngine;

public class Gradient : MonoBehaviour {
	GameControl gameControl;
	// Use this for initialization
	void Start () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
	
		ChangeColor();
	}
	
	void ChangeColor(){
		startColor = gameControl.gradientColor;
		endColor = gameControl.backColor;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		// The mesh needs at least four vertices. Vertices 0 and 2 get startColor, 1 and 3 get
		// endColor, and any further ones keep the default all-zero color.
		Color[] theColors = new Color[mesh.vertices.Length];
		theColors[0] = startColor;
		theColors[1] = endColor;
		theColors[2] = startColor;
		theColors[3] = endColor;
		mesh.colors = theColors;
	}
	
	void UpdateUI(){
		ChangeColor();
	}
	
	public Color startColor = Color.red;
	public Color endColor = Color.blue;
	
	void OnEnable(){
		// The first enable comes before Start has found GameControl, so it is skipped.
		if (gameControl == null){
			return;
		}
		ChangeColor();
	}
}
