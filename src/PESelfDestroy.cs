/*
 * Destroy removes this component's game object after a half-second delay.
 */
using UnityEngine;

public class PESelfDestroy : MonoBehaviour
{
	public void Destroy(){
		Object.Destroy(this.gameObject, 0.5f);
	}

}
