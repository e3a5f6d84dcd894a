/*
 * Test component that sets a Bullet rigid body's velocity from the arrow keys at a serialized
 * speed.
 */
using UnityEngine;
using BulletUnity;

public class TestBullet1 : MonoBehaviour {

    [SerializeField]
    BRigidBody body;
    [SerializeField]
    float speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
        // Each held key overwrites the velocity in turn, so with several held the last check wins
        // (Right over Left over Down over Up). With none held, the velocity is left as it was.
        if(Input.GetKey(KeyCode.UpArrow))
            body.velocity = Vector3.forward * speed;

        if(Input.GetKey(KeyCode.DownArrow))
            body.velocity = Vector3.back * speed;

        if(Input.GetKey(KeyCode.LeftArrow))
            body.velocity = Vector3.left * speed;

        if(Input.GetKey(KeyCode.RightArrow))
            body.velocity = Vector3.right * speed;

    }
}
