/*
 * Holds a flag for whether a worker's shield is on; it starts off.
 */
using UnityEngine;

namespace game
{
	public class WorkerShield : MonoBehaviour 
	{
		public bool shield_enabled;
		

		// Use this for initialization
		void Start () 
		{
			shield_enabled = false;
		}

		public void enableShield(bool b)
		{
			shield_enabled = b;
		}

	}
}
