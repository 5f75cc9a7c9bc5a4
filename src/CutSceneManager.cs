/*
 * Turns toward Target each frame and moves forward at Speed units per second. Any trigger contact
 * disables the child trail and sets Speed to zero, which stops it.
 */
using UnityEngine;

public class CutSceneManager : MonoBehaviour {
    public GameObject Target;
    public int Speed;
    private TrailRenderer Trail;

	// Use this for initialization
	void Start () {
        Trail = GetComponentInChildren<TrailRenderer>();

    }
	
	// Update is called once per frame
	void Update () {

        
        transform.LookAt(Target.transform);
        transform.Translate(Vector3.forward * Speed *Time.deltaTime);
    }

    void OnTriggerEnter()
    {
        Trail.enabled = false;
        Debug.Log("Yes");
        Speed = 0;
    }
}
