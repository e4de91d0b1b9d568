/*
 * Holds a public speed of 5; its Start and Update are empty.
 */
using UnityEngine;

public class LocalMapIns : MonoBehaviour {
	
	public float speed = 5.0f;

	
	void Start () {

        
	}
	
	
	void Update () {
    }
}
