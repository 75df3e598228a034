/*
 * A public wrapper that lets other scripts destroy a given GameObject through this component.
 */
using UnityEngine;

public class DestroybyBoundaries : MonoBehaviour {
	public void destroy(GameObject g){
		Destroy (g);
	}
}
