/*
 * Moves its object toward a target and then destroys it. After Play, each frame covers deltaTime ×
 * Speed of the remaining distance (5% at Speed 3 and 60 frames per second) until less than 0.2
 * units remain. Play needs a Rigidbody and turns its gravity off.
 */
using UnityEngine;

public class MyTween : MonoBehaviour {
    
    public Transform tar;
    bool IsPlaying = false;
    float dis;
    float Speed = 3;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(IsPlaying)
        {
            transform.position = Vector3.Lerp(transform.position, tar.position, Time.deltaTime * Speed);
            dis = (transform.position - tar.position).magnitude;
            if(dis < 0.2f)
            {
                Destroy(gameObject);
            }
        }
	}

    public void Play(Transform target,float spd)
    {
        tar = target;
        IsPlaying = true;
        Speed = spd;
        GetComponent<Rigidbody>().useGravity = false;
    }
}
