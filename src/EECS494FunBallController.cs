/*
 * Moves a Rigidbody ball in the XY plane using the Horizontal and Vertical input axes. Each
 * collision it enters is passed to every delegate in collision_callbacks, in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class EECS494FunBallController : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		rb = GetComponent<Rigidbody>();
	}
	
	private void Start()
	{
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
	}
	public delegate void VoidFunctionCollisionParam(Collision coll);

	public List<VoidFunctionCollisionParam> collision_callbacks = new List<VoidFunctionCollisionParam>();
	// Update is called once per frame
	private Rigidbody rb;
	public float acceleration = 1;
	void Update () {
		// Scaling by acceleration and frame time makes speed grow per second while an axis is
		// held.
		rb.velocity += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * acceleration * Time.deltaTime;
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		foreach(var x in collision_callbacks){
			x(collision);
		}
	}
}
