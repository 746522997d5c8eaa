/*
 * Holds a single public flag, ios, which defaults to true.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour {
		
	public bool ios = true;
}
